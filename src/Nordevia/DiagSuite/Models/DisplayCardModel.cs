/*
 * Builds the model of a display card from a slot's PCI devices. The constructor reads registry
 * data from the first device and requests a GPU monitor for every device's full PCI location. It
 * then builds one output per DisplayPort data entry, pairing each with the screen and twin status
 * at the same index. DisplayOutputModel only holds the values for one output.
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
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so an object referenced
    /// more than once is written once.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class DisplayCardModel : CardModel
    {
        public DisplayCardModel(IHardwareService hardwareService, ISystemService systemService, ChassisModel parent, int slot, List<PCIDeviceModel> devices, DisplayCardInformationModel info)
            : base(systemService, parent, slot, devices)
        {
            Info = info;

            // Registry data comes from the first device only, so the list must be non-empty.
            RegistryData = systemService.GetRegistryInformationForDevice(devices.First().Entry);

            // Bus, device and function are all passed, so each function of a device gets its own
            // monitor location.
            HardwareMonitorGPU = hardwareService.GetHardwareMonitorGPU(devices.Select(device =>
                new HardwareMonitorPCILocation(device.Entry.Bus, device.Entry.Device, device.Entry.Function)).ToList());

            var screens = hardwareService.GetScreensForDevices(devices);
            var dpData = hardwareService.GetDisplayPortDataForDevices(devices);
            // The number of outputs follows the DisplayPort data, not the screen list. Missing
            // screens for an index become null.
            var numOutputs = dpData.Count();
            Outputs = Enumerable.Range(0, numOutputs).Select((idx) =>
            {
                // Twin status is matched by output index.
                var twinStatus = RegistryData?.TwinStatus?.ElementAtOrDefault(idx);

                // A single registry twin status applies to every output, so outputs beyond index 0
                // still get it.
                if (twinStatus == null && RegistryData?.TwinStatus?.Count() == 1)
                {
                    // With two twin statuses and three outputs, the count is not 1, so output 2
                    // keeps null.
                    twinStatus = RegistryData.TwinStatus.FirstOrDefault();
                }

                // ElementAtOrDefault gives the default value past the end, so with three
                // DisplayPort entries and two screens, output 2 gets a default Screen.
                return new DisplayOutputModel(idx, twinStatus, screens.ElementAtOrDefault(idx), dpData.ElementAtOrDefault(idx));
            }).ToList();
        }

        public override string CardName => Info?.Name ?? "Display Device";

        [DataMember]
        public DisplayCardInformationModel Info { get; private set; }

        /// <summary>
        /// Throws when Info is null, while CardName falls back to a default name.
        /// </summary>
        public int DeviceCode => Info.DeviceCode;

        [DataMember]
        public RegistryVideoDeviceModel RegistryData { get; private set; }

        [DataMember]
        public ProxyHardwareMonitorGPU HardwareMonitorGPU { get; private set; }

        [DataMember]
        public List<DisplayOutputModel> Outputs { get; private set; }
    }

    [Serializable]
    [DataContract]
    public class DisplayOutputModel
    {
        public DisplayOutputModel(int index, TwinStatus twinStatus, VideoWallScreenModel screen, DisplayPortData dpData)
        {
            Index = index;
            TwinStatus = twinStatus;
            Screen = screen;
            DisplayPort = dpData;
        }

        [DataMember]
        public int Index { get; private set; }

        [DataMember]
        public TwinStatus TwinStatus { get; private set; }

        [DataMember]
        public VideoWallScreenModel Screen { get; private set; }

        [DataMember]
        public DisplayPortData DisplayPort { get; private set; }
    }
}
