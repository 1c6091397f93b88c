/*
 * XML-serializable record of a known display card. It holds a name, a hex device code, and its
 * device and connector lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    public class DisplayCardInformationModel
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("DeviceCode")]
        public string DeviceCodeString { get; set; }

        [XmlIgnore]
        public int DeviceCode
        {
            get
            {
                return int.Parse(DeviceCodeString, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                DeviceCodeString = value.ToString("X");
            }
        }
        
        /// <summary>
        /// The constructor does not create these lists, so they stay null when the XML has no
        /// Device or Connector children.
        /// </summary>
        [XmlElement("Device")]
        public List<DeviceInformationModel> Devices { get; set; }

        [XmlElement("Connector")]
        public List<CardConnectorInformationModel> Connectors { get; set; }
    }
}
