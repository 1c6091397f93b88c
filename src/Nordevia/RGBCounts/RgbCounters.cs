/*
 * Owns the managed API layer and, once Initialise has run, the list of devices opened through it.
 * Initialise loads the native library, then opens every device index the library reports, with all
 * counters selected. Devices stays null until Initialise completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Nordevia.RGBCounts.Native;

namespace Nordevia.RGBCounts
{
    public class RgbCounters : IRgbCounters, IDisposable
    {
        private bool disposed;
        private List<IInputDevice> devices;

        public RgbCounters(INativeWrapper wrapper)
        {
            this.RGBCountersAPI = new RgbCountersManaged(wrapper);
        }

        ~RgbCounters()
        {
            this.Dispose (false);
        }

        public RgbCountersManaged RGBCountersAPI { get; }

        public List<IInputDevice> Devices => this.devices;

        public void Initialise()
        {
            // A second call returns here, so the device list is neither rebuilt nor reopened.
            if(this.RGBCountersAPI.IsLibraryLoaded)
            {
                return;
            }

            this.RGBCountersAPI.Initialise();

            // With DeviceCount 3, indices 0, 1 and 2 are opened in order; if any open throws,
            // devices keeps its previous value.
            this.devices = Enumerable.Range(0, this.RGBCountersAPI.DeviceCount).Select(idx => (IInputDevice)new InputDevice(this.RGBCountersAPI, this.RGBCountersAPI.OpenDevice(idx, CounterSelection.ALL_COUNTS))).ToList();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the API layer is disposed here; repeated calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }
            
            this.RGBCountersAPI.Dispose();

            this.disposed = true;
        }
    }
}
