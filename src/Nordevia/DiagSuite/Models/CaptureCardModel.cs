/*
 * Models a capture card in a chassis slot. The constructor asks the hardware service for capture
 * information on the card's devices and pairs each result with its RGB input proxy. It copies
 * identity fields from the first result's watermark and gets a hardware monitor handle for the
 * card's PCI locations. CaptureInputModel holds one such pairing of capture info and input proxy.
 */
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;
using SDK.HWMonitorEasy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class CaptureCardModel : CardModel
    {
        public CaptureCardModel(IHardwareService hardwareService, ISystemService systemService, ChassisModel parent, int slot, List<PCIDeviceModel> devices, CaptureCardInformationModel info)
            : base(systemService, parent, slot, devices)
        {
            Info = info;

            List<CaptureCardInfo> capCardInfos = hardwareService.GetCaptureCardInfoForDevices(devices);
            // One input model is made per returned info, in the service's order, and the RGB proxy
            // is looked up by that info's Index.
            Inputs = capCardInfos.Select(capCardInfo => new CaptureInputModel(capCardInfo, hardwareService.GetRgbCaptureForInput(capCardInfo.Index))).ToList();

            // Only the first info's watermark is used, and when no infos are returned all five
            // fields below stay null.
            var watermark = capCardInfos.FirstOrDefault()?.Watermark;
            Serial = watermark?.Serial;
            HardwareVHDL = watermark?.HardwareVHDL;
            SoftwareVHDL = watermark?.SoftwareVHDL;
            JumperLink = watermark?.JumperLink;
            FirmwareState = watermark?.FirmwareState;

            // Each location carries bus and device with function null, and every device must have
            // an Entry because it is read without a check.
            HardwareMonitorVision = hardwareService.GetHardwareMonitorVision(devices.Select(device =>
                new HardwareMonitorPCILocation(device.Entry.Bus, device.Entry.Device, null)).ToList());
        }

        public override string CardName => Info?.Name ?? "Capture Device";

        [DataMember]
        public CaptureCardInformationModel Info { get; private set; }

        [DataMember]
        public List<CaptureInputModel> Inputs { get; private set; }

        [DataMember]
        public ProxyHardwareMonitorVision HardwareMonitorVision { get; private set; }

        /// <summary>
        /// This value, Firmware and DriverVersion come from the first input and are null when the
        /// card has no inputs.
        /// </summary>
        public ulong? DeviceIdentifier => Inputs.FirstOrDefault()?.CaptureInfo.Identifier;

        [DataMember]
        public string Serial { get; private set; }

        [DataMember]
        public VHDLVersion HardwareVHDL { get; private set; }

        [DataMember]
        public VHDLVersion SoftwareVHDL { get; private set; }

        [DataMember]
        public int? JumperLink { get; private set; }

        [DataMember]
        public FirmwareState? FirmwareState { get; private set; }

        public uint? Firmware => Inputs.FirstOrDefault()?.CaptureInfo.Firmware;

        public Version DriverVersion => Inputs.FirstOrDefault()?.CaptureInfo.DriverVersion;

        /// <summary>
        /// Unlike CardName, this reads Info without a null check, so Info must be set.
        /// </summary>
        public int DeviceCode => Info.DeviceCode;
    }


    [Serializable]
    [DataContract]
    public class CaptureInputModel
    {
        public CaptureInputModel(CaptureCardInfo capCardInfo, ProxyRgbInput input)
        {
            Input = input;
            CaptureInfo = capCardInfo;
        }

        [DataMember]
        public ProxyRgbInput Input { get; set; }

        [DataMember]
        public CaptureCardInfo CaptureInfo { get; set; }
    }
}
