/*
 * Models a slot card that links to another chassis and is named after that chassis's index.
 */
using Nordevia.DiagSuite.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class LinkCardModel : CardModel
    {
        public LinkCardModel(ISystemService systemService, ChassisModel parent, int slot, List<PCIDeviceModel> devices, ChassisModel linkedChassis)
            : base(systemService, parent, slot, devices)
        {
            LinkedChassis = linkedChassis;
        }

        /// <summary>
        /// A linked chassis with Index 2 gives "Link To Chassis 2", and LinkedChassis must be
        /// non-null.
        /// </summary>
        public override string CardName => $"Link To Chassis {LinkedChassis.Index}";

        [DataMember]
        public ChassisModel LinkedChassis { get; set; }
    }
}
