/*
 * Exposes the host machine's board readings, a system-controller temperature and eleven voltages,
 * plus one view model per processor, and checks them against expected ranges. All readings come
 * live from the first chassis's hardware monitor, so every value is null and its Is...Valid flag
 * false when no chassis or monitor exists. The monitor's change notifications are forwarded
 * through this view model, and CreateValidationContext registers each reading with a listener
 * keyed to its own property name. Dispose disposes the processor view models it created and
 * detaches from the monitor.
 */
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    public class OverviewHostViewModel : ValidatableViewModel, INavigatableViewModel
    {
        private readonly ProxyHardwareMonitorChassis _hostChassis;
        /// <summary>
        /// Zero when there is no chassis; the validators receive it as is.
        /// </summary>
        private readonly int _hostChassisSlotCount;
        private readonly IHardwareService _hardwareService;
        private readonly IHardwareInformationService _hardwareInformationService;

        /// <summary>
        /// The host board sits in the first chassis: that chassis's monitor reads the board's
        /// temperature and voltages, and its slot count picks their expected ranges.
        /// </summary>
        public OverviewHostViewModel(IHardwareService hardwareService, IHardwareInformationService hardwareInformationService)
        {
            _hardwareService = hardwareService;
            _hardwareInformationService = hardwareInformationService;

            // FirstOrDefault gives null on an empty chassis list, and the null-conditional reads
            // below then leave the monitor null and the slot count at zero.
            var hostChassis = hardwareService.GetHardwareTree().Chassis.FirstOrDefault();
            _hostChassis = hostChassis?.HardwareMonitorChassis;
            _hostChassisSlotCount = hostChassis?.Info.SlotCount ?? 0;

            // The monitor gives no processor limit of its own, so the ranges file's maximum applies.
            ProcessorMonitors = hardwareService.GetHardwareMonitorCPUs()
                .Select((cpu, idx) => new ProcessorViewModel(hardwareInformationService, cpu, idx, null)).ToList();

            // Without a monitor nothing is subscribed, and Dispose skips the unsubscribe the same
            // way.
            if (_hostChassis != null)
            {
                _hostChassis.PropertyChanged += ForwardPropertyChanged;
            }
        }

        #region INavigable Items

        public INavigatableViewModel Parent => null;

        public string NavigationName => "Host Machine";

        #endregion
        
        public List<ProcessorViewModel> ProcessorMonitors { get; }

        /// <summary>
        /// True once any voltage or the processor temperature test passes; false only when the host
        /// reports none of them.
        /// </summary>
        public bool HasValidInformation => IsVoltagesValid || IsProcessorTemperaturesValid;

        /// <summary>
        /// False when the first chassis is missing or has no hardware monitor.
        /// </summary>
        public bool IsHostValid => _hostChassis != null;

        #region CPU Temperature

        public bool IsProcessorTemperaturesValid
        {
            get
            {
                // A system-controller temperature is enough by itself. Without it, there must be
                // at least one processor and every processor must report a temperature: three
                // processors with one missing give false, and an empty list gives false.
                if (!SBCTemperature.HasValue)
                {
                    return ProcessorMonitors.Any() && ProcessorMonitors.All(proc => proc.Temperature.HasValue);
                }

                return true;
            }
        }

        #endregion

        #region System Controller Temperature

        /// <summary>
        /// Each value and flag below reads the monitor on every get rather than a stored copy, so a
        /// flag is true exactly when its value is non-null.
        /// </summary>
        public bool IsSBCTemperatureValid => _hostChassis?.SBCTemperature != null;
        public int? SBCTemperature => _hostChassis?.SBCTemperature;

        #endregion

        #region Voltages

        /// <summary>
        /// True if at least one of the eleven readings has a value; a host with only a battery
        /// reading counts as having valid voltages.
        /// </summary>
        public bool IsVoltagesValid =>
            IsVoltage3VSBValid ||
            IsVoltageAVCCValid ||
            IsVoltageBatteryValid ||
            IsVoltageCore1Valid ||
            IsVoltageCore2Valid ||
            IsVoltageMinus12Valid ||
            IsVoltageMinus5Valid ||
            IsVoltagePlus12Valid ||
            IsVoltagePlus5Valid ||
            IsVoltagePlus3_3Valid ||
            IsVoltageVTTValid;

        public bool IsVoltage3VSBValid => _hostChassis?.Voltage3VSB != null;
        public int? Voltage3VSB => _hostChassis?.Voltage3VSB;

        public bool IsVoltageAVCCValid => _hostChassis?.VoltageAVCC != null;
        public int? VoltageAVCC => _hostChassis?.VoltageAVCC;

        public bool IsVoltageBatteryValid => _hostChassis?.VoltageBattery != null;
        public int? VoltageBattery => _hostChassis?.VoltageBattery;

        public bool IsVoltageCore1Valid => _hostChassis?.VoltageCore1 != null;
        public int? VoltageCore1 => _hostChassis?.VoltageCore1;

        public bool IsVoltageCore2Valid => _hostChassis?.VoltageCore2 != null;
        public int? VoltageCore2 => _hostChassis?.VoltageCore2;

        public bool IsVoltageMinus12Valid => _hostChassis?.VoltageMinus12 != null;
        public int? VoltageMinus12 => _hostChassis?.VoltageMinus12;

        public bool IsVoltageMinus5Valid => _hostChassis?.VoltageMinus5 != null;
        public int? VoltageMinus5 => _hostChassis?.VoltageMinus5;

        public bool IsVoltagePlus12Valid => _hostChassis?.VoltagePlus12 != null;
        public int? VoltagePlus12 => _hostChassis?.VoltagePlus12;

        public bool IsVoltagePlus3_3Valid => _hostChassis?.VoltagePlus3_3 != null;
        public int? VoltagePlus3_3 => _hostChassis?.VoltagePlus3_3;

        public bool IsVoltagePlus5Valid => _hostChassis?.VoltagePlus5 != null;
        public int? VoltagePlus5 => _hostChassis?.VoltagePlus5;

        public bool IsVoltageVTTValid => _hostChassis?.VoltageVTT != null;
        public int? VoltageVTT => _hostChassis?.VoltageVTT;

        #endregion

        public override void CreateValidationContext(ValidationContext context)
        {
            // Processor temperatures are validated as children in the Temperatures group, next to
            // the system-controller entry.
            context.AttachChild(nameof(ProcessorMonitors), "Temperatures");

            #region SBCTemperature

            // Each entry pairs a property name with a listener on that same name, a group, and a
            // validator built from the matching chassis parameter, the platform and the host slot
            // count. The last argument is a lambda, so the validator reads the current value at
            // check time rather than the value at registration; that value is null when no chassis
            // exists.
            context.AttachProperty(nameof(SBCTemperature))
                .AddPropertyChangedListener(nameof(SBCTemperature))
                .AddGroups("Temperatures")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.TemperatureSBC, _hardwareService.GetPlatform(), _hostChassisSlotCount, () => 
                        SBCTemperature));

            #endregion

            #region 3V SB Voltage

            // From here on every entry goes into the Voltages group and follows the same pattern
            // with its own parameter and property.
            context.AttachProperty(nameof(Voltage3VSB))
                .AddPropertyChangedListener(nameof(Voltage3VSB))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, 
                    SDK.HWMonitorManaged.ChassisParameter.Voltage3VSB, _hardwareService.GetPlatform(), _hostChassisSlotCount, () => 
                        Voltage3VSB));

            #endregion

            #region VOLTAGE_AVCC

            context.AttachProperty(nameof(VoltageAVCC))
                .AddPropertyChangedListener(nameof(VoltageAVCC))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageAVCC, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageAVCC));

            #endregion

            #region VOLTAGE_BATTERY

            // The battery reading is validated like the supply readings, in the Voltages group,
            // against the VoltageBattery parameter.
            context.AttachProperty(nameof(VoltageBattery))
                .AddPropertyChangedListener(nameof(VoltageBattery))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageBattery, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageBattery));
            #endregion

            #region VOLTAGE_CORE1

            // The two core readings are registered separately, so each gets its own validator and
            // its own listener.
            context.AttachProperty(nameof(VoltageCore1))
                .AddPropertyChangedListener(nameof(VoltageCore1))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageCore1, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageCore1));
            #endregion

            #region VOLTAGE_CORE2

            context.AttachProperty(nameof(VoltageCore2))
                .AddPropertyChangedListener(nameof(VoltageCore2))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageCore2, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageCore2));
            #endregion

            #region VOLTAGE_MINUS_12

            // The negative readings use their own chassis parameters; whether a value lies in
            // range is left to HardwareParameterValidator, which receives the signed reading
            // unchanged.
            context.AttachProperty(nameof(VoltageMinus12))
                .AddPropertyChangedListener(nameof(VoltageMinus12))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageMinus12, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageMinus12));
            #endregion

            #region VOLTAGE_MINUS_5

            context.AttachProperty(nameof(VoltageMinus5))
                .AddPropertyChangedListener(nameof(VoltageMinus5))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageMinus5, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageMinus5));
            #endregion

            #region VOLTAGE_PLUS_12

            // The positive readings follow, each mapped one to one onto the chassis parameter of
            // the same name.
            context.AttachProperty(nameof(VoltagePlus12))
                .AddPropertyChangedListener(nameof(VoltagePlus12))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltagePlus12, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltagePlus12));
            #endregion

            #region VOLTAGE_PLUS_3_3

            context.AttachProperty(nameof(VoltagePlus3_3))
                .AddPropertyChangedListener(nameof(VoltagePlus3_3))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltagePlus3_3, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltagePlus3_3));
            #endregion

            #region VOLTAGE_PLUS_5

            context.AttachProperty(nameof(VoltagePlus5))
                .AddPropertyChangedListener(nameof(VoltagePlus5))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltagePlus5, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltagePlus5));
            #endregion

            #region VOLTAGE_VTT

            // VTT is the last of the eleven voltages that make up IsVoltagesValid; each of them
            // has an entry here.
            context.AttachProperty(nameof(VoltageVTT))
                .AddPropertyChangedListener(nameof(VoltageVTT))
                .AddGroups("Voltages")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                    SDK.HWMonitorManaged.ChassisParameter.VoltageVTT, _hardwareService.GetPlatform(), _hostChassisSlotCount, () =>
                        VoltageVTT));
            #endregion
        }

        protected override void Dispose(bool disposing)
        {
            // A repeated Dispose returns at once.
            if (_isDisposed)
                return;

            if (disposing)
            {
                // The processor view models were created in the constructor, so they are disposed
                // here; the chassis monitor is only unsubscribed, not disposed.
                ProcessorMonitors.ForEach(processor => processor.Dispose());

                if (_hostChassis != null)
                {
                    _hostChassis.PropertyChanged -= ForwardPropertyChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
}
