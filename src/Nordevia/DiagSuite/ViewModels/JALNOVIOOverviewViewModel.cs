using System.Collections.Generic;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Top-level navigation page listing the filled JALNOVIO slots; Parent is null because nothing sits
    /// above it.
    /// </summary>
    public class JALNOVIOOverviewViewModel : ValidatableViewModel, INavigatableViewModel
    {
        public JALNOVIOOverviewViewModel(List<ChassisFilledJALNOVIOSlotViewModel> cards)
        {
            Cards = cards;
        }

        public INavigatableViewModel Parent => null;

        public string NavigationName => $"{Strings.JALNOVIOHeading} Overview";

        public List<ChassisFilledJALNOVIOSlotViewModel> Cards { get; }

        public override void CreateValidationContext(ValidationContext context)
        {
            // Validation of the page comes only from the cards attached as a child.
            context.AttachChild(nameof(Cards));
        }
    }
}
