/*
 * Helpers that turn native status codes into RgbCountsException or into the enum.
 */
using System;

namespace Nordevia.RGBCounts
{
    public static class RgbCounterErrorCodeExtensions
    {
        /// <summary>
        /// Parses the decimal text of value as the enum, so 5 becomes COUNT_NOT_AVAILABLE; any
        /// nonzero value then throws with that number, as text, for the message.
        /// </summary>
        public static void ThrowIfError(this uint value, string sender)
        {
            var name = value.ToString();
            var errorCode = Enum.Parse(typeof(RgbCounterErrorCode), name);
            if(errorCode != null)
            {
                if(value != (uint)RgbCounterErrorCode.NO_ERROR)
                {
                    throw new RgbCountsException((int)errorCode, sender, value.ToString());
                }
            }
        }

        /// <summary>
        /// Calls with only a sender bind to this overload rather than the one with a default
        /// message, and the message here is the enum name, such as INVALID_DEVICE.
        /// </summary>
        public static void ThrowIfError(this RgbCounterErrorCode value, string sender)
        {
            if (IsError(value))
            {
                throw new RgbCountsException((int)value, sender, value.ToString());
            }
        }

        public static void ThrowIfError(this RgbCounterErrorCode value, string sender, string message = "")
        {
            if (IsError(value))
            {
                throw new RgbCountsException((int)value, sender, message);
            }
        }

        /// <summary>
        /// Only NO_ERROR, value 0, counts as success.
        /// </summary>
        public static bool IsError(this RgbCounterErrorCode value)
        {
            return value != RgbCounterErrorCode.NO_ERROR;
        }

        public static RgbCounterErrorCode ConvertToRgbCounterErrorCode(this int error)
        {
            // Fall back to UNKNOWN_ERROR when the value cannot be parsed
            if (!Enum.TryParse(error.ToString(), out RgbCounterErrorCode convertedResult))
            {
                convertedResult = RgbCounterErrorCode.UNKNOWN_ERROR;
            }

            return convertedResult;
        }
    }
}
