/*
 * Managed, handle-based layer over the native counter library. OpenDevice yields a
 * DeviceSafeHandle, EnumerateCounters turns that into CounterSafeHandles, and the name, value,
 * string and format calls each take one counter handle. Counter calls GetName once in its
 * constructor but GetValue on every Value read, and DeviceSafeHandle calls CloseDevice when
 * disposed.
 */
using System.Collections.Generic;

namespace Nordevia.RGBCounts
{
    /// <summary>
    /// Naming convention for all files is RGBCounts-AbstractionLevel
    ///
    /// API                 - RgbCounter.cs
    /// Managed             - RgbCounterManaged.cs
    /// Native Wrapper      - RgbCounterNativeWrapper.cs
    /// Native Code         - rgbcounts.dll
    /// </summary>
    public interface IRgbCountersManaged
    {
        string ComponentName { get; }

        int DeviceCount { get; }

        bool IsLibraryLoaded { get; }

        void CloseDevice(DeviceSafeHandle deviceHandle);

        void Dispose();

        List<CounterSafeHandle> EnumerateCounters(DeviceSafeHandle deviceHandle, CounterSelection options);

        string GetName(CounterSafeHandle counterHandle);

        string GetString(CounterSafeHandle counterHandle);

        uint GetValue(CounterSafeHandle counterHandle);

        void Initialise();

        DeviceSafeHandle OpenDevice(int deviceIdx, CounterSelection counters);

        void SetFormat(CounterSafeHandle counterHandle, CounterFormatMode displayFormat);
    }
}
