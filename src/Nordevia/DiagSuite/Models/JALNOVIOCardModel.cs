/*
 * Models a JALNOVIO card in a chassis slot. Besides the base driver lookup, the constructor stores
 * the card's information model and gets a hardware monitor handle for its devices. It also fetches
 * card info for those devices from the hardware service.
 */
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using SDK.HWMonitorEasy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class JALNOVIOCardModel : CardModel
    {
        public JALNOVIOCardModel(IHardwareService hardwareService, ISystemService systemService, ChassisModel parent, int slot, List<PCIDeviceModel> devices, JALNOVIOCardInformationModel info)
            : base(systemService, parent, slot, devices)
        {
            Info = info;

            // Locations carry only the bus, with device and function null, and each device must
            // have an Entry.
            HardwareMonitorJALNOVIO = hardwareService.GetHardwareMonitorJALNOVIO(devices.Select(device =>
                new HardwareMonitorPCILocation(device.Entry.Bus, null, null)).ToList());

            CardInfo = hardwareService.GetJalnovioCardInfoForDevice(devices);
        }

        public override string CardName => Info?.Name ?? "JALNOVIO Device";

        [DataMember]
        public JALNOVIOCardInformationModel Info { get; private set; }

        [DataMember]
        public ProxyHardwareMonitorJALNOVIO HardwareMonitorJALNOVIO { get; private set; }

        /// <summary>
        /// Reads Info without a null check, so Info must be set here, while CardName falls back to
        /// a default name.
        /// </summary>
        public int DeviceCode => Info.DeviceCode;

        [DataMember]
        public JALNOVIOCardInfo CardInfo { get; private set; }
    }
}
