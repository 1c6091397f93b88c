/*
 * Maps a bound boolean to one of two objects fixed at construction, so subclasses only supply the
 * pair. A string parameter of "inverted" or "Inverted" flips the input first, and converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
    public class BaseBoolConverter : IValueConverter
    {
        private readonly object trueValue;
        private readonly object falseValue;

        public BaseBoolConverter(object trueVal, object falseVal)
        {
            trueValue = trueVal;
            falseValue = falseVal;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives the false object instead of throwing, so an unset source shows the false
            // state.
            if (value == null)
                return falseValue;
            if (!(value is bool))
                throw new ArgumentException("Must be a boolean type", "value");
            bool bValue = (bool)value;

            string parameterString = parameter as string;
            if (parameterString != null)
            {
                // Other spellings, such as "INVERTED", are ignored and leave the value as it is.
                if (parameterString == "inverted" || parameterString == "Inverted")
                {
                    bValue = !bValue;
                }
            }

            if (!bValue)
                return falseValue;
            return trueValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
