/*
 * Connector kinds shown in the system tree. The factory maps model connector types onto these and
 * falls back to Unknown.
 */
using System;
using System.Windows;

using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Views;

namespace Nordevia.DiagSuite.ViewModels
{
    [Serializable]
    public enum SystemTreeConnectorType
    {
        Unknown,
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
        DIN,
    }
}
