/*
 * Describes a TimeSpan's length as a rough "About N Unit" phrase, using the largest unit that
 * applies, from years down to seconds. Years and months round up on 365-day and 30-day units, and
 * the result never shows fewer than one second. Null gives null and non-TimeSpan values throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
    public class TimeSpanToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            if (!(value is TimeSpan))
                throw new InvalidOperationException("Expected a TimeSpan object");

            TimeSpan ts = (TimeSpan)value;

            if (ts.Days > 365)
            {
                // For 800 days, 800 / 365 is 2 with remainder 70, which rounds up to "About 3
                // Years".
                int years = ts.Days / 365;
                if (ts.Days % 365 != 0)
                    years += 1;
                return string.Format("About {0} {1}", years, years == 1 ? "Year" : "Years");
            }
            if (ts.Days > 30)
            {
                int months = ts.Days / 30;
                if (ts.Days % 30 != 0)
                    months += 1;
                return string.Format("About {0} {1}", months, months == 1 ? "Month" : "Months");
            }
            if (ts.Days > 0)
                return string.Format("About {0} {1}", ts.Days, ts.Days == 1 ? "Day" : "Days");
            if (ts.Hours > 0)
                return string.Format("About {0} {1}", ts.Hours, ts.Hours == 1 ? "Hour" : "Hours");
            if (ts.Minutes > 0)
                return string.Format("About {0} {1}", ts.Minutes, ts.Minutes == 1 ? "Minute" : "Minutes");

            // Give at least 1 second if the TimeSpan is completing quickly.
            if (ts.Seconds < 1)
                ts = TimeSpan.FromSeconds(1);

            // Negative spans and spans of zero seconds both arrive here as 1, giving "About 1
            // Second". A span of 45.9 seconds shows 45 because Seconds drops the fraction.
            return string.Format("About {0} {1}", ts.Seconds, ts.Seconds == 1 ? "Second" : "Seconds");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
