/*
 * Wraps a counter handle together with the managed API it came from; disposing checks that API is
 * set, suppresses finalization, disposes the base handle, then calls ReleaseHandle.
 */
using System;
using SDK.Shared;

namespace Nordevia.RGBCounts
{
    public class CounterSafeHandle : SdkSafeHandle
    {
        private readonly IRgbCountersManaged managedApi;

        public CounterSafeHandle(IRgbCountersManaged api)
        {
            ValueGuards.ThrowIfNull(api, nameof(api));

            managedApi = api;
        }

        protected override void Dispose(bool disposing)
        {
            ValueGuards.ThrowIfNull(managedApi, nameof(managedApi));

            GC.SuppressFinalize(this);
            base.Dispose(disposing);
            ReleaseHandle();
        }
    }
}
