/*
 * Wraps one opened device handle, builds a name-keyed lookup of that device's counters when
 * constructed, and releases the handle when disposed, either explicitly or from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SDK.Shared;

namespace Nordevia.RGBCounts
{
    public class InputDevice : IInputDevice, IDisposable
    {
        private bool disposed;
        private readonly DeviceSafeHandle handle;

        public InputDevice(IRgbCountersManaged api, DeviceSafeHandle deviceHandle)
        {
            api.ThrowIfNull(nameof(api));
            deviceHandle.ThrowIfNull(nameof(deviceHandle));

            this.handle = deviceHandle;

            // Each counter handle from the enumeration becomes a Counter sharing the same api;
            // ToDictionary throws ArgumentException if two counters report the same Name.
            Counters = api.EnumerateCounters(this.handle, CounterSelection.ALL_COUNTS).Select(handle => (ICounter)new Counter(api, handle)).ToDictionary(counter => counter.Name, counter => counter);
        }

        public Dictionary<string, ICounter> Counters { get; }

        ~InputDevice()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag turns repeat calls into no-ops; the handle is disposed on both the
        /// explicit and finalizer paths.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(this.disposed)
            {
                return;
            }            

            this.handle.Dispose();

            this.disposed = true;
        }
    }
}
