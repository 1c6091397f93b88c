/*
 * Turns a past DateTime into a rough "About N Units Ago" phrase, measured against the local clock
 * and using the largest unit that applies, from years down to seconds. Times within five seconds,
 * and future times, whose parts are all zero or negative, give "Just Now". Null gives null and
 * other types throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
    public class DateTimeToTimeAgoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            if (!(value is DateTime))
                throw new InvalidOperationException("Expected a DateTime object");

            DateTime dtValue = (DateTime)value;
            // Subtraction ignores DateTimeKind, so a UTC input is treated as if it were local
            // time.
            TimeSpan ts = DateTime.Now - dtValue;

            if (ts.Days > 365)
            {
                int years = ts.Days / 365;
                if (ts.Days % 365 != 0)
                    years += 1;
                return string.Format("About {0} {1} Ago", years, years == 1 ? "Year" : "Years");
            }
            if (ts.Days > 30)
            {
                // Exactly 365 days reaches this branch: 365 / 30 is 12 with remainder 5, which
                // rounds up to "About 13 Months Ago".
                int months = ts.Days / 30;
                if (ts.Days % 30 != 0)
                    months += 1;
                return string.Format("About {0} {1} Ago", months, months == 1 ? "Month" : "Months");
            }
            if (ts.Days > 0)
                return string.Format("About {0} {1} Ago", ts.Days, ts.Days == 1 ? "Day" : "Days");
            if (ts.Hours > 0)
                return string.Format("About {0} {1} Ago", ts.Hours, ts.Hours == 1 ? "Hour" : "Hours");
            if (ts.Minutes > 0)
                return string.Format("About {0} {1} Ago", ts.Minutes, ts.Minutes == 1 ? "Minute" : "Minutes");
            if (ts.Seconds > 5)
                return string.Format("About {0} Seconds Ago", ts.Seconds);
            return "Just Now";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
