/*
 * Wraps one monitored CPU, exposing its temperature and validating it against a hardware parameter
 * limit whenever the temperature changes. Property changes from the CPU proxy are passed to
 * ForwardPropertyChanged from construction until Dispose removes the handler.
 */
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using SDK.HWMonitorManaged;
using System;
using Nordevia.DiagSuite.Services;

namespace Nordevia.DiagSuite.ViewModels
{
    public class ProcessorViewModel : ValidatableViewModel
    {
        private readonly int? _maxTemp;
        private readonly IHardwareInformationService _hardwareInformationService;
        private readonly ProxyHardwareMonitorCPU _cpu;

        /// <summary>
        /// A null maximum leaves the fixed maximum of the parameter ranges file in force.
        /// </summary>
        public ProcessorViewModel(IHardwareInformationService hardwareInformationService, ProxyHardwareMonitorCPU cpu, int index, int? maxTemp)
        {
            _hardwareInformationService = hardwareInformationService;
            _cpu = cpu;
            _maxTemp = maxTemp;
            Index = index;

            _cpu.PropertyChanged += ForwardPropertyChanged;
        }

        public int Index { get; }

        public int? Temperature => _cpu.Temperature;

        public override void CreateValidationContext(ValidationContext context)
        {
            // The validator reads Temperature through a lambda at each validation, so it sees the
            // current value rather than one captured here, and receives _maxTemp, which may be
            // null.
            context.AttachProperty(nameof(Temperature))
                    .AddPropertyChangedListener(nameof(Temperature))
                    .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                            _maxTemp, CpuParameter.Temperature, () => Temperature));
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Detaching here stops the CPU proxy from keeping this view model reachable
                // through its event after disposal.
                _cpu.PropertyChanged -= ForwardPropertyChanged;
            }

            base.Dispose(disposing);
        }
    }
}
