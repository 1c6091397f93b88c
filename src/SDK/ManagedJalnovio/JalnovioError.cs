namespace SDK.ManagedJalnovio
{
    using System;

    /// <summary>
    /// Codes are grouped into three families that start at JalnovioErrorBase, JalnovioErrorNet and
    /// JalnovioErrorDec; each base value is shared with the first code of its family.
    /// </summary>
    public enum JalnovioErrorCode
    {
        JalnovioErrorBase = 20185088,
        JalnovioErrorNet = 20189184,
        JalnovioErrorDec = 20193280,
        JalnovioErrorNoError = 0,
        /// <summary>
        /// Shares its value with JalnovioErrorBase, so ToString on this value can yield either name.
        /// </summary>
        JalnovioErrorUninitialized = 20185088,
        JalnovioErrorUnexpected = 20185089,
        JalnovioErrorUnsupported = 20185090,
        JalnovioErrorInvalidInput = 20185091,
        JalnovioErrorInvalidHandle = 20185092,
        JalnovioErrorInvalidArgument = 20185093,
        JalnovioErrorInvalidState = 20185094,
        JalnovioErrorBufferTooSmall = 20185095,
        JalnovioErrorBufferNotValid = 20185096,
        JalnovioErrorInsufficientMemory = 20185097,
        JalnovioErrorIllegalCall = 20185098,
        JalnovioErrorNoAccess = 20185099,
        JalnovioErrorHardwareNotFound = 20185100,
        JalnovioErrorDriverNotFound = 20185101,
        JalnovioErrorNoInitialHandshake = 20185102,
        JalnovioErrorNoCompletion = 20185103,
        JalnovioErrorInvalidConnection = 20189184,
        JalnovioErrorInvalidStream = 20189185,
        JalnovioErrorTestFailed = 20189186,
        JalnovioErrorTestNoReply = 20189187,
        JalnovioErrorTestRefused = 20189188,
        JalnovioErrorStreamStopped = 20189189,
        JalnovioErrorStreamRestarted = 20189190,
        JalnovioErrorConnectionTerminated = 20189191,
        JalnovioErrorConnectionContinued = 20189192,
        JalnovioErrorEndOfStream = 20189193,
        /// <summary>
        /// The first decoder code equals JalnovioErrorDec, in the same way that
        /// JalnovioErrorInvalidConnection equals JalnovioErrorNet.
        /// </summary>
        JalnovioErrorInvalidInputMediaType = 20193280,
        JalnovioErrorInvalidOutputMediaType = 20193281,
        JalnovioErrorDecodedFirstFrame = 20193282
    }

    public static class JalnovioErrorCodeExtensions
    {
        public static void ThrowIfError(this JalnovioErrorCode value, string sender)
        {
            if (IsError(value))
            {
                throw new JalnovioComponentException((int)value, sender, value.ToString());
            }
        }

        /// <summary>
        /// Raw codes are matched to enum names through their decimal text, which Enum.Parse accepts
        /// as a numeric value.
        /// </summary>
        public static void ThrowIfError(this uint value, string sender)
        {
            var name = value.ToString();
            var errorCode = Enum.Parse(typeof(JalnovioErrorCode), name);

            // Zero means success and never throws, even though Parse succeeds for it.
            if (errorCode != null && value != 0)
            {
                // The exception message carries the raw number rather than the enum name.
                throw new JalnovioComponentException((int)errorCode, sender, value.ToString());    
            }
        }

        public static void ThrowIfError(this JalnovioErrorCode value, string sender, string message = "")
        {
            if (IsError(value))
            {
                throw new JalnovioComponentException((int)value, sender, message);
            }
        }

        public static bool IsError(this JalnovioErrorCode value)
        {
            return value != JalnovioErrorCode.JalnovioErrorNoError;
        }

        /// <summary>
        /// A number that is not defined in the enum falls back to JalnovioErrorUnexpected instead of
        /// failing.
        /// </summary>
        public static JalnovioErrorCode ConvertToErrorCode(this uint error)
        {
            JalnovioErrorCode eRet;
            if (!Enum.TryParse(error.ToString(), out eRet) || !Enum.IsDefined(typeof(JalnovioErrorCode), eRet))
            {
                eRet = JalnovioErrorCode.JalnovioErrorUnexpected;
            }

            return eRet;
        }
    }
}
