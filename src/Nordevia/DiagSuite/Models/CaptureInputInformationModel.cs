/*
 * One input of a capture card, with its number and whether it supports HDCP.
 */
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    public class CaptureInputInformationModel
    {
        [XmlAttribute("InputNumber")]
        public int InputNumber { get; set; }

        [XmlAttribute("IsHDCPSupported")]
        public bool IsHDCPSupported { get; set; }
    }
}
