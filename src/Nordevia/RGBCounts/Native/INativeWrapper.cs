/*
 * Mirrors the rgbcounts.dll imports one for one, using raw nint handles and returning an
 * RgbCounterErrorCode instead of throwing. Text comes back through a caller-supplied StringBuilder
 * whose capacity is passed as bufferLength, and enumeration reports counters through a callback
 * with an opaque nint context.
 */
using System.Text;

namespace Nordevia.RGBCounts.Native
{
    public interface INativeWrapper
    {
        RgbCounterErrorCode Initialise(out uint numDevices);

        RgbCounterErrorCode Uninitialise();

        RgbCounterErrorCode Open(uint deviceIdx, out nint device, CounterSelection opts);

        RgbCounterErrorCode Register(nint device, string counterName, CounterFormatMode format, out nint counter);

        RgbCounterErrorCode GetName(nint counter, StringBuilder name, uint bufferLength);

        RgbCounterErrorCode GetValue(nint counter, out uint value);

        RgbCounterErrorCode Unregister(nint counter);

        RgbCounterErrorCode Close(nint device);

        RgbCounterErrorCode EnumerateCounts(nint device, CounterSelection options, EnumCountCallbackDelegate callback, nint context);

        RgbCounterErrorCode GetString(nint counter, StringBuilder text, uint bufferLength);

        RgbCounterErrorCode SetFormat(nint counter, CounterFormatMode displayFormat);
    }
}
