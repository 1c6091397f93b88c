/*
 * Presents a capture card in a chassis slot. It wraps the card model, builds a
 * CaptureInputViewModel for each card input, and exposes card details, firmware, driver and
 * temperature for display and validation. The constructor forwards property changes from the
 * card's vision hardware monitor, and CreateValidationContext ties the Temperature check to those
 * change notifications. CreateValidationContext also attaches the inputs as child validation
 * targets and groups its checks under Overview, Hardware and Capabilities. Dispose releases the
 * input view models and drops the monitor subscription made in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.Services;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.ViewModels
{
    public class ChassisFilledCaptureSlotViewModel : ChassisFilledSlotViewModel, INavigatableViewModel
    {
        private readonly IHardwareService _hardwareService;
        private readonly IHardwareInformationService _hardwareInformationService;

        protected CaptureCardModel _captureCard;

        public ChassisFilledCaptureSlotViewModel(ISettingsService settingsService, IHardwareService hardwareService,
            IHardwareInformationService hardwareInformationService, int chassisIdx, int slotIdx, ChassisViewModel chassis,
            CaptureCardModel card) : base(chassisIdx, slotIdx, chassis, card)
        {
            _hardwareService = hardwareService;
            _hardwareInformationService = hardwareInformationService;
            _captureCard = card;

            // Builds one input view model per card input, each given this slot as its parent. The
            // list is fixed after construction, and the input-count check counts it.
            Captures = card.Inputs.Select(input => new CaptureInputViewModel(settingsService, hardwareService, input, this)).ToList();

            // The vision monitor may be absent. In that case no handler is attached and
            // Temperature stays null.
            if (card.HardwareMonitorVision != null)
            {
                card.HardwareMonitorVision.PropertyChanged += ForwardPropertyChanged;
            }
        }

        public CaptureCardModel CaptureCard => _captureCard;
        public INavigatableViewModel Parent => Chassis;
        public string NavigationName => $"{CardName} (Chassis {ChassisIndex}, Slot {SlotIndex})";

        public override bool IsKnownCard => true;
        public override string CardName => _captureCard.CardName;
        /// <summary>
        /// Diagnostics are treated as invalid only while the hardware service runs in Snapshot
        /// mode.
        /// </summary>
        public bool IsDiagnosticsValid => _hardwareService.ServiceMode != ServiceMode.Snapshot;

        public int? DeviceCode => _captureCard.Info?.DeviceCode;
        public ulong? DeviceIdentifier => _captureCard.DeviceIdentifier;
        public string Serial => _captureCard.Serial;

        /// <summary>
        /// True only once the vision monitor exists and reports a temperature.
        /// </summary>
        public bool IsHardwareValid => Temperature != null;
        public int? Temperature => _captureCard.HardwareMonitorVision?.Temperature;

        public VHDLVersion HardwareVHDL => _captureCard.HardwareVHDL;
        public VHDLVersion SoftwareVHDL => _captureCard.SoftwareVHDL;

        public int? JumperLink => _captureCard.JumperLink;

        public System.Version Firmware
        {
            get
            {
                if (_captureCard.Firmware == null) return null;
                // The long is truncated to int, and its low 16 bits become the minor part and the
                // bits above them the major part. For example, 0x00030002 gives 3 >> 16-wise as
                // major 3 and minor 2, so version 3.2.
                long revision = _captureCard.Firmware.Value;

                int major = ((int)revision >> 16);
                int minor = ((int)revision & 0xffff);
                return new System.Version(major, minor);
            }
        }

        /// <summary>
        /// Null when Info is null, like DeviceCode.
        /// </summary>
        public int? ExpectedInputCount => _captureCard.Info?.ExpectedInputs;

        public System.Version DriverVersion => _captureCard.DriverVersion;

        public List<CaptureInputViewModel> Captures { get; }

        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachChild(nameof(Captures));

            context.AttachProperty(nameof(DeviceCode)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(DeviceIdentifier)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(Serial)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(HardwareVHDL)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(SoftwareVHDL)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(JumperLink)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(Firmware)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(DriverVersion)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));
            // Passes only when a driver was found with error code 0, the same test as
            // DriverStatusOk. A missing driver or any nonzero code reports
            // InputDeviceDriverProblem.
            context.AttachProperty("DriverStatus").AddGroup("Overview").SetValidator(() => DriverStatusFound && DriverStatusCode == 0 ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.InputDeviceDriverProblem));

            // Ties this check to Temperature change notifications, which the constructor forwards
            // from the vision monitor. The check is run by HardwareParameterValidator for the
            // vision Temperature parameter.
            context.AttachProperty(nameof(Temperature)).AddPropertyChangedListener(nameof(Temperature)).AddGroup("Hardware").SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, VisionParameter.Temperature, CardName, () => Temperature));

            // Compares the number of capture inputs with the expected count. For example, 3 inputs
            // against 4 expected reports the limit as not met, and 5 against 4 reports it as
            // exceeded. An unknown expected count passes.
            context.AttachProperty(nameof(ExpectedInputCount)).AddGroup("Capabilities").SetValidator(() =>
            {
                // Lifted comparisons with a null ExpectedInputCount are false, so both failing
                // branches are skipped in that case.
                if (Captures.Count > ExpectedInputCount) return CreateResultForRule(Validation.Rules.ValidationRule.InputDeviceTooManyInputs);
                else if (Captures.Count < ExpectedInputCount) return CreateResultForRule(Validation.Rules.ValidationRule.InputDeviceNotEnoughInputs);
                else return CreateResultForRule(Validation.Rules.ValidationRule.AlwaysSuccessful);
            });
        }

        protected override void Dispose(bool disposing)
        {
            // Returns early on a second Dispose, using the flag held by the base class.
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Disposes the child inputs first, then removes the monitor handler, and only then
                // lets the base class run its own cleanup.
                Captures.ForEach(capture => capture.Dispose());

                if (_captureCard.HardwareMonitorVision != null)
                {
                    // Removes the handler added in the constructor, so the monitor no longer
                    // references or notifies this view model.
                    _captureCard.HardwareMonitorVision.PropertyChanged -= ForwardPropertyChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
}
