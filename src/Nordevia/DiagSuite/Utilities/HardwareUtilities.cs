/*
 * Classifies PCI devices as chassis backplanes or as vendor cards, and works out which slot a
 * device sits in. IsChassis asks the hardware information service for a backplane matching the
 * device id and child count. GetDeviceSlotNumber reads one word of the device-specific data and
 * decodes a slot from it. The card checks test only header type, class info and a vendor id
 * against NORDEVIA_VENDOR_ID.
 */
namespace Nordevia.DiagSuite.Utilities {
    using System.Collections.Generic;
    using System.Linq;
    using Nordevia.DiagSuite.Models;
    using Nordevia.DiagSuite.Services.Interfaces;
    using Nordevia.PCIConfig;

    public static class HardwareUtilities {
        public const uint NORDEVIA_VENDOR_ID = 0xDADA;
        public const uint VSN188_IDENTIFIER = 0x0188DADA;

        private const int CHASSIS_DATA_OFFSET = 26;

        /// <summary>
        /// Maps a VSN188 entry's Device value to its slot number; devices missing from the table
        /// get no slot.
        /// </summary>
        private static readonly Dictionary<int, int> VSN188_SLOT_LOOKUP = new Dictionary<int, int>() {
            { 0x00, 0x0002 },
            { 0x04, 0x0003 },
            { 0x05, 0x0004 },
            { 0x08, 0x0006 },
            { 0x09, 0x0005 }
        };

        public static bool IsChassis(IHardwareInformationService hardwareInfo, PCIDeviceModel device, out BackplaneInformationModel backplaneInfo) {
            // The service's answer is the only test, so a null backplane means the device is not a
            // chassis.
            backplaneInfo = hardwareInfo.GetBackplaneByDeviceId((int)device.Entry.DeviceId, device.Children.Count());
            return (backplaneInfo != null);
        }

        public static int? GetDeviceSlotNumber(ChassisModel chassis, PCIDeviceModel device) {
            var backplaneInfo = chassis.Info;
            if (backplaneInfo != null) {
                var dataValue = device.Entry.DeviceSpecificData[CHASSIS_DATA_OFFSET];

                // This value is tested first, so a VSN188 word never reaches the high/low split
                // below and takes its slot from the table instead.
                if (dataValue == VSN188_IDENTIFIER) {
                    //VSN188
                    int slotNumber;
                    if (VSN188_SLOT_LOOKUP.TryGetValue((int)device.Entry.Device, out slotNumber)) {
                        return slotNumber;
                    }

                    return null;
                } else if ((dataValue >> 16) == backplaneInfo.SubdeviceIdentifier) {
                    var slotNumber = (int)(dataValue & 0xFFFF);
                    // A low half equal to NORDEVIA_VENDOR_ID means no slot is encoded, so null is
                    // returned.
                    if (slotNumber != NORDEVIA_VENDOR_ID) {
                        return slotNumber;
                    }

                    return null;
                }
            }

            // A chassis without backplane info, or a data word in neither form, yields null.
            return null;
        }

        public static bool IsCard(IHardwareInformationService hardwareInfo, PCIEntry device) {
            // The checks run in this order and stop at the first match.
            return IsCaptureCard(hardwareInfo, device) || IsDisplayCard(hardwareInfo, device) || IsJALNOVIOCard(hardwareInfo, device);
        }

        public static bool IsCaptureCard(IHardwareInformationService hardwareInfo, PCIEntry device) {
            // Capture cards match on the primary vendor id, while display and JALNOVIO cards match on
            // the subsystem vendor id.
            return (device.ClassInfo is PCIMultimediaClassInfo && device is PCINonBridgeEntry && device.VendorId == NORDEVIA_VENDOR_ID);
        }

        public static bool IsDisplayCard(IHardwareInformationService hardwareInfo, PCIEntry device) {
            return (device.ClassInfo is PCIDisplayClassInfo && device is PCINonBridgeEntry && ((PCINonBridgeEntry)device).SubsystemVendorId == NORDEVIA_VENDOR_ID);
        }

        public static bool IsJALNOVIOCard(IHardwareInformationService hardwareInfo, PCIEntry device) {
            // An JALNOVIO card has bridge class info but a non-bridge header.
            return (device.ClassInfo is PCIBridgeClassInfo && device is PCINonBridgeEntry && ((PCINonBridgeEntry)device).SubsystemVendorId == NORDEVIA_VENDOR_ID);
        }
    }
}
