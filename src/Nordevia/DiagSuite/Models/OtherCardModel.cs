/*
 * Generic card that has only the base slot, device and driver data and the fixed name "Unknown
 * Device".
 */
using Nordevia.DiagSuite.Services.Interfaces;
using System;
using System.Collections.Generic;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    public class OtherCardModel : CardModel
    {
        public OtherCardModel(ISystemService systemService, ChassisModel parent, int slot, List<PCIDeviceModel> devices)
            : base(systemService, parent, slot, devices)
        {
        }

        public override string CardName => "Unknown Device";
    }
}
