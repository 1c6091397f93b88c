/*
 * Formats an array of any built-in integer type as rows of zero-padded hexadecimal strings,
 * returning an array of string arrays whose rows come from Chunk(3). Each element type sets the
 * digit count to twice its byte width. Every element is widened to ulong so that one format call
 * serves all types. Null gives null, and anything else, including lists, throws.
 */
using Nordevia.DiagSuite.Extensions;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
    public class IntArrayHexGridConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            int digitCount;
            ulong[] hex;
            if (value is ulong[])
            {
                digitCount = 16;
                hex = ((ulong[])value);
            }
            else if (value is long[])
            {
                digitCount = 16;
                // Signed types are cast to ulong before formatting, so all arrays share one
                // formatting path. Narrower signed types go through their unsigned type of the
                // same width first, so a negative value keeps the element's width.
                hex = ((long[])value).Select(x => (ulong)x).ToArray();
            }
            else if (value is uint[])
            {
                digitCount = 8;
                hex = ((uint[])value).Select(x => (ulong)x).ToArray();
            }
            else if (value is int[])
            {
                digitCount = 8;
                // Going through uint keeps 32 bits, so -1 prints as 0xFFFFFFFF. A direct ulong
                // cast would sign-extend it and print sixteen F digits.
                hex = ((int[])value).Select(x => (ulong)(uint)x).ToArray();
            }
            else if (value is ushort[])
            {
                digitCount = 4;
                hex = ((ushort[])value).Select(x => (ulong)x).ToArray();
            }
            else if (value is short[])
            {
                digitCount = 4;
                hex = ((short[])value).Select(x => (ulong)(ushort)x).ToArray();
            }
            else if (value is byte[])
            {
                digitCount = 2;
                hex = ((byte[])value).Select(x => (ulong)x).ToArray();
            }
            else if (value is sbyte[])
            {
                digitCount = 2;
                // For example, -128 becomes byte 0x80 and is printed as 0x80.
                hex = ((sbyte[])value).Select(x => (ulong)(byte)x).ToArray();
            }
            else
            {
                throw new ArgumentException("Expected array of integers", "value");
            }


            // The digit count is spliced into the format string, so 8 builds "0x{0:X8}" and 255
            // prints as 0x000000FF.
            return hex.Chunk(3).Select(row =>
                row.Select(cell =>
                    string.Format("0x{0:X" + digitCount + "}", cell)
                ).ToArray()
            ).ToArray();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
