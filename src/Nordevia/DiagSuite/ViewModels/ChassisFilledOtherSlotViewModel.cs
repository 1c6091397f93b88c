/*
 * Wraps a card reported as unknown, showing only its name. This class adds no navigation or
 * validation members.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.ViewModels
{
    public class ChassisFilledOtherSlotViewModel : ChassisFilledSlotViewModel
    {
        private readonly OtherCardModel _otherCard;
        public ChassisFilledOtherSlotViewModel(int chassisIdx, int slotIdx, ChassisViewModel chassis, OtherCardModel card) : base(chassisIdx, slotIdx, chassis, card)
        {
            _otherCard = card;
        }
        public override bool IsKnownCard => false;
        public override string CardName => _otherCard.CardName;
    }
}
