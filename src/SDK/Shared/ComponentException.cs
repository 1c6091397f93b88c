using System;
using System.Runtime.Serialization;

namespace SDK.Shared
{
    /// <summary>
    /// Base of the SDK layers' errors: the native error code and the name of the part that raised it.
    /// </summary>
    [Serializable]
    public class ComponentException : Exception
    {
        public ComponentException(int errorCode, string raisedBy, string message)
            : base(message)
        {
            ErrorCode = errorCode;
            RaisedBy = raisedBy;
        }

        public ComponentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public int ErrorCode { get; protected set; }

        public string RaisedBy { get; protected set; }
    }
}
