/*
 * Root of the hardware catalogue, read from a HardwareInformation element. It holds one list each
 * for backplanes, capture cards, display cards and JALNOVIO cards, filled from repeated child
 * elements with the singular names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    [XmlRoot(ElementName = "HardwareInformation")]
    public class HardwareInformationModel
    {
        /// <summary>
        /// The lists are created up front, so a category missing from the XML reads as an empty
        /// list rather than null.
        /// </summary>
        public HardwareInformationModel()
        {
            Backplanes = new List<BackplaneInformationModel>();
            CaptureCards = new List<CaptureCardInformationModel>();
            DisplayCards = new List<DisplayCardInformationModel>();
            JALNOVIOCards = new List<JALNOVIOCardInformationModel>();
        }

        [XmlElement("Backplane")]
        public List<BackplaneInformationModel> Backplanes { get; set; }

        [XmlElement("CaptureCard")]
        public List<CaptureCardInformationModel> CaptureCards { get; set; }

        [XmlElement("DisplayCard")]
        public List<DisplayCardInformationModel> DisplayCards { get; set; }

        [XmlElement("JALNOVIOCard")]
        public List<JALNOVIOCardInformationModel> JALNOVIOCards { get; set; }
    }
}
