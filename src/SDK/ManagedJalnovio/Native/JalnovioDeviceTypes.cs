namespace SDK.ManagedJalnovio.Native
{
    using System;

    /// <summary>
    /// Device types of the Jalnovio library.
    /// </summary>
    [Flags]
    public enum JalnovioDeviceTypes
    {
        SoftJalnovio = 0x00000001,
        ActiveJalnovio = 0x00000002,
        /// <summary>
        /// Auto and Hardware are negative, so their bit patterns include the SoftJalnovio and ActiveJalnovio
        /// flag bits. HasFlag on them is therefore true for those flags.
        /// </summary>
        Auto = -1,
        Hardware = -2
    }
}
