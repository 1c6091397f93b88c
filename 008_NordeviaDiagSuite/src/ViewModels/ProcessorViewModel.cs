using Nordevia.DiagSuite.Resources.Properties;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using SDK.HWMonitorManaged;
using System;
using Nordevia.DiagSuite.Services;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Exposes one processor's temperature and validates it against an optional maximum.
    /// </summary>
    public class ProcessorViewModel : ValidatableViewModel
    {
        private readonly int? _maxTemp;
        private readonly IHardwareInformationService _hardwareInformationService;
        private readonly ProxyHardwareMonitorCPU _cpu;

        public int Index { get; }

        public int? Temperature => _cpu.Temperature;

        public override void CreateValidationContext(ValidationContext context)
        {
            // Validation reruns whenever Temperature raises a change. The lambda reads the live
            // value at validation time rather than a snapshot.
            context.AttatchProperty(nameof(Temperature))
                    .AddPropertyChangedListener(nameof(Temperature))
                    .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                            _maxTemp, CpuParameter.Temperature, () => Temperature));
        }
    }
}
