using SDK.Shared;

namespace Nordevia.RGBCounts
{
    /// <summary>
    /// Naming convention for all files is RgbCounter-AbstractionLevel
    /// OEM API                 - RgbCounter.cs     (Abstraction to another language or other manufacturer API)
    /// Managed                 - RgbCounterManaged.cs
    /// Native Wrapper          - RgbCounterNativeWrapper.cs
    /// Unmanaged Native Code   - rgbcounts.dll
    /// </summary>
    public class Counter : ICounter
    {
        private readonly IRgbCountersManaged managedApi;
        private readonly CounterSafeHandle handle;

        /// <summary>
        /// Wraps one registered counter handle. The name is read once here, so a bad or closed
        /// handle fails at construction rather than on first use.
        /// </summary>
        public Counter(IRgbCountersManaged api, CounterSafeHandle counterHandle)
        {
            ValueGuards.ThrowIfNull(api, nameof(api));
            ValueGuards.ThrowIfNull(counterHandle, nameof(counterHandle));

            managedApi = api;
            handle = counterHandle;

            // Calls through the api parameter, which has already been null-checked and equals
            // managedApi.
            Name = api.GetName(counterHandle);
        }

        public string Name { get; }

        /// <summary>
        /// Not cached: every read goes to the native library and may return a different value.
        /// </summary>
        public uint Value => managedApi.GetValue(handle);
    }
}
