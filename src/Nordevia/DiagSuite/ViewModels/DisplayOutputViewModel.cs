/*
 * Presents one display output of a display card for binding, wrapping the output's model, its
 * screen and its port, and exposing connection, EDID, HDCP and link data. The constructor
 * subscribes to change events from the screen and the port. The Inputs setter subscribes to each
 * capture input. Dispose removes those same handlers, so any new subscription needs a matching
 * removal there. CreateValidationContext registers one rule per shown property, grouped by panel.
 * Rules that depend on live state name the properties whose change events re-run them, and the
 * port handler re-raises the port's own property names for that purpose. Two commands either
 * highlight the monitor through the video wall service or turn on the preview highlight flag for
 * one second.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Diagnostics;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels.Commands;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Acts as a navigation node under its parent display card and as a validatable view model
    /// whose rules are built in CreateValidationContext.
    /// </summary>
    public class DisplayOutputViewModel : ValidatableViewModel, INavigatableViewModel
    {
        /// <summary>
        /// Used to ask whether highlighting is allowed, through the service mode, and to send the
        /// highlight region.
        /// </summary>
        private readonly IVideoWallService _videoWallService;
        /// <summary>
        /// Source of the screen, the port, the boot order and the twin status. Several getters read
        /// through it directly instead of through the wrapped views.
        /// </summary>
        private readonly DisplayOutputModel _outputModel;
        /// <summary>
        /// Serves as the navigation parent and supplies the card name, chassis index and slot index
        /// sent with a monitor highlight.
        /// </summary>
        private readonly ChassisFilledDisplaySlotViewModel _parentDisplayCard;
        private bool _isHighlighted;
        /// <summary>
        /// The training count seen on the previous run of the TrainingCycleCount rule. It is shared
        /// between runs of that rule and is written on every path through it.
        /// </summary>
        private int _prevLinkTrainCount;
        /// <summary>
        /// Each input in this list has InputOnPropertyChanged attached. Only the Inputs setter and
        /// Dispose change those subscriptions.
        /// </summary>
        private List<CaptureInputViewModel> _inputs;

        public DisplayOutputViewModel(IVideoWallService videoWallService, DisplayOutputModel outputModel,
            ChassisFilledDisplaySlotViewModel parentDisplayCard)
        {
            _videoWallService = videoWallService;
            _outputModel = outputModel;
            _parentDisplayCard = parentDisplayCard;

            HighlightMonitorCommand = new RelayCommand(HighlightMonitorExecute, HighlightMonitorCanExecute);
            HighlightPreviewCommand = new RelayCommand(HighlightPreviewExecute);

            // A missing screen or port leaves its view null; the port's changes come from the
            // port itself, which also carries the EDID.
            OutputScreen = outputModel.Screen;
            if (OutputScreen != null)
            {
                OutputScreen.PropertyChanged += ScreenOnPropertyChanged;
            }

            if (outputModel.DisplayPort != null)
            {
                DisplayPort = new DisplayPortDataViewModel(outputModel.DisplayPort);
                EDID = new EdidViewModel(outputModel.DisplayPort.EDID);
                outputModel.DisplayPort.PropertyChanged += DisplayPortOnPropertyChanged;
            }
        }

        /// <summary>
        /// Enabled only outside Snapshot mode, through HighlightMonitorCanExecute.
        /// </summary>
        public RelayCommand HighlightMonitorCommand { get; }

        public RelayCommand HighlightPreviewCommand { get; }

        /// <summary>
        /// The card view model passed to the constructor, exposed as this node's parent in
        /// navigation.
        /// </summary>
        public INavigatableViewModel Parent => _parentDisplayCard;
        /// <summary>
        /// Uses the one-based index, so a screen with BootOrder 0 is shown as "Output 1".
        /// </summary>
        public string NavigationName => $"Output {DisplayedIndex}";

        public List<CaptureInputViewModel> Inputs
        {
            get => _inputs;
            // Moves the handler from the old list to the new one before raising changes, so
            // replaced inputs stop raising events here. A null value detaches from the old list
            // and leaves nothing attached.
            set
            {
                _inputs?.ForEach(input => input.PropertyChanged -= InputOnPropertyChanged);

                _inputs = value;

                _inputs?.ForEach(input => input.PropertyChanged += InputOnPropertyChanged);

                OnPropertyChanged(nameof(Inputs));
                // Raised after the swap because the HDCP result depends on the whole list, not on
                // any one input.
                OnNamedPropertyChanged(nameof(AnyInputHdcpEnabled));
            }
        }

        /// <summary>
        /// In this class, only HighlightMonitorExecute reads this list, to find the smallest screen
        /// positions among the outputs listed and their own Outputs.
        /// </summary>
        public List<DisplayOutputViewModel> Outputs { get; set; }

        /// <summary>
        /// Reads _inputs directly, so Inputs must be set before this is read. It is true as soon as
        /// one input reports CheckResult.Yes.
        /// </summary>
        public bool AnyInputHdcpEnabled => _inputs.Any(input => input.IsHDCPEnabled == CheckResult.Yes);

        /// <summary>
        /// Reads the screen through the model rather than through OutputScreen, so it needs the
        /// model's Screen to be present.
        /// </summary>
        public int Index => _outputModel.Screen.BootOrder;

        public int DisplayedIndex => Index + 1;

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set
            {
                _isHighlighted = value;
                OnPropertyChanged(nameof(IsHighlighted));
            }
        }

        /// <summary>
        /// A missing port counts as not connected, because the null-conditional yields null and
        /// null is not equal to true.
        /// </summary>
        public bool IsConnected => DisplayPort?.IsConnected == true;
        /// <summary>
        /// EDID is built only from an existing port and is cleared when the port is gone. A version
        /// of 0.0 is treated as no EDID data, so an empty EDID object still gives false.
        /// </summary>
        public bool HasEdids => EDID != null && _outputModel.DisplayPort.EDID.Version != new Version(0, 0);
        public TwinStatus TwinStatus => _outputModel.TwinStatus;
        public VideoWallScreenModel OutputScreen { get; }
        public DisplayPortDataViewModel DisplayPort { get; }
        public EdidViewModel EDID { get; private set; }
        /// <summary>
        /// True when connected, at least one input uses HDCP, and the port either cannot do HDCP or
        /// has it enabled. Example: a capable port with HDCP off gives false, but a port without
        /// HDCP capability gives true.
        /// </summary>
        public bool ShowHDCPEnabledInOverview => IsConnected && AnyInputHdcpEnabled && (!DisplayPort.IsHDCPCapable || DisplayPort.IsHDCPEnabled);

        /// <summary>
        /// Registers every displayed property with the validation context. Properties with nothing
        /// to check get ConstantSuccessValidator. The others compute a rule result from the current
        /// state each time the listed change events fire.
        /// </summary>
        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachProperty("ScreenIndex")
                   .AddGroup("Output")
                   .SetValidator(new ConstantSuccessValidator(this));

            // Fails only when a twin status exists and its Error is not zero. A missing twin
            // status passes.
            context.AttachProperty("TwinStatusError")
                   .AddGroup("Output")
                   .SetValidator(
                    () =>
                        TwinStatus != null && TwinStatus.Error != 0
                            ? CreateResultForRule(ValidationRule.OutputTwinStatusNotOkay)
                            : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("TargetRegion")
                   .AddGroup("Output")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("VisibleRegion")
                   .AddGroup("Output")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("RefreshRate")
                   .AddGroup("Output")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("BitsPerPixel")
                   .AddGroup("Output")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("PreferredMode")
                   .AddGroup("SupportedSignals")
                   .SetValidator(new ConstantSuccessValidator(this));

            // Re-runs when IsConnected or HasEdids change. Fails only when the monitor has EDID
            // data, is connected, and no supported mode matches both the port's current resolution
            // and its refresh rate. Example: 1920x1080 listed only at 60 while the port runs
            // 1920x1080 at 50 gives OutputSignalUnsupported.
            context.AttachProperty("SupportedModes")
                   .AddPropertyChangedListener(nameof(IsConnected),nameof(HasEdids))
                   .AddGroup("SupportedSignals")
                   .SetValidator(
                    () => HasEdids && IsConnected && !EDID.SupportedModes.Any(mode => mode.Resolution == DisplayPort.Resolution && mode.RefreshRate == DisplayPort.RefreshRate)
                              ? CreateResultForRule(ValidationRule.OutputSignalUnsupported)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            // Has three outcomes, checked in order. Connected with EDID passes. Connected without
            // EDID gives OutputNoEdids. Not connected gives OutputNoConnection, whatever the EDID
            // state.
            context.AttachProperty(nameof(IsConnected))
                   .AddPropertyChangedListener(nameof(IsConnected), nameof(HasEdids))
                   .AddGroup("Connection")
                   .SetValidator(
                    () => IsConnected && HasEdids
                              ? CreateResultForRule(ValidationRule.AlwaysSuccessful)
                              : IsConnected ? CreateResultForRule(ValidationRule.OutputNoEdids)
                              : CreateResultForRule(ValidationRule.OutputNoConnection));

            context.AttachProperty("MonitorName")
                   .AddGroup("Connection")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("MonitorSerialNumber")
                   .AddGroup("Connection")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("HDCPSupport")
                   .AddGroup("Connection")
                   .SetValidator(new ConstantSuccessValidator(this));

            // HDCP only enabled if capable of HDCP
            context.AttachProperty("HDCPEnabled")
                   .AddPropertyChangedListener("ConnectorState", nameof(AnyInputHdcpEnabled))
                   .AddGroup("Connection")
                   .SetValidator(
                    () => IsConnected
                           && AnyInputHdcpEnabled
                           && !DisplayPort.IsHDCPEnabled
                           && !DisplayPort.IsHDCPCapable
                              ? CreateResultForRule(ValidationRule.OutputCannotDisplayAnHDCPInput)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            // HDCP only authenticated if capable and enabled
            context.AttachProperty("HDCPAuthResult")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Connection")
                   .SetValidator(
                    () =>
                        IsConnected
                        && DisplayPort.HDCPAuthResult != HDCPAuthResultCode.Okay
                        && DisplayPort.HDCPAuthResult != HDCPAuthResultCode.NoStatus
                            ? CreateResultForRule(ValidationRule.OutputHDCPStateMachineBadState)
                            : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("ActiveResolution")
                   .AddGroup("Connection")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("ActiveRefreshRate")
                   .AddGroup("Connection")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IsLinkEnabled")
                   .AddGroup("Link")
                   .SetValidator(new ConstantSuccessValidator(this));

            // A connected port with zero links fails. A disconnected port passes whatever the
            // count is.
            context.AttachProperty("LinkCount")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => IsConnected && DisplayPort.LinkCount == 0
                              ? CreateResultForRule(ValidationRule.OutputNotUsingAnyLanes)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("LinkRate")
                   .AddGroup("Link")
                   .SetValidator(new ConstantSuccessValidator(this));

            // Only lanes the port reports as in use are checked. Their status must equal the
            // string "Okay" exactly, and any other text fails. The same pattern repeats for lanes
            // 2 to 4.
            context.AttachProperty("Lane1Status")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => IsConnected && DisplayPort.UsingLane1 && DisplayPort.Lane1Status != "Okay"
                              ? CreateResultForRule(ValidationRule.OutputLaneReportingProblem)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("Lane2Status")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => IsConnected && DisplayPort.UsingLane2 && DisplayPort.Lane2Status != "Okay"
                              ? CreateResultForRule(ValidationRule.OutputLaneReportingProblem)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("Lane3Status")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => IsConnected && DisplayPort.UsingLane3 && DisplayPort.Lane3Status != "Okay"
                              ? CreateResultForRule(ValidationRule.OutputLaneReportingProblem)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("Lane4Status")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => IsConnected && DisplayPort.UsingLane4 && DisplayPort.Lane4Status != "Okay"
                              ? CreateResultForRule(ValidationRule.OutputLaneReportingProblem)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            // A connected port reporting zero devices fails. Disconnected ports are not checked.
            context.AttachProperty("DeviceCount")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => IsConnected && DisplayPort.DeviceCount == 0
                              ? CreateResultForRule(ValidationRule.OutputConnectionHasNoDevices)
                              : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty("DriveSwing")
                   .AddGroup("Link")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("PreEmphasisLevel")
                   .AddGroup("Link")
                   .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("TrainingCycleCount")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("Link")
                   .SetValidator(
                    () => {
                        /* Display port uses pluggable retraining model see https://vesa.org/blog/ss01_choosing_the_right_retraining_rate_for_displayport/
                         * DP 1.4 supports up to to 500 retraining cycles, any above that could be considered a problem. 
                         * Since we don't know the version, assume DP 1.2, which only supports 50 retraining cycles, any above that is erroneous.
                         * Also report error if there is more retraining occuring during the test run, again, this is erroneous.
                         */
                             if (IsConnected && DisplayPort.TrainingCycleCount > 50)
                             {
                                 // Every branch records the current count before returning, so the
                                 // next run compares against this reading. Without that, one rise
                                 // would be reported again on every later validation.
                                 _prevLinkTrainCount = DisplayPort.TrainingCycleCount;
                                 return CreateResultForRule(ValidationRule.OutputLinkTrainingTookLongTime);
                             }

                             // A count of zero with at least one device attached is reported
                             // separately from the over-limit case. The limit is checked first, so
                             // a count above 50 never reaches this branch.
                             if (IsConnected && DisplayPort.DeviceCount != 0 && DisplayPort.TrainingCycleCount == 0)
                             {
                                 _prevLinkTrainCount = DisplayPort.TrainingCycleCount;
                                 return CreateResultForRule(ValidationRule.OutputConnectionNoTrainingAttempt);
                             }

                             // Reports growth since the last validation. Example: readings 3 then
                             // 5 give TrainingCycleCount increased; reading 5 again gives Success.
                             // The first run compares against 0, so any count from 1 to 50 on the
                             // first connected run is reported as increased.
                             if (IsConnected && DisplayPort.TrainingCycleCount > _prevLinkTrainCount)
                             {
                                 _prevLinkTrainCount = DisplayPort.TrainingCycleCount;
                                 return CreateResultForRule(ValidationRule.OutputLinkTrainingInProgress);
                             }

                             // Reached when disconnected, or when the count did not rise. A
                             // missing port stores 0. Example: readings of 10 and then 4 pass and
                             // store 4, so a later reading of 6 is reported as increased.
                             _prevLinkTrainCount = DisplayPort?.TrainingCycleCount ?? 0;
                             return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                         });

            // Each counter below is read through a getter that yields 0 when there is no port. The
            // seven write counters map to OutputIssueWritingToDisplay, and the eight read
            // counters, including ReadShortCounter, map to OutputIssueReadingFromDisplay. How a
            // value becomes a failure is decided inside DisplayPortCounterValidator.
            context.AttachProperty("WriteBusyCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteBusyCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("WriteTimeoutCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteTimeoutCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("WriteNACKCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteNACKCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("WriteCommsErrorCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteCommsErrorCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("WriteACKErrorCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteACKErrorCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("WriteDeferCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteDeferCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("WriteMaxRetriesExceededCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.WriteMaxRetriesExceededCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueWritingToDisplay)));

            context.AttachProperty("ReadBusyCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadBusyCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadTimeoutCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadTimeoutCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadNACKCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadNACKCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadCommsErrorCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadCommsErrorCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadACKErrorCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadACKErrorCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadDeferCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadDeferCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadMaxRetriesExceededCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadMaxRetriesExceededCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));

            context.AttachProperty("ReadShortCounter")
                   .AddPropertyChangedListener("ConnectorState")
                   .AddGroup("LinkDiagnostics")
                   .SetValidator(
                    new DisplayPortCounterValidator(
                        this,
                        () => DisplayPort?.ReadShortCounter ?? 0,
                        () => CreateResultForRule(ValidationRule.OutputIssueReadingFromDisplay)));
        }

        /// <summary>
        /// Returns early once disposed, so repeated calls do nothing. Handlers are removed only on
        /// the managed path, with the same conditions used when they were added.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                _inputs?.ForEach(input => input.PropertyChanged -= InputOnPropertyChanged);

                if (OutputScreen != null)
                {
                    OutputScreen.PropertyChanged -= ScreenOnPropertyChanged;
                }

                // Checks the model's port rather than the DisplayPort view, because the handler
                // was attached to the model's port object.
                if (_outputModel.DisplayPort != null)
                {
                    _outputModel.DisplayPort.PropertyChanged -= DisplayPortOnPropertyChanged;
                }

                // The port view model is created in the constructor and is disposed here with this
                // object.
                DisplayPort?.Dispose();
            }

            // Always called on the managed path, so the base class can finish its own cleanup
            // after the handlers are gone.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only IsHDCPEnabled changes matter here, because both properties raised below are
        /// computed from the inputs' HDCP state.
        /// </summary>
        private void InputOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CaptureInputViewModel.IsHDCPEnabled))
            {
                OnNamedPropertyChanged(nameof(AnyInputHdcpEnabled));
                OnNamedPropertyChanged(nameof(ShowHDCPEnabledInOverview));
            }
        }

        /// <summary>
        /// Any change on the screen is forwarded as a change of OutputScreen as a whole, so
        /// bindings re-read every screen field.
        /// </summary>
        private void ScreenOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnNamedPropertyChanged(nameof(OutputScreen));
        }

        /// <summary>
        /// Rebuilds the EDID view on every port change, whichever property changed, so EDID and
        /// HasEdids stay in step with the port model.
        /// </summary>
        private void DisplayPortOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_outputModel.DisplayPort != null)
            {
                EDID = new EdidViewModel(_outputModel.DisplayPort.EDID);
            } else
            {
                EDID = null;
            }

            OnNamedPropertyChanged(nameof(EDID));
            OnNamedPropertyChanged(nameof(HasEdids));
            // IsConnected and ConnectorState are raised again under their own names for the rules.
            OnNamedPropertyChanged(e.PropertyName);
        }

        private bool HighlightMonitorCanExecute(object parameter)
        {
            // The highlight is available only while the video wall service is in some mode other
            // than Snapshot.
            return _videoWallService.ServiceMode != ServiceMode.Snapshot;
        }

        /// <summary>
        /// Does nothing when Outputs is null. Otherwise it shifts this screen's visible rectangle
        /// by the smallest X and Y positions among the outputs listed and their own Outputs, then
        /// sends the rectangle together with the card's identity.
        /// </summary>
        private void HighlightMonitorExecute(object parameter)
        {
            if (Outputs == null)
            {
                return;
            }
            
            // Each entry contributes the minimum X of its own Outputs, or 0 when that list is
            // empty, and the smallest of those is kept. Example: lists with X values {-1920, 0}
            // and {0, 1920} give -1920.
            int minXPosition = Outputs.Any() ? Outputs.Min(otherOutput =>
                                                           {
                                                               return otherOutput.Outputs.Any()
                                                                          ? otherOutput.Outputs.Min(output => output.OutputScreen.Resolution.X)
                                                                          : 0;
                                                           }) : 0;
            int minYPosition = Outputs.Any() ? Outputs.Min(otherOutput =>
                                                           {
                                                               return otherOutput.Outputs.Any()
                                                                          ? otherOutput.Outputs.Min(output => output.OutputScreen.Resolution.Y)
                                                                          : 0;
                                                           }) : 0;

            // Only the position is shifted, and width and height are kept. Example: a minimum X of
            // -1920 and a visible X of 1920 give a rectangle starting at 0.
            var visibleResolution = new Rectangle(minXPosition + OutputScreen.VisibleResolution.X,
                                                  minYPosition + OutputScreen.VisibleResolution.Y,
                                                  OutputScreen.VisibleResolution.Width,
                                                  OutputScreen.VisibleResolution.Height);

            _videoWallService.HighlightDesktopRegion(visibleResolution, _parentDisplayCard.CardName, _parentDisplayCard.ChassisIndex, _parentDisplayCard.SlotIndex);
        }

        /// <summary>
        /// Turns the highlight on for about one second without blocking the caller. If a second run
        /// starts within that second, the first run's reset clears the flag early. Example: runs at
        /// 0 s and 0.5 s both end up off at 1.0 s.
        /// </summary>
        private async void HighlightPreviewExecute(object parameter)
        {
            IsHighlighted = true;

            await Task.Delay(1000);

            IsHighlighted = false;
        }
    }
}
