/*
 * Presents a display card in a chassis slot. It builds a DisplayOutputViewModel for each card
 * output and exposes the GPU monitor's temperature, fan speed and core voltage. The constructor
 * forwards the GPU monitor's property changes, and Dispose removes that handler after disposing
 * the output view models. CreateValidationContext fails the card as a whole when it has no
 * outputs. It reports a driver problem only under the rule in IsUsingDriverStatus, and passes each
 * GPU reading to HardwareParameterValidator.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using System.Linq;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using System.Collections.Generic;
using SDK.HWMonitorManaged;


namespace Nordevia.DiagSuite.ViewModels
{
    public class ChassisFilledDisplaySlotViewModel : ChassisFilledSlotViewModel, INavigatableViewModel
    {
        private readonly IHardwareService _hardwareService;
        private readonly IHardwareInformationService _hardwareInformationService;

        protected readonly DisplayCardModel _displayCard;

        public ChassisFilledDisplaySlotViewModel(IHardwareService hardwareService, IHardwareInformationService hardwareInformationService,
            IVideoWallService videoWallService, int chassisIdx, int slotIdx, ChassisViewModel chassis, DisplayCardModel card)
            : base(chassisIdx, slotIdx, chassis, card)
        {
            _hardwareService = hardwareService;
            _hardwareInformationService = hardwareInformationService;
            _displayCard = card;

            // Builds one output view model per card output, each given this slot as its parent.
            Screens = card.Outputs.Select(output => new DisplayOutputViewModel(videoWallService, output, this)).ToList();

            if (card.HardwareMonitorGPU != null)
            {
                card.HardwareMonitorGPU.PropertyChanged += ForwardPropertyChanged;
            }
        }

        public DisplayCardModel DisplayCard => _displayCard;
        public INavigatableViewModel Parent => Chassis;
        public string NavigationName => $"{CardName} (Chassis {ChassisIndex}, Slot {SlotIndex})";

        public override bool IsKnownCard => true;
        public override string CardName => _displayCard.CardName;

        /// <summary>
        /// True when this card's own driver is OK, or when every loaded driver on every other
        /// display card in the hardware tree has a nonzero error code. All is also true when there
        /// are no such drivers. For example, this card at code 28 and another display card with a
        /// driver at 0 gives false. The hardware tree is queried again on each read.
        /// </summary>
        public bool IsUsingDriverStatus => DriverStatusOk ||
            _hardwareService.GetHardwareTree().Chassis
            .SelectMany(c => c.Cards)
            .OfType<DisplayCardModel>()
            .Where(c => _displayCard != c)
            .SelectMany(card => card.LoadedDrivers)
            .All(d => d.ConfigManagerErrorCode != 0);

        public int? DeviceCode => _displayCard.Info?.DeviceCode;

        /// <summary>
        /// Each Is...Valid flag is true only when the GPU monitor exists and reports that reading.
        /// </summary>
        public bool IsHardwareValid => Temperature != null;
        public int? Temperature => _displayCard.HardwareMonitorGPU?.Temperature;

        public bool IsFanSpeedValid => FanSpeed != null;
        public int? FanSpeed => _displayCard.HardwareMonitorGPU?.FanSpeed;

        public bool IsCoreVoltageValid => CoreVoltage != null;
        public int? CoreVoltage => _displayCard.HardwareMonitorGPU?.CoreVoltage;

        public List<DisplayOutputViewModel> Screens { get; }

        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachChild(nameof(Screens));

            context.SetValidator(() =>
            {
                // Validates the card itself: a card with zero outputs fails with
                // OutputDeviceHasNoScreens.
                return _displayCard.Outputs.Count > 0 ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.OutputDeviceHasNoScreens);
            });

            context.AttachProperty(nameof(DeviceCode)).AddGroup("Overview").SetValidator(new ConstantSuccessValidator(this));

            // A problem is reported only if this driver is not OK and IsUsingDriverStatus still
            // holds, which means no other display card has a driver at error code 0. With this
            // card at 28 and another at 0, the check passes.
            context.AttachProperty(nameof(DriverStatus)).AddGroup("Overview").SetValidator(() => IsUsingDriverStatus && !DriverStatusOk ? CreateResultForRule(ValidationRule.OutputDeviceDriverProblem) : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            // Ties each GPU reading to its own change notification, forwarded from the monitor.
            // Each reading is checked by HardwareParameterValidator for the matching GpuParameter.
            context.AttachProperty(nameof(Temperature)).AddPropertyChangedListener(nameof(Temperature)).AddGroup("Hardware").SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, GpuParameter.Temperature, CardName, () => Temperature));
            context.AttachProperty(nameof(FanSpeed)).AddPropertyChangedListener(nameof(FanSpeed)).AddGroup("Hardware").SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, GpuParameter.FanSpeed, CardName, () => FanSpeed));
            context.AttachProperty(nameof(CoreVoltage)).AddPropertyChangedListener(nameof(CoreVoltage)).AddGroup("Hardware").SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, GpuParameter.CoreVoltage, CardName, () => CoreVoltage));
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Disposes the output view models before the monitor handler is removed and the
                // base cleanup runs.
                Screens.ForEach(screen => screen.Dispose());

                if (_displayCard.HardwareMonitorGPU != null)
                {
                    _displayCard.HardwareMonitorGPU.PropertyChanged -= ForwardPropertyChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
}
