/*
 * Abstract base for every card in a chassis slot. It records the owning chassis, the slot and the
 * PCI devices, and resolves the drivers loaded for those devices. The KnownType list lets data
 * contract serialization restore CardModel references as their concrete subclasses.
 */
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Models
{

    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(CaptureCardModel))]
    [KnownType(typeof(DisplayCardModel))]
    [KnownType(typeof(JALNOVIOCardModel))]
    [KnownType(typeof(LinkCardModel))]
    [KnownType(typeof(OtherCardModel))]
    public abstract class CardModel
    {
        public abstract string CardName { get; }

        protected CardModel(ISystemService systemService, ChassisModel parent, int slot, List<PCIDeviceModel> devices)
        {
            Chassis = parent;
            SlotIndex = slot;
            CardDevices = devices;

            // Each device tree is flattened, nodes without an Entry are dropped, and each
            // bus/device/function is formatted as a location string.
            var deviceLocations = devices.SelectMany(device => device.Flatten())
                .Where(device => device.Entry != null)
                .Select(device => PCILocationUtilities.CreateString(device.Entry.Bus, device.Entry.Device, device.Entry.Function));
            // Locations for which the service returns null are omitted, so the list can be shorter
            // than the devices or empty.
            LoadedDrivers = deviceLocations.Select(systemService.GetDriverForDeviceLocation).Where(driver => driver != null).ToList();
        }

        [DataMember]
        public ChassisModel Chassis { get; private set; }

        [DataMember]
        public int SlotIndex { get; private set; }

        /// <summary>
        /// Requires Chassis to be non-null.
        /// </summary>
        public int ChassisIndex => Chassis.Index;

        [DataMember]
        public List<PCIDeviceModel> CardDevices { get; private set; }

        [DataMember]
        public List<ManagementSignedDriverModel> LoadedDrivers { get; set; }
    }
}
