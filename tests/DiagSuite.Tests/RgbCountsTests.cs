/*
 * Drives RgbCounters through a fake INativeWrapper to check device opening, counter enumeration,
 * live value reads and how native error codes become RgbCountsException. FakeNative reports two
 * devices, hands back index+1 as each device handle, and lists counters with handles device*100+1
 * and device*100+2. Each fact sets a result field to make one native step fail, either before or
 * after Initialise. Opens and Uninitialises count how often RgbCounters calls those steps.
 * Register, Unregister, GetString and SetFormat throw if called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Nordevia.RGBCounts;
using Nordevia.RGBCounts.Native;
using Xunit;

namespace DiagSuite.Tests
{
    public class RgbCountsTests
    {
        /// <summary>
        /// A driver with two devices; device d has counters "d.frames" and "d.errors", whose values
        /// the test can change between reads.
        /// </summary>
        private class FakeNative : INativeWrapper
        {
            public RgbCounterErrorCode InitialiseResult = RgbCounterErrorCode.NO_ERROR;
            public RgbCounterErrorCode GetValueResult = RgbCounterErrorCode.NO_ERROR;
            public RgbCounterErrorCode EnumerateResult = RgbCounterErrorCode.NO_ERROR;
            public readonly Dictionary<nint, uint> Values = new Dictionary<nint, uint>();
            public int Opens;
            public int Uninitialises;

            /// <summary>
            /// Worked through: counter 201 gives 201/100 - 1 = 1 and 201 % 100 = 1, so "1.frames".
            /// Counter 102 gives "0.errors".
            /// </summary>
            private static string NameOf(nint counter) => $"{counter / 100 - 1}.{(counter % 100 == 1 ? "frames" : "errors")}";

            public RgbCounterErrorCode Initialise(out uint numDevices)
            {
                numDevices = 2;
                return InitialiseResult;
            }

            public RgbCounterErrorCode Uninitialise()
            {
                Uninitialises++;
                return RgbCounterErrorCode.NO_ERROR;
            }

            public RgbCounterErrorCode Open(uint deviceIdx, out nint device, CounterSelection opts)
            {
                Opens++;
                // Device 0 gets handle 1 and device 1 gets handle 2, so their counters are 101/102
                // and 201/202.
                device = (nint)(deviceIdx + 1);
                return RgbCounterErrorCode.NO_ERROR;
            }

            public RgbCounterErrorCode EnumerateCounts(nint device, CounterSelection options, EnumCountCallbackDelegate callback, nint context)
            {
                // Both counters are reported before EnumerateResult is returned, so a failure
                // result arrives after the callback has already listed them.
                callback(device, device * 100 + 1, context);
                callback(device, device * 100 + 2, context);
                return EnumerateResult;
            }

            public RgbCounterErrorCode GetName(nint counter, StringBuilder name, uint bufferLength)
            {
                name.Append(NameOf(counter));
                return RgbCounterErrorCode.NO_ERROR;
            }

            public RgbCounterErrorCode GetValue(nint counter, out uint value)
            {
                // A counter with no value set reads 0.
                Values.TryGetValue(counter, out value);
                return GetValueResult;
            }

            public RgbCounterErrorCode Register(nint device, string counterName, CounterFormatMode format, out nint counter) => throw new NotSupportedException();

            public RgbCounterErrorCode Unregister(nint counter) => throw new NotSupportedException();

            public RgbCounterErrorCode Close(nint device) => RgbCounterErrorCode.NO_ERROR;

            public RgbCounterErrorCode GetString(nint counter, StringBuilder text, uint bufferLength) => throw new NotSupportedException();

            public RgbCounterErrorCode SetFormat(nint counter, CounterFormatMode displayFormat) => throw new NotSupportedException();
        }

        [Fact]
        public void Initialise_OpensEveryDeviceOnceAndReadsLiveCounterValues()
        {
            var native = new FakeNative();
            var counters = new RgbCounters(native);

            counters.Initialise();
            // The second Initialise must not open the devices again, so Opens stays 2.
            counters.Initialise();

            Assert.Equal(2, native.Opens);
            Assert.Equal(new[] { "0.errors", "0.frames" }, counters.Devices[0].Counters.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "1.errors", "1.frames" }, counters.Devices[1].Counters.Keys.OrderBy(k => k));

            var frames = counters.Devices[1].Counters["1.frames"];
            // Counter 201 is device 1's frames. Each read of Value goes back to GetValue, so a
            // changed entry shows up at once.
            native.Values[201] = 7;
            Assert.Equal(7u, frames.Value);
            native.Values[201] = 9;
            Assert.Equal(9u, frames.Value);

            counters.Dispose();
            // Dispose must uninitialise the driver exactly once.
            Assert.Equal(1, native.Uninitialises);
        }

        [Fact]
        public void NativeErrors_SurfaceAsRgbCountsExceptionWithTheirCode()
        {
            var failing = new RgbCounters(new FakeNative { InitialiseResult = RgbCounterErrorCode.NO_HARDWARE_FOUND });
            var error = Assert.Throws<RgbCountsException>(() => failing.Initialise());
            Assert.Equal((int)RgbCounterErrorCode.NO_HARDWARE_FOUND, error.ErrorCode);
            Assert.Equal(RgbCounterErrorCode.NO_HARDWARE_FOUND, error.CountsErrorCode);
            // After a failed Initialise, Devices is left null.
            Assert.Null(failing.Devices);

            // An enumeration that fails after listing some counters is not taken as the device's full list.
            failing = new RgbCounters(new FakeNative { EnumerateResult = RgbCounterErrorCode.COUNT_NOT_AVAILABLE });
            error = Assert.Throws<RgbCountsException>(() => failing.Initialise());
            Assert.Equal((int)RgbCounterErrorCode.COUNT_NOT_AVAILABLE, error.ErrorCode);
            Assert.Null(failing.Devices);

            var native = new FakeNative();
            var counters = new RgbCounters(native);
            counters.Initialise();
            // A failure set after Initialise surfaces when Value is read, carrying the native
            // code.
            native.GetValueResult = RgbCounterErrorCode.COUNT_NOT_AVAILABLE;
            error = Assert.Throws<RgbCountsException>(() => counters.Devices[0].Counters["0.frames"].Value);
            Assert.Equal((int)RgbCounterErrorCode.COUNT_NOT_AVAILABLE, error.ErrorCode);
        }
    }
}
