/*
 * Exception carrying a native counter error code, the name of what raised it and an optional
 * message, with serialization support.
 */
using System;
using System.Runtime.Serialization;
using SDK.Shared;

namespace Nordevia.RGBCounts
{
    [Serializable]
    public class RgbCountsException : ComponentException, ISerializable
    {
        private readonly RgbCounterErrorCode countsErrorCode;

        public RgbCountsException(int errorCode, string raisedBy, string message = "")
            : base(errorCode, raisedBy, message)
        {
            // Keeps the enum form for CountsErrorCode alongside the raw int, so a code such as 3
            // reads as INVALID_COUNTER.
            countsErrorCode = RgbCounterErrorCodeExtensions.ConvertToRgbCounterErrorCode(errorCode);

            ErrorCode = errorCode;
            RaisedBy = raisedBy;
        }

        public RgbCountsException(string message, Exception innerException)
            : base(message, innerException)
        {
            // This constructor has no native code, so the enum form falls back to UNKNOWN_ERROR.
            countsErrorCode = RgbCounterErrorCode.UNKNOWN_ERROR;
        }

        public RgbCounterErrorCode CountsErrorCode => countsErrorCode;

        /// <summary>
        /// Adds ErrorCode and RaisedBy to the stream before the base fields, which hold Message.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These key names must match whatever reads the exception back from SerializationInfo.
            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("RaisedBy", RaisedBy);
            base.GetObjectData(info, context);
        }
    }
}
