/*
 * Exposes the native debug-counter library through instance methods, so code can depend on
 * INativeWrapper instead of static P/Invoke calls. Each method passes its arguments unchanged to
 * the matching static method on NativeCountsWrapper and returns that method's error code as is,
 * with no checks, retries or state of its own. The nint handles that Open and Register fill in are
 * opaque values that callers pass back into the later calls.
 */
using System;
using System.Text;

namespace Nordevia.RGBCounts.Native
{
    /// <summary>
    /// Cdecl must match the native callback signature, or the stack is corrupted on return.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate RgbCounterErrorCode EnumCountCallbackDelegate(nint device, nint counter, nint context);

    /// <summary>
    /// A thin pass-through that turns the static P/Invoke calls into an interface, so callers can
    /// substitute a fake in tests.
    /// </summary>
    public class NativeWrapper : NativeCountsWrapper, INativeWrapper
    {
        /// <summary>
        /// The native call fills numDevices, and the returned code is not inspected here, so a
        /// failure reaches the caller only through that code.
        /// </summary>
        public RgbCounterErrorCode Initialise(out uint numDevices)
        {
            return NativeCountsWrapper.DebugCounterInitialise(out numDevices);
        }

        public RgbCounterErrorCode Uninitialise()
        {
            return NativeCountsWrapper.DebugCounterUninitialise();
        }

        public RgbCounterErrorCode Open(uint deviceIdx, out nint device, CounterSelection opts)
        {
            return NativeCountsWrapper.DebugCounterOpen(deviceIdx, out device, opts);
        }

        public RgbCounterErrorCode Register(nint device, string counterName, CounterFormatMode format, out nint counter)
        {
            return NativeCountsWrapper.DebugCounterRegister(device, counterName, format, out counter);
        }

        /// <summary>
        /// The caller allocates name, and bufferLength is passed through without being compared to
        /// the builder's capacity.
        /// </summary>
        public RgbCounterErrorCode GetName(nint counter, System.Text.StringBuilder name, uint bufferLength)
        {
            return NativeCountsWrapper.DebugCounterGetName(counter, name, bufferLength);
        }

        public RgbCounterErrorCode GetValue(nint counter, out uint value)
        {
            return NativeCountsWrapper.DebugCounterGetValue(counter, out value);
        }

        public RgbCounterErrorCode Unregister(nint counter)
        {
            return NativeCountsWrapper.DebugCounterUnregister(counter);
        }

        public RgbCounterErrorCode Close(nint device)
        {
            return NativeCountsWrapper.DebugCounterClose(device);
        }

        /// <summary>
        /// The wrapper does not read callback or context itself; both go straight to the native
        /// enumeration, so context reaches callback only through the native side.
        /// </summary>
        public RgbCounterErrorCode EnumerateCounts(nint device, CounterSelection options, EnumCountCallbackDelegate callback, nint context)
        {
            return NativeCountsWrapper.DebugCounterEnumerateCounts(device, options, callback, context);
        }

        public RgbCounterErrorCode GetString(nint counter, StringBuilder text, uint bufferLength)
        {
            return NativeCountsWrapper.DebugCounterGetString(counter, text, bufferLength);
        }

        public RgbCounterErrorCode SetFormat(nint counter, CounterFormatMode displayFormat)
        {
            return NativeCountsWrapper.DebugCounterSetFormat(counter, displayFormat);
        }
    }
}
