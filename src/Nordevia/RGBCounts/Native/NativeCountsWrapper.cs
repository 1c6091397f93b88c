/*
 * P/Invoke declarations for the exports of rgbcounts.dll, each bound by its exact EntryPoint name
 * and returning the native status as an RgbCounterErrorCode marshaled as int. Handles travel as
 * nint out parameters, so callers must check the returned code before using them.
 */
using System.Runtime.InteropServices;

namespace Nordevia.RGBCounts.Native
{
    /// <summary>
    /// Wrapper class to access native methods in RGBCOUNTS.dll
    /// </summary>
    public class NativeCountsWrapper
    {
        /// <summary>
        /// A bare file name, so the runtime's normal native library search decides which copy
        /// loads; a missing file or export surfaces on the first call.
        /// </summary>
        private const string DllLocation = "rgbcounts.dll";

        /// <summary>
        /// CharSet.Auto lets the platform pick the string encoding for counterName and the
        /// StringBuilder buffers, so the native exports must use that same encoding.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "DebugCounterInitialise", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterInitialise(out uint numDevices);

        [DllImport(DllLocation, EntryPoint = "DebugCounterUninitialise", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterUninitialise();

        [DllImport(DllLocation, EntryPoint = "DebugCounterOpen", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterOpen(uint deviceIdx, out nint device, CounterSelection opts);

        [DllImport(DllLocation, EntryPoint = "DebugCounterRegister", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterRegister(nint device, string counterName, CounterFormatMode format, out nint counter);

        /// <summary>
        /// The StringBuilder's capacity must be at least bufferLength, since the native side may
        /// write up to that many characters into it.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "DebugCounterGetName", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterGetName(nint counter, System.Text.StringBuilder name, uint bufferLength);

        [DllImport(DllLocation, EntryPoint = "DebugCounterGetValue", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterGetValue(nint counter, out uint value);

        [DllImport(DllLocation, EntryPoint = "DebugCounterUnregister", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterUnregister(nint counter);

        [DllImport(DllLocation, EntryPoint = "DebugCounterClose", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterClose(nint device);

        /// <summary>
        /// The callback delegate is marshaled to a function pointer, so it must stay referenced for
        /// as long as native code can call it.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "DebugCounterEnumerateCounts", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterEnumerateCounts(nint device, CounterSelection options, EnumCountCallbackDelegate callback, nint context);

        [DllImport(DllLocation, EntryPoint = "DebugCounterGetString", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterGetString(nint counter, System.Text.StringBuilder text, uint bufferLength);

        [DllImport(DllLocation, EntryPoint = "DebugCounterSetFormat", CharSet = CharSet.Auto)]
        internal static extern RgbCounterErrorCode DebugCounterSetFormat(nint counter, CounterFormatMode displayFormat);
    };
}
