using System.Collections.Generic;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Top-level navigation page listing every chassis; Parent is null because nothing sits above it.
    /// </summary>
    public class ChassisOverviewViewModel : ValidatableViewModel, INavigatableViewModel
    {
        public ChassisOverviewViewModel(List<ChassisViewModel> chassis)
        {
            Chassis = chassis;
        }

        public INavigatableViewModel Parent => null;

        public string NavigationName => "Chassis Overview";

        public List<ChassisViewModel> Chassis { get; }

        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachChild(nameof(Chassis));
        }
    }
}
