/*
 * Represents an empty chassis slot, which is never filled, never a known card, and has an empty
 * card name.
 */
using Nordevia.DiagSuite.Models;

namespace Nordevia.DiagSuite.ViewModels
{
	public class ChassisEmptySlotViewModel : ChassisSlotViewModel
	{
        public ChassisEmptySlotViewModel(int chassisIdx, int slotIdx, ChassisViewModel chassis) 
            : base(chassisIdx, slotIdx, chassis)
		{
		}

		public override bool IsFilledSlot => false;
		public override bool IsKnownCard => false;
		public override string CardName => string.Empty;
	}
}
