/*
 * Turns an element width into a top margin that lifts content by the width times sin 45° plus 10
 * more units. A width of 100 gives a top of about -80.71 (70.71 + 10), with the other sides 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
    public class WidthTo45OffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for null/correct values
            if (!(value is Double)) throw new ArgumentException("Could not convert into into a double", "value");
            
            // Get the base width
            var width = (double)value;
            var offset = width * Math.Sin(45 * (Math.PI / 180));
            return new Thickness(0, -offset - 10, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
