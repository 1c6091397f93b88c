using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Turns a chassis's slots into back panel slots in reversed order, numbers connectors across
    /// the whole chassis, and pads the slots to 14 positions for the two known chassis sizes.
    /// </summary>
    public class BackpanelChassisViewModel : BaseViewModel
    {
        private readonly ChassisViewModel _chassis;

        public BackpanelChassisViewModel(ChassisViewModel chassis, ISystemService systemService)
        {
            _chassis = chassis;

            // Map all of the slots
            var inputBaseIndex = 0;
            var outputBaseIndex = 0;

            // The slot checks below are separate ifs, not else-ifs, so if a slot matched more than
            // one type, the last match would win. A slot that matches none, or a capture or JALNOVIO
            // slot with no device code, stays null in the list.
            Slots = chassis.Slots.Reverse().Select(slot =>
            {
                BackpanelSlotViewModel backpanelSlot = null;

                // Check for empty slot case
                if (slot is ChassisEmptySlotViewModel)
                {
                    backpanelSlot = BackpanelSlotViewModel.CreateEmptySlot(this);
                }

                // Check for unknown slot case
                if (slot is ChassisFilledOtherSlotViewModel)
                {
                    backpanelSlot = BackpanelSlotViewModel.CreateUnknownSlot(this);
                }

                // Check for capture card case
                if (slot is ChassisFilledCaptureSlotViewModel captureSlot)
                {
                    if (captureSlot.DeviceCode != null)
                    {
                        // Input and output connectors are numbered separately and keep counting
                        // across slots. Two four connector capture cards get 0 to 3 and then 4 to
                        // 7.
                        backpanelSlot = BackpanelSlotViewModel.CreateCaptureSlot(this, captureSlot.CardName, captureSlot.DeviceCode.Value, inputBaseIndex, inputBaseIndex + captureSlot.CaptureCard.Info.Connectors.Count - 1);
                        inputBaseIndex += captureSlot.CaptureCard.Info.Connectors.Count;
                    }
                }

                // Check for display card case
                var displaySlot = slot as ChassisFilledDisplaySlotViewModel;
                // A display card with no devices is left as null, and it does not move the output
                // numbering either.
                var firstDevice = displaySlot?.DisplayCard.Info.Devices.FirstOrDefault();

                if (firstDevice != null)
                {
                    backpanelSlot = BackpanelSlotViewModel.CreateDisplaySlot(this, displaySlot.CardName, firstDevice.DeviceCode, outputBaseIndex, outputBaseIndex + displaySlot.DisplayCard.Info.Connectors.Count - 1);
                    outputBaseIndex += displaySlot.DisplayCard.Info.Connectors.Count;
                }

                // Check for jalnovio card case
                if (slot is ChassisFilledJALNOVIOSlotViewModel jalnovioSlot)
                {
                    if (jalnovioSlot.DeviceCode != null)
                    {
                        backpanelSlot = BackpanelSlotViewModel.CreateJalnovioSlot(this, jalnovioSlot.CardName, jalnovioSlot.DeviceCode.Value);
                    }
                }

                // Check for link card case
                if (slot is ChassisFilledLinkSlotViewModel linkSlot)
                {
                    backpanelSlot = BackpanelSlotViewModel.CreateLinkSlot(this, linkSlot.CardName);
                }

                return backpanelSlot;
            }).ToList();

            // This name is also a key in the template selector's system table, so a missing
            // motherboard maps to that entry.
            var baseboardName = systemService.GetMotherboard()?.Product ?? "UnknownMotherboard";

            // Are we a main chassis
            if (Slots.Count == 11)
            {
                Slots.Add(BackpanelSlotViewModel.CreateEmptySlot(this));
                Slots.Add(BackpanelSlotViewModel.CreateSystemSlot(this, $"{baseboardName}_2"));
                Slots.Add(BackpanelSlotViewModel.CreateSystemSlot(this, $"{baseboardName}_3"));
            }

            // Are we a growth chassis
            if (Slots.Count == 9)
            {
                Slots.Insert(0, BackpanelSlotViewModel.CreateEmptySlot(this));
                Slots.Add(BackpanelSlotViewModel.CreateSystemSlot(this, $"{baseboardName}_1"));
                Slots.Add(BackpanelSlotViewModel.CreateSystemSlot(this, $"{baseboardName}_2"));
                Slots.Add(BackpanelSlotViewModel.CreateSystemSlot(this, $"{baseboardName}_3"));
                Slots.Add(BackpanelSlotViewModel.CreateEmptySlot(this));
            }
        }

        /// <summary>
        /// Gets the chassis index
        /// </summary>
        public int ChassisIndex => _chassis.ChassisIndex;

        /// <summary>
        /// The UI slots in the chassis
        /// </summary>
        public List<BackpanelSlotViewModel> Slots { get; }
    }
}
