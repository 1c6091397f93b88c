using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Nordevia.PCIConfig.DeviceDatabase
{
    /// <summary>
    /// The names the bus scan gives vendor and device ids, read from XML of the form
    /// &lt;VendorConfiguration&gt;&lt;Vendor Id="DADA" Name="..."&gt;&lt;Device Id="0100" Name="..." /&gt;&lt;/Vendor&gt;&lt;/VendorConfiguration&gt;,
    /// with ids in plain hex. An id that is not listed is named by its four hex digits.
    /// </summary>
    public class VendorConfiguration
    {
        public VendorConfiguration()
        {
            Vendors = new List<Vendor>();
        }

        [XmlElement("Vendor")]
        public List<Vendor> Vendors { get; set; }

        public String GetVendorName(UInt32 vendorId)
        {
            return Vendors.FirstOrDefault(vendor => vendor.Id == vendorId)?.Name ?? vendorId.ToString("X4");
        }

        public String GetDeviceName(UInt32 vendorId, UInt32 deviceId)
        {
            Vendor owner = Vendors.FirstOrDefault(vendor => vendor.Id == vendorId);
            return owner?.Devices.FirstOrDefault(device => device.Id == deviceId)?.Name ?? deviceId.ToString("X4");
        }
    }

    public class Vendor
    {
        public Vendor()
        {
            Devices = new List<Device>();
        }

        /// <summary>
        /// A malformed hex id fails while the file is read, so the inspector falls back to an
        /// empty database.
        /// </summary>
        [XmlAttribute("Id")]
        public String IdString
        {
            get { return Id.ToString("X4"); }
            set { Id = UInt32.Parse(value, NumberStyles.HexNumber); }
        }

        [XmlIgnore]
        public UInt32 Id { get; set; }

        [XmlAttribute("Name")]
        public String Name { get; set; }

        [XmlElement("Device")]
        public List<Device> Devices { get; set; }
    }

    public class Device
    {
        [XmlAttribute("Id")]
        public String IdString
        {
            get { return Id.ToString("X4"); }
            set { Id = UInt32.Parse(value, NumberStyles.HexNumber); }
        }

        [XmlIgnore]
        public UInt32 Id { get; set; }

        [XmlAttribute("Name")]
        public String Name { get; set; }
    }
}
