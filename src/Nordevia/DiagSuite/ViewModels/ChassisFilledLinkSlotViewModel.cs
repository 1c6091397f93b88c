/*
 * Presents a link card in a chassis slot. It resolves the chassis view model the card connects to
 * from the full list of chassis.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.ViewModels
{
    public class ChassisFilledLinkSlotViewModel : ChassisFilledSlotViewModel, INavigatableViewModel
    {
        protected readonly LinkCardModel _linkCard;
        public ChassisFilledLinkSlotViewModel(List<ChassisViewModel> allChassis, int chassisIdx, int slotIdx, ChassisViewModel chassis, LinkCardModel linkCard) : base(chassisIdx, slotIdx, chassis, linkCard)
        {
            _linkCard = linkCard;
            // Matches by chassis index. List.Find leaves LinkedChassis null when no entry in
            // allChassis has that index, so allChassis must already hold the linked chassis.
            LinkedChassis = allChassis.Find(otherChassis => otherChassis.ChassisIndex == linkCard.LinkedChassis.Index);
        }
        public INavigatableViewModel Parent => Chassis;
        public string NavigationName => $"{CardName} (Chassis {ChassisIndex}, Slot {SlotIndex})";

        public override bool IsKnownCard => true;
        public override string CardName => _linkCard.CardName;

        public ChassisViewModel LinkedChassis { get; }
    }
}
