/*
 * Presents one capture card input together with its diagnostic checks. The constructor takes
 * static data from the card info and finds the channels by probing hardware counters. It then
 * subscribes to change events on the input and the info, and starts three BackgroundWorker loops.
 * One loop sets IsHDCPEnabled from the secure-source counters, one compares readings of the
 * Util:MainLoop counter to set IsMainLoopRunning, and one calls Update on every channel. Each loop
 * sleeps between passes for a number of seconds taken from settings and stops once Dispose
 * requests cancellation. CreateValidationContext maps the properties to rules, and the property
 * changes raised by the loops or forwarded from the input re-run those rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Diagnostics;
using Nordevia.DiagSuite.Extensions;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using SDK.Shared.Rgb;

namespace Nordevia.DiagSuite.ViewModels
{
	public class CaptureInputViewModel : ValidatableViewModel, INavigatableViewModel
	{
        private readonly ISettingsService _settingsService;
        private readonly IHardwareService _hardwareService;
        /// <summary>
        /// Both the input and the info come from the capture input model and may be null, which is
        /// why the members below guard against null.
        /// </summary>
        private readonly ProxyRgbInput _input;
        private readonly CaptureCardInfo _info;
        private readonly CaptureInputModel _captureInput;
        private readonly ChassisFilledCaptureSlotViewModel _parentCaptureCard;

        private BackgroundWorker _hdcpEnabledLoopTimer;
        /// <summary>
        /// Secure-source counter names for this input's channels, narrowed once in the constructor
        /// to the counters the device reports having.
        /// </summary>
        private readonly List<string> _validSecureSourceCounters;

        private BackgroundWorker _validateLoopTimer;
        private BackgroundWorker _channelUpdateLoopTimer;
        /// <summary>
        /// The previous Util:MainLoop reading; while it is null, the next reading is handled as the
        /// first one.
        /// </summary>
        private uint? _previousMainLoopValue;
        private CheckResult _isMainLoopRunning;
        private CheckResult _isHdcpEnabled;

        public CaptureInputViewModel(ISettingsService settingsService, IHardwareService hardwareService, CaptureInputModel captureInput,
            ChassisFilledCaptureSlotViewModel parentCaptureCard)
        {
            _settingsService = settingsService;
            _hardwareService = hardwareService;
            _captureInput = captureInput;
            _input = captureInput.Input;
            _info = captureInput.CaptureInfo;
            _parentCaptureCard = parentCaptureCard;

            // Both checks read as Unknown until their workers first report.
            _isHdcpEnabled = CheckResult.Unknown;
            _isMainLoopRunning = CheckResult.Unknown;

            // Falls back to index 0 when the card info is missing.
            Index = _info?.Index ?? 0;
            // A copy of the history list, which is cleared and refilled whenever the info reports
            // a SignalHistory change.
            SignalHistory = new MTObservableCollection<InputHistory>(_info?.SignalHistory ?? new List<InputHistory>());
            EDIDs = new EdidViewModel(_info?.EDIDs);

            // The card's information says whether this input supports HDCP; an input it does not
            // list gives Unknown.
            var inputInformation = _info == null ? null : parentCaptureCard.CaptureCard.Info?.Inputs?.FirstOrDefault(IsMatchingInput);
            IsHDCPSupported = inputInformation == null ? CheckResult.Unknown
                : inputInformation.IsHDCPSupported ? CheckResult.Yes : CheckResult.No;

            // Channel counters carry a two-digit index, so a card counts at most 100 channels; the
            // channels run from 0 up to the first index the card has no counter for.
            Channels = _info == null ? new List<CaptureChannelViewModel>()
                : Enumerable.Range(0, 100).TakeWhile(channelIdx => HasCounter($"CmdP:Requests[{channelIdx:D2}]")).Select(CreateChannel).ToList();
            // Example: with channels 0 to 3 where only [00] and [02] have a Secure_Source counter,
            // the list holds two names.
            _validSecureSourceCounters = Channels.Select(channel => $"Cato:Secure_Source[{channel.ChannelIndex:D2}]").Where(HasCounter).ToList();

            if (_input != null)
            {
                _input.PropertyChanged += CaptureInputOnPropertyChanged;
            }

            if (_info != null)
            {
                _info.PropertyChanged += InfoOnPropertyChanged;
            }

            // Each worker is stored before it starts, because its loop reads its own field.
            _hdcpEnabledLoopTimer = new BackgroundWorker { WorkerSupportsCancellation = true };
            _hdcpEnabledLoopTimer.DoWork += ValidateHDCPEnabledTick;
            _validateLoopTimer = new BackgroundWorker { WorkerSupportsCancellation = true };
            _validateLoopTimer.DoWork += DiagnosticValidateTick;
            _channelUpdateLoopTimer = new BackgroundWorker { WorkerSupportsCancellation = true };
            _channelUpdateLoopTimer.DoWork += DiagnosticChannelsUpdateTick;

            _hdcpEnabledLoopTimer.RunWorkerAsync();
            _validateLoopTimer.RunWorkerAsync();
            _channelUpdateLoopTimer.RunWorkerAsync();
        }

        public INavigatableViewModel Parent => _parentCaptureCard;

        /// <summary>
        /// Index 0 is shown as "Input 1".
        /// </summary>
        public string NavigationName => $"Input {DisplayedIndex}";

        public int Index { get; }
        public int DisplayedIndex => Index + 1;
        public bool HasSignal => _input?.HasSignal ?? false;
        public SignalType SignalType => _input?.SignalType ?? SignalType.NoSignal;
        /// <summary>
        /// EDIDs are expected only on inputs capable of VGA, DVI, dual-link DVI or DisplayPort; on
        /// other inputs the SupportedModes rule always passes.
        /// </summary>
        public bool ShouldHaveEdids => _input != null && (_input.IsVgaCapable || _input.IsDviCapable || _input.IsDualLinkDviCapable || _input.IsDisplayPortCapable);
        public System.Drawing.Size SignalResolution => _input?.SignalResolution ?? System.Drawing.Size.Empty;
        /// <summary>
        /// Rounded to a whole number, so 59.94 becomes 60 before it is compared with each mode's
        /// refresh rate.
        /// </summary>
        public int SignalRefreshRate => (int)Math.Round(_input?.SignalRefreshRate ?? 0);

        public List<CaptureChannelViewModel> Channels { get; }
        /// <summary>
        /// With no watermark this becomes Uninitialized, which makes the FirmwareState rule report
        /// InputFirmwareNotLoaded.
        /// </summary>
        public FirmwareState? FirmwareState => _captureInput?.CaptureInfo?.Watermark?.FirmwareState ?? Nordevia.CardQuery.FirmwareState.Uninitialized;
        public MTObservableCollection<InputHistory> SignalHistory { get; }

        public EdidViewModel EDIDs { get; private set; }
        public CheckResult IsHDCPSupported { get; }
        public CheckResult IsHDCPEnabled
        {
            get { return _isHdcpEnabled; }
            private set
            {
                _isHdcpEnabled = value;
                OnPropertyChanged(nameof(IsHDCPEnabled));
            }
        }
        /// <summary>
        /// When the hardware service is a snapshot, the main-loop and channel rules pass, so no
        /// diagnostics are reported against this input.
        /// </summary>
        public bool IsDiagnosticsValid => _hardwareService.ServiceMode != ServiceMode.Snapshot;
        public CheckResult IsMainLoopRunning
        {
            get { return _isMainLoopRunning; }
            private set
            {
                _isMainLoopRunning = value;
                OnPropertyChanged(nameof(IsMainLoopRunning));
            }
        }

        public override void CreateValidationContext(ValidationContext context)
        {
            // An Unknown signal type reports out of range; for any other type, no signal reports
            // InputCaptureNoSignal.
            context.AttachProperty(nameof(SignalType))
                .AddPropertyChangedListener(nameof(SignalType))
                .AddGroup("CurrentSignal")
                .SetValidator(() => SignalType != SignalType.Unknown ? !HasSignal ? CreateResultForRule(ValidationRule.InputCaptureNoSignal) : CreateResultForRule(ValidationRule.AlwaysSuccessful)
                    : CreateResultForRule(ValidationRule.InputCaptureSignalOutOfRange));

            // Resolution and refresh rate always pass and appear in the CurrentSignal group only
            // for display.
            context.AttachProperty(nameof(SignalResolution))
                .AddGroup("CurrentSignal")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(SignalRefreshRate))
                .AddGroup("CurrentSignal")
                .SetValidator(new ConstantSuccessValidator(this));

            // Only the newest entry matters. A live signal with an empty history is reported, and
            // so is a newest entry of type "No Signal".
            context.AttachProperty(nameof(SignalHistory))
                .AddPropertyChangedListener(nameof(SignalHistory))
                .SetValidator(() =>
                {
                    var firstEntry = SignalHistory.FirstOrDefault();

                    if (HasSignal && firstEntry == null)
                    {
                        return CreateResultForRule(ValidationRule.InputHasSignalButNoHistory);
                    }
                    else if (SignalHistory.Any() && SignalHistory.First().Type == "No Signal")
                    {
                        return CreateResultForRule(ValidationRule.InputNoSignalButPreviouslyDid);
                    }
                    else return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                });

            // The preferred mode always passes and is listed in the SupportedSignals group.
            context.AttachProperty(nameof(EdidViewModel.PreferredMode))
                .AddGroup("SupportedSignals")
                .SetValidator(new ConstantSuccessValidator(this));

            // This rule is re-run when the signal, the history or the EDID view model changes. The
            // current signal is supported when one mode has both its resolution and refresh rate.
            context.AttachProperty(nameof(EdidViewModel.SupportedModes))
                .AddPropertyChangedListener("HasSignal", "SignalHistory", nameof(EDIDs))
                .AddGroup("SupportedSignals")
                .SetValidator(() => ShouldHaveEdids 
                    ? EDIDs.SupportedModes.Count == 0 ? CreateResultForRule(ValidationRule.InputCouldNotReadEdid) 
                        : HasSignal ? EDIDs.SupportedModes.Any(mode => mode.Resolution == SignalResolution && mode.RefreshRate == SignalRefreshRate)
                            ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.InputCurrentSignalIsUnsupportedMode)
                        : CreateResultForRule(ValidationRule.AlwaysSuccessful) 
                    : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty(nameof(IsHDCPSupported))
                .AddPropertyChangedListener(nameof(IsHDCPSupported))
                .AddGroup("Capabilities")
                .SetValidator(() => IsHDCPSupported != CheckResult.Unknown ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.InputCouldNotDetermineIfHDCPSupported));

            context.AttachProperty(nameof(IsHDCPEnabled))
                .AddPropertyChangedListener(nameof(IsHDCPEnabled))
                .AddGroup("Capabilities")
                .SetValidator(() => IsHDCPEnabled != CheckResult.Unknown ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.InputCouldNotDetermineIfHDCPEnabled));

            // In snapshot mode this rule always passes. Otherwise Yes passes, No reports firmware
            // not running and Unknown reports could-not-determine.
            context.AttachProperty(nameof(IsMainLoopRunning))
                .AddGroup("Diagnostics")
                .AddPropertyChangedListener(nameof(IsMainLoopRunning))
                .SetValidator(() =>
                {
                    if (!IsDiagnosticsValid)
                    {
                        return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                    }

                    switch (IsMainLoopRunning)
                    {
                        case CheckResult.Yes: return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                        case CheckResult.No: return CreateResultForRule(ValidationRule.InputFirmwareNotRunning);
                        default: return CreateResultForRule(ValidationRule.InputCouldNotDetermineIfFirmwareRunning);
                    }
                });

            context.AttachProperty(nameof(FirmwareState))
                .AddGroup("Diagnostics")
                .SetValidator(() =>
                {
                    // Any state other than Ready fails, including a null state.
                    if (FirmwareState != Nordevia.CardQuery.FirmwareState.Ready)
                    {
                        return CreateResultForRule(ValidationRule.InputFirmwareNotLoaded);
                    }

                    return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                });

            // Channel results are validated as children under the CaptureDiagnostics group.
            context.AttachChild(nameof(Channels), "CaptureDiagnostics");
            // The rule is keyed only by this name; its validator reads Channels and, outside
            // snapshot mode, fails when no channel was found.
            context.AttachProperty("HasChannelDiagnostics")
                .AddGroup("CaptureDiagnostics")
                .SetValidator(() => IsDiagnosticsValid ? Channels.Any() ? CreateResultForRule(ValidationRule.AlwaysSuccessful)
                    : CreateResultForRule(ValidationRule.InputCouldNotFindAnyChannels) : CreateResultForRule(ValidationRule.AlwaysSuccessful));
        }

        /// <summary>
        /// An "EDID" change replaces the EDID view model and raises a change for EDIDs, which
        /// re-runs the SupportedModes rule.
        /// </summary>
        private void CaptureInputOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EDID")
            {
                EDIDs = new EdidViewModel(_captureInput.CaptureInfo.EDIDs);
                OnNamedPropertyChanged(nameof(EDIDs));
            }

            // The input's signal properties share their names with this view model's.
            OnNamedPropertyChanged(e.PropertyName);
        }
        
        /// <summary>
        /// A history change clears and refills the shown collection in the info's order; an EDIDs
        /// change refreshes the existing view model in place instead of replacing it.
        /// </summary>
        private void InfoOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CaptureCardInfo.SignalHistory))
            {
                SignalHistory.Clear();
                _info.SignalHistory.ForEach(historyEntry => SignalHistory.Add(historyEntry));
            }

            if (e.PropertyName == nameof(CaptureCardInfo.EDIDs))
            {
                EDIDs.Refresh();
            }

            OnNamedPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// The _isDisposed check makes repeat calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Cancellation is only requested; each worker disposes itself when its loop ends.
                _hdcpEnabledLoopTimer?.CancelAsync();
                _validateLoopTimer?.CancelAsync();
                _channelUpdateLoopTimer?.CancelAsync();

                if (_input != null)
                {
                    _input.PropertyChanged -= CaptureInputOnPropertyChanged;
                }

                if (_info != null)
                {
                    _info.PropertyChanged -= InfoOnPropertyChanged;
                }

                // Channels are owned by this view model and are disposed with it.
                Channels.ForEach(channel => channel.Dispose());
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Any unreadable counter gives Unknown, all zeros give No, and any nonzero value gives
        /// Yes, so readings of [0, 1] give Yes. With no info or no valid counters the loop sets
        /// Unknown and returns, so it never runs again. The second action passed to
        /// ForwardExceptions disposes the worker and clears its field.
        /// </summary>
        private void ValidateHDCPEnabledTick(object sender, DoWorkEventArgs e)
        {
            Application.Current.Dispatcher.ForwardExceptions(() =>
            {
                while (!_hdcpEnabledLoopTimer.CancellationPending)
                {
                    if (_info == null)
                    {
                        IsHDCPEnabled = CheckResult.Unknown;
                        return;
                    }

                    if (_validSecureSourceCounters == null || _validSecureSourceCounters.Count == 0)
                    {
                        IsHDCPEnabled = CheckResult.Unknown;
                        return;
                    }

                    var counterValues = _validSecureSourceCounters.Select(name => _hardwareService.GetCounterValue(_info.DeviceIndex, name)).ToList();

                    if (counterValues.Any(i => i == null))
                    {
                        IsHDCPEnabled = CheckResult.Unknown;
                    }
                    else if (counterValues.All(i => i == 0))
                    {
                        IsHDCPEnabled = CheckResult.No;
                    }
                    else
                    {
                        IsHDCPEnabled = CheckResult.Yes;
                    }

                    // The setting is in seconds, with a default of 2, which gives a 2000 ms sleep.
                    // It is read again on each pass, so a change applies from the next sleep on.
                    Thread.Sleep(1000 * _settingsService.GetCurrentIntValue("InputDiagnosticsRefreshRate", 2));
                }
            }, () =>
            {
                _hdcpEnabledLoopTimer?.Dispose();
                _hdcpEnabledLoopTimer = null;
            });
        }

        /// <summary>
        /// If the device has no Util:MainLoop counter, the loop sets Unknown and ends for good.
        /// </summary>
        private void DiagnosticValidateTick(object sender, DoWorkEventArgs e)
        {
            Application.Current.Dispatcher.ForwardExceptions(() =>
            {
                while (!_validateLoopTimer.CancellationPending)
                {
                    if (_info == null || !_hardwareService.GetHasCounter(_info.DeviceIndex, "Util:MainLoop"))
                    {
                        IsMainLoopRunning = CheckResult.Unknown;
                        return;
                    }

                    // Example: a reading of 1200 followed by 1260 gives Yes; 1200 twice gives No.
                    var mainLoop = _hardwareService.GetCounterValue(_info.DeviceIndex, "Util:MainLoop");

                    // If exactly null, this is the first time doing a check.
                    if (_previousMainLoopValue == null)
                    {
                        // The first reading has nothing to compare with (an unreadable one is
                        // Unknown); the next one is taken after the refresh rate.
                        IsMainLoopRunning = mainLoop == null ? CheckResult.Unknown : CheckResult.Yes;
                        _previousMainLoopValue = mainLoop;
                        Thread.Sleep(1000 * _settingsService.GetCurrentIntValue("InputDiagnosticsRefreshRate", 2));
                        continue;
                    }

                    // If previous has a value and the new check is null, that means that it was a valid check but now the service is broken.
                    IsMainLoopRunning = _previousMainLoopValue == null || mainLoop == null ? CheckResult.Unknown
                        : mainLoop > _previousMainLoopValue ? CheckResult.Yes : CheckResult.No;

                    // The next check will use this check as the previous one.
                    _previousMainLoopValue = mainLoop;
                    Thread.Sleep(1000 * _settingsService.GetCurrentIntValue("InputDiagnosticsRefreshRate", 2));
                }
            }, () =>
            {
                _validateLoopTimer?.Dispose();
                _validateLoopTimer = null;
            });
        }

        /// <summary>
        /// Uses its own refresh setting, InputChannelDiagnosticsRefreshRate, separate from the
        /// input checks. Each pass updates every channel in order.
        /// </summary>
        private void DiagnosticChannelsUpdateTick(object sender, DoWorkEventArgs e)
        {
            Application.Current.Dispatcher.ForwardExceptions(() =>
            {
                while (!_channelUpdateLoopTimer.CancellationPending)
                {
                    Channels.ForEach(channel =>
                    {
                        channel.Update();
                    });

                    Thread.Sleep(1000 * _settingsService.GetCurrentIntValue("InputChannelDiagnosticsRefreshRate", 2));
                }
            }, () =>
            {
                _channelUpdateLoopTimer?.Dispose();
                _channelUpdateLoopTimer = null;
            });
        }

        /// <summary>
        /// Reads _info without a null check. The constructor calls it only after confirming _info
        /// is not null, or on an empty channel list when it is null.
        /// </summary>
        private bool HasCounter(string name)
        {
            return _hardwareService.GetHasCounter(_info.DeviceIndex, name);
        }

        private CaptureChannelViewModel CreateChannel(int channelIdx)
        {
            return new CaptureChannelViewModel(channelIdx, _info.DeviceIndex, _hardwareService);
        }

        /// <summary>
        /// Matches the card's input entries by InputNumber against this input's position on the
        /// device.
        /// </summary>
        private bool IsMatchingInput(CaptureInputInformationModel inputInformation)
        {
            return inputInformation.InputNumber == _info.InputOnDevice;
        }
	}
}
