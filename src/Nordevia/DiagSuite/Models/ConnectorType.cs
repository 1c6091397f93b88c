/*
 * Connector kinds a card can have; an XmlAttribute of this type holds the member name as text.
 */
using System;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    public enum ConnectorType
    {
        DisplayPort,
        SDI,
        HLink,
        VGA,
        AV,
        DVI,
        Ethernet,
        DSM59,
        DConnector,
        HDMI,
        DIN
    }
}
