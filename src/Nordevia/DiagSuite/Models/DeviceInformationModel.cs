/*
 * A device code stored in XML as hex text, with an int view that is converted on each access.
 */
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    public class DeviceInformationModel
    {
        [XmlAttribute("DeviceCode")]
        public string DeviceCodeString { get; set; }

        [XmlIgnore]
        public int DeviceCode
        {
            get
            {
                // A null or non-hex string throws here, so "00A0" gives 160 but "0xA0" fails.
                return int.Parse(DeviceCodeString, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                DeviceCodeString = value.ToString("X");
            }
        }
    }
}
