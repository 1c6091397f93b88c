using System;

using SDK.Shared;

namespace SDK.DesktopCaptureManaged
{
    /// <summary>
    /// Error raised by the desktop capture component; carries the native error code and the name
    /// of the part that raised it.
    /// </summary>
    [Serializable]
    public class DeskCaptComponentException : ComponentException
    {
        public DeskCaptComponentException(int errorCode, string raisedBy, string message = "")
            : base(errorCode, raisedBy, message)
        {
        }

        public DeskCaptComponentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
