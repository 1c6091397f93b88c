/*
 * Wraps one Win32_PnPSignedDriver object from WMI. The constructor copies only DeviceID and
 * Location from it. ConfigManagerErrorCode is set separately by whoever builds the model, and
 * ConfigManagerErrorDescription turns that code into text through the static table, where the
 * array index is the code.
 */
using System;
using System.Management;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// A signed device driver as WMI lists it (Win32_PnPSignedDriver), with the device's
    /// configuration manager error code.
    /// </summary>
    [Serializable]
    public class ManagementSignedDriverModel
    {
        /// <summary>
        /// Device Manager's text for each configuration manager error code, by code.
        /// </summary>
        private static readonly string[] ErrorDescriptions =
        {
            "This device is working properly.",
            "This device is not configured correctly.",
            "Windows cannot load the driver for this device.",
            "The driver for this device might be corrupted, or the system may be low on memory or other resources.",
            "This device is not working properly. One of its drivers or the registry might be corrupted.",
            "The driver for this device needs a resource that Windows cannot manage.",
            "The boot configuration for this device conflicts with other devices.",
            "Cannot filter.",
            "The driver loader for the device is missing.",
            "The controlling firmware is reporting the resources for the device incorrectly.",
            "This device cannot start.",
            "This device failed.",
            "This device cannot find enough free resources that it can use.",
            "Windows cannot verify this device's resources.",
            "This device cannot work properly until the computer is restarted.",
            "This device is not working properly because there is probably a re-enumeration problem.",
            "Windows cannot identify all the resources this device uses.",
            "This device is asking for an unknown resource type.",
            "Reinstall the drivers for this device.",
            "Failure using the VxD loader.",
            "The registry might be corrupted.",
            "System failure: Windows is removing this device.",
            "This device is disabled.",
            "System failure: try changing the driver for this device.",
            "This device is not present, is not working properly, or does not have all its drivers installed.",
            "Windows is still setting up this device.",
            "Windows is still setting up this device.",
            "This device does not have a valid log configuration.",
            "The drivers for this device are not installed.",
            "This device is disabled because its firmware did not give it the required resources.",
            "This device is using an IRQ resource that another device is using.",
            "Windows cannot load the drivers required for this device."
        };

        /// <summary>
        /// Only the two string properties are read here; the error code does not come from this
        /// object.
        /// </summary>
        public ManagementSignedDriverModel(ManagementObject managementObject)
        {
            // The as-casts give null when WMI returns no value for the property.
            DeviceID = managementObject.GetPropertyValue("DeviceID") as string;
            Location = managementObject.GetPropertyValue("Location") as string;
        }

        public string DeviceID { get; private set; }

        /// <summary>
        /// In the form "PCI bus 1, device 0, function 0" (see PCILocationUtilities).
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// Until it is set, the code stays 0, so the description reads as a device working
        /// properly.
        /// </summary>
        public int ConfigManagerErrorCode { get; set; }

        /// <summary>
        /// Valid codes run from 0 to 31, the table's 32 entries. For example, code 22 gives "This
        /// device is disabled.", while -1 or 32 fall outside the range and give "Unknown error."
        /// Codes 25 and 26 share the same text.
        /// </summary>
        public string ConfigManagerErrorDescription =>
            ConfigManagerErrorCode >= 0 && ConfigManagerErrorCode < ErrorDescriptions.Length
                ? ErrorDescriptions[ConfigManagerErrorCode]
                : "Unknown error.";
    }
}
