/*
 * Base for every chassis slot viewmodel: holds the owning chassis and the chassis and slot
 * indices, and leaves fill state, card recognition and card name to each subclass.
 */
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Holder for slot viewmodels that are valid
    /// </summary>
    public abstract class ChassisSlotViewModel : ValidatableViewModel
    {
        /// <summary>
        /// Set once in the constructor; subclasses use it as their navigation parent.
        /// </summary>
        public ChassisViewModel Chassis { get; }
        
        public int ChassisIndex { get; }
        public int SlotIndex { get; }

        public abstract bool IsFilledSlot { get; }
        public abstract bool IsKnownCard { get; }
        public abstract string CardName { get; }

        protected ChassisSlotViewModel(int chassisIdx, int slotIdx, ChassisViewModel chassis)
        {
            ChassisIndex = chassisIdx;
            SlotIndex = slotIdx;
            Chassis = chassis;
        }
        
    }
}
