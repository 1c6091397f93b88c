/*
 * Builds the view model for one chassis slot from the runtime type of the card in it, handing each
 * kind of slot only the services and context it takes. A null card yields an empty slot view
 * model, and a card whose type matches none of the tests yields null, so callers must handle a
 * null result.
 */
using System.Collections.Generic;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Models;

namespace Nordevia.DiagSuite.ViewModels.Factories
{
    public static class ChassisSlotViewModelFactory
    {
        public static ChassisSlotViewModel CreateView(List<ChassisViewModel> allChassis,
                ISettingsService settingsService, ISystemService systemService, IHardwareService hardwareService,
                IHardwareInformationService hardwareInformationService, IVideoWallService videoWallService, int chassisIdx,
                int slotIdx, ChassisViewModel chassis, CardModel card)
        {
            if (card == null)
            {
                return new ChassisEmptySlotViewModel(chassisIdx, slotIdx, chassis);
            }

            // Type tests run in this order and the first match wins, so a card type deriving from
            // a model tested earlier takes that earlier branch.
            if (card is DisplayCardModel displayCard)
            {
                return new ChassisFilledDisplaySlotViewModel(hardwareService, hardwareInformationService, videoWallService, chassisIdx,
                        slotIdx, chassis, displayCard);
            }

            if (card is CaptureCardModel capCard)
            {
                return new ChassisFilledCaptureSlotViewModel(settingsService, hardwareService,
                        hardwareInformationService, chassisIdx, slotIdx, chassis, capCard);
            }

            if (card is OtherCardModel otherCard)
            {
                return new ChassisFilledOtherSlotViewModel(chassisIdx, slotIdx, chassis, otherCard);
            }

            if (card is JALNOVIOCardModel jalnovioCard)
            {
                return new ChassisFilledJALNOVIOSlotViewModel(hardwareInformationService, chassisIdx,
                        slotIdx, chassis, jalnovioCard);
            }

            if (card is LinkCardModel linkCard)
            {
                // Link slots are the only ones given the list of all chassis.
                return new ChassisFilledLinkSlotViewModel(allChassis, chassisIdx, slotIdx, chassis,
                        linkCard);
            }

            return null;
        }
    }
}
