/*
 * Wraps a device handle and, unlike the counter handle, holds the concrete RgbCountersManaged
 * type; disposal asks that object to close the device before the base handle is disposed and
 * ReleaseHandle runs.
 */
using System;
using SDK.Shared;

namespace Nordevia.RGBCounts
{
    public class DeviceSafeHandle : SdkSafeHandle
    {
        private readonly RgbCountersManaged managedApi;

        public DeviceSafeHandle(RgbCountersManaged api)
        {
            ValueGuards.ThrowIfNull(api, nameof(api));
            managedApi = api;
        }

        protected override void Dispose(bool disposing)
        {
            ValueGuards.ThrowIfNull(managedApi, nameof(managedApi));

            GC.SuppressFinalize(this);
            managedApi.CloseDevice(this);
            base.Dispose(disposing);
            ReleaseHandle();
        }
    }
}
