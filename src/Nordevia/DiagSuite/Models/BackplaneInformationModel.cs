/*
 * XML-serializable record of a known backplane, with its name, chip and subdevice identifiers and
 * slot counts. The identifiers are stored as hex text attributes. The typed identifier properties
 * are marked XmlIgnore and parse or format that text on each access, so only the string forms
 * reach the XML.
 */
using System;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    public class BackplaneInformationModel
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("ChipIdentifier")]
        public string ChipIdentifierString { get; set; }

        [XmlIgnore]
        public int ChipIdentifier
        {
            get
            {
                // Parses the attribute as hex, so "1A" gives 26 and "FFFFFFFF" gives -1 as Int32;
                // a null string throws.
                return Int32.Parse(ChipIdentifierString, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                // Writes uppercase hex with no padding or prefix, so 26 becomes "1A".
                ChipIdentifierString = value.ToString("X");
            }
        }

        [XmlAttribute("SubdeviceIdentifier")]
        public string SubdeviceIdentifierString { get; set; }

        [XmlIgnore]
        public UInt32 SubdeviceIdentifier
        {
            get
            {
                // Unsigned parse, so "FFFFFFFF" gives 4294967295 rather than -1.
                return UInt32.Parse(SubdeviceIdentifierString, System.Globalization.NumberStyles.HexNumber);
            }
            set
            {
                SubdeviceIdentifierString = value.ToString("X");
            }
        }

        [XmlAttribute("SlotCount")]
        public int SlotCount { get; set; }

        [XmlAttribute("BusSlotCount")]
        public int BusSlotCount { get; set; }
    }
}
