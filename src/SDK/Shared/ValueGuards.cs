using System;

namespace SDK.Shared
{
    /// <summary>
    /// Argument checks shared by the SDK layers. Called both as a static and as an extension.
    /// </summary>
    public static class ValueGuards
    {
        /// <summary>
        /// Throws ArgumentNullException when value is null; otherwise hands value back, so the check
        /// can stand inside an assignment or a call chain.
        /// </summary>
        public static T ThrowIfNull<T>(this T value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            return value;
        }
    }
}
