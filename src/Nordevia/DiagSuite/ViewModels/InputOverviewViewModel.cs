using System.Collections.Generic;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Top-level navigation page listing every capture input; Parent is null because nothing sits
    /// above it.
    /// </summary>
    public class InputOverviewViewModel : ValidatableViewModel, INavigatableViewModel
    {
        public InputOverviewViewModel(List<CaptureInputViewModel> inputs)
        {
            Inputs = inputs;
        }

        public INavigatableViewModel Parent => null;

        public string NavigationName => "Input Overview";

        public List<CaptureInputViewModel> Inputs { get; }

        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachChild(nameof(Inputs));
        }
    }
}
