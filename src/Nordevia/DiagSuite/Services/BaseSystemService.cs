/*
 * Provides the shared lookups for system services, built on abstract data sources that each
 * subclass implements. Driver lookups search the signed-driver list by PCI location. The registry
 * lookup pairs a registry device entry with the control card's twin-status records. Disposal only
 * sets a flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Utilities;
using Nordevia.PCIConfig;
using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.Services
{
    public abstract class BaseSystemService : ISystemService
    {
        protected bool _isDisposed;

        /// <summary>
        /// Matches on bus, device and function, returning null when no driver matches. Each call
        /// fetches the whole list again.
        /// </summary>
        public ManagementSignedDriverModel GetDriverForDevice(PCIEntry entry)
            => GetSignedDriverDevices()
                .FirstOrDefault(driver => driver.Location.IsSameLocation(entry.Bus, entry.Device, entry.Function));

        /// <summary>
        /// Uses exact, case-sensitive string equality on the location text.
        /// </summary>
        public ManagementSignedDriverModel GetDriverForDeviceLocation(string deviceLocation)
            => GetSignedDriverDevices()
                .FirstOrDefault(driver => driver.Location == deviceLocation);

        public RegistryVideoDeviceModel GetRegistryInformationForDevice(PCIEntry entry)
        {
            // Returns null when control card data is missing, even if a registry entry for the
            // device exists.
            if (this.GetControlCardRegistryInfo() == null)
            {
                return null;
            }

            var registryEntry = GetRegistryInfo()
                ?.FirstOrDefault(dev => dev.Location.Equals(entry.Location));

            // Twin status is filtered on bus and device only, ignoring function. Where is
            // deferred, so the filter runs only when TwinStatus is enumerated.
            return registryEntry != null
                ? new RegistryVideoDeviceModel(registryEntry)
                {
                    TwinStatus = this
                                .GetControlCardRegistryInfo()
                                .TwinStatus
                                .Where(ts =>
                                            ts.PciBus == entry.Bus &&
                                            ts.PciDevice == entry.Device)
                }
                : null;
        }

        public virtual void Register()
        {
        }

        public abstract ServiceMode ServiceMode { get; }

        public abstract bool IsDriverLoaded();

        public abstract bool IsInSafeMode();

        public abstract List<ManagementSignedDriverModel> GetSignedDriverDevices();

        public abstract SystemInformationModel GetSystemInformation();

        public abstract RegistryVideoDeviceModel GetControlCardRegistryInfo();

        public abstract List<RegistryVideoDeviceModel> GetRegistryInfo();

        public abstract DriverInformationModel GetDriverInformation();

        public abstract ManagementMotherboardModel GetMotherboard();

        ~BaseSystemService()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(disposing: true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer passes false, so it does nothing here. Repeated Dispose calls return
            // at the flag check.
            if (!disposing || this._isDisposed)
            {
                return;
            }

            this._isDisposed = true;
        }

    }
}
