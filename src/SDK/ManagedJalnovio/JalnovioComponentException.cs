/*
 * Defines a component exception that carries a numeric error code and the name of what raised it,
 * passing both to the shared component exception base and writing them into serialization data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using SDK.Shared;

namespace SDK.ManagedJalnovio
{
    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public class JalnovioComponentException : ComponentException, ISerializable
    {
        /// <summary>
        /// The message defaults to empty, so callers may give only the code and the raiser.
        /// </summary>
        public JalnovioComponentException(int errorCode, string raisedBy, string message = "")
            : base(errorCode, raisedBy, message)
        {
            ErrorCode = errorCode;
            RaisedBy = raisedBy;
        }

        /// <summary>
        /// Wraps another exception, and this constructor sets no error code or raiser itself.
        /// </summary>
        public JalnovioComponentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Stores the error code and raising part so they are kept when serialized; the base
        /// stores the message.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("RaisedBy", RaisedBy);
            base.GetObjectData(info, context);
        }
    }
}
