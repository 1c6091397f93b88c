/*
 * XML-serializable record of a known capture card. It holds a name, a hex device code, the
 * expected input count, and lists of devices, inputs and connectors.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    public class CaptureCardInformationModel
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
                // Hex parse of the stored text, so "1F" gives 31.
                return int.Parse(DeviceCodeString, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                DeviceCodeString = value.ToString("X");
            }
        }

        [XmlAttribute("ExpectedInputs")]
        public int ExpectedInputs { get; set; }

        /// <summary>
        /// With no wrapper element, each repeated Device child of the card element adds one entry
        /// to this list, and the same holds for Input and Connector.
        /// </summary>
        [XmlElement("Device")]
        public List<DeviceInformationModel> Devices { get; set; }

        [XmlElement("Input")]
        public List<CaptureInputInformationModel> Inputs { get; set; }

        [XmlElement("Connector")]
        public List<CardConnectorInformationModel> Connectors { get; set; }
    }
}
