/*
 * Turns a SignalType value into a display label for the UI, spelling out a few names such as
 * "S-Video", "Out of Range" and "Dual-Link DVI". Null input gives null, as does any enum value
 * without a case. A value of another type throws.
 */
using SDK.Shared.Rgb;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
    public class SignalTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            // A boxed int fails this check even when its number matches a member, because the
            // boxed type is int, not SignalType.
            if (!(value is SignalType))
                throw new ArgumentException("Must be a signal type", "value");

            SignalType inputSignal = (SignalType)value;

            switch (inputSignal)
            {
                case SignalType.NoSignal:
                    return "No Signal";
                case SignalType.VGA:
                    return "VGA";
                case SignalType.DVI:
                    return "DVI";
                case SignalType.Component:
                    return "Component";
                case SignalType.Composite:
                    return "Composite";
                case SignalType.SVideo:
                    return "S-Video";
                case SignalType.OutOfRange:
                    return "Out of Range";
                case SignalType.SDI:
                    return "SDI";
                case SignalType.DVIDual:
                    return "Dual-Link DVI";
                case SignalType.DisplayPort:
                    return "DisplayPort";
                // An integer cast to SignalType that matches no case above lands here, and the
                // bound target receives null.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
