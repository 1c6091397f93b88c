using System;
using System.Runtime.Serialization;

using SDK.Shared;

namespace SDK.DgcDesktopManaged {
    /// <summary>
    /// Error raised by a desktop component; carries a numeric code and the name of the part that
    /// raised it.
    /// </summary>
    [Serializable()]
    public class DgcComponentException : ComponentException, ISerializable {
            public DgcComponentException (int errorCode, string raisedBy, string message = "") : base (errorCode, raisedBy, message) {
                base.ErrorCode = errorCode;
                base.RaisedBy = raisedBy;
            }

            public DgcComponentException (string message, Exception innerException) : base (message, innerException) {
            }

            public override void GetObjectData (SerializationInfo info, StreamingContext context) {
                // Anything that reads this error back must use these same key names; the base
                // adds the message under "Message".
                info.AddValue ("DgcErrorCode", ErrorCode);
                info.AddValue ("RaisedBy", RaisedBy);
                base.GetObjectData (info, context);
            }
    }
}
