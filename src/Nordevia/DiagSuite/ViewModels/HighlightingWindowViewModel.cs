/*
 * Holds the card name, chassis index and slot index shown by the highlighting window; all are set
 * once in the constructor and are read-only afterwards.
 */
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.ViewModels
{
    public class HighlightingWindowViewModel : BaseViewModel
    {
        public HighlightingWindowViewModel(string cardName, int chassisIdx, int slotIdx)
        {

            CardName = cardName;
            ChassisIndex = chassisIdx;
            SlotIndex = slotIdx;
        }

        public string CardName { get; }
        public int ChassisIndex { get; }
        public int SlotIndex { get; }
    }
}
