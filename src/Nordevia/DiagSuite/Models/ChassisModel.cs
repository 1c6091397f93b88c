/*
 * Describes one chassis through its PCI device, index, backplane information and hardware monitor
 * handle. Cards starts empty and is filled by whoever builds the tree.
 */
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [System.Serializable]
    [DataContract(IsReference = true)]
    public class ChassisModel
    {
        public ChassisModel(IHardwareService hardwareService, PCIDeviceModel device, int index, BackplaneInformationModel info)
        {
            Cards = new List<CardModel>();
            Device = device;
            Index = index;
            Info = info;
            // The monitor is requested at index - 1, so a chassis with Index 1 asks for monitor
            // chassis 0.
            HardwareMonitorChassis = hardwareService.GetHardwareMonitorChassis(index - 1);
        }

        [DataMember]
        public List<CardModel> Cards { get; private set; }

        [DataMember]
        public PCIDeviceModel Device { get; private set; }

        [DataMember]
        public int Index { get; private set; }

        [DataMember]
        public BackplaneInformationModel Info { get; private set; }

        [DataMember]
        public ProxyHardwareMonitorChassis HardwareMonitorChassis { get; private set; }
    }
}
