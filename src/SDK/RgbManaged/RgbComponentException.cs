using System;

using SDK.Shared;

namespace SDK.RgbManaged
{
    /// <summary>
    /// Error raised by the capture (RGB) component; carries the native error code and the name of
    /// the part that raised it.
    /// </summary>
    [Serializable]
    public class RgbComponentException : ComponentException
    {
        public RgbComponentException(int errorCode, string raisedBy, string message = "")
            : base(errorCode, raisedBy, message)
        {
        }

        public RgbComponentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
