/*
 * Exposes the local system-inspection service through a hosted endpoint named "System". The
 * constructor builds a LocalSystemService from the driver-loaded flag, the safe-mode flag and the
 * driver registry location, then registers it with the base class through BeginHosting. Every
 * public method then routes its call through DoHostedOperation, passing a lambda that invokes the
 * same-named method on that local instance and returns its result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using Nordevia.PCIConfig;

using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Models;


namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// WCF creates one object of this class for all calls and may run those calls at the same time,
    /// so the wrapped local service sees concurrent requests. Calls are not marshalled onto the
    /// synchronization context of the thread that opened the host, and exception details are sent
    /// back to callers in faults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     UseSynchronizationContext = false,
                     IncludeExceptionDetailInFaults = true)]
    public class HostedSystemService : HostedServiceBase<ISystemService>,
                                                        ISystemService
    {
        /// <summary>
        /// The local service has to exist before BeginHosting runs, because this is the only place
        /// it is handed to the base class. The three constructor arguments are passed through to it
        /// unchanged.
        /// </summary>
        public HostedSystemService(string host, int port, bool isDriverLoaded, bool isSafeMode, string driverRegistryLocation) : base(host, port, "System")
        {
            LocalSystemService systemService = new LocalSystemService(isDriverLoaded, isSafeMode, driverRegistryLocation);

            BeginHosting(this, systemService);
        }

        public bool IsDriverLoaded()
        {
            return DoHostedOperation((instance) => { return instance.IsDriverLoaded(); });
        }

        public bool IsInSafeMode()
        {
            return DoHostedOperation((instance) => { return instance.IsInSafeMode(); });
        }

        public List<ManagementSignedDriverModel> GetSignedDriverDevices()
        {
            return DoHostedOperation((instance) => { return instance.GetSignedDriverDevices(); });
        }

        public SystemInformationModel GetSystemInformation()
        {
            return DoHostedOperation((instance) => { return instance.GetSystemInformation(); });
        }

        public RegistryVideoDeviceModel GetControlCardRegistryInfo()
        {
            return DoHostedOperation((instance) => { return instance.GetControlCardRegistryInfo(); });
        }

        public List<RegistryVideoDeviceModel> GetRegistryInfo()
        {
            return DoHostedOperation((instance) => { return instance.GetRegistryInfo(); });
        }

        public DriverInformationModel GetDriverInformation()
        {
            return DoHostedOperation((instance) => { return instance.GetDriverInformation(); });
        }

        /// <summary>
        /// The lambda captures entry and forwards it as is, so the local service alone decides what
        /// to do with a null or unknown entry.
        /// </summary>
        public ManagementSignedDriverModel GetDriverForDevice(PCIEntry entry)
        {
            return DoHostedOperation((instance) => { return instance.GetDriverForDevice(entry); });
        }

        public ManagementSignedDriverModel GetDriverForDeviceLocation(string deviceLocation)
        {
            return DoHostedOperation((instance) => { return instance.GetDriverForDeviceLocation(deviceLocation); });
        }

        public RegistryVideoDeviceModel GetRegistryInformationForDevice(PCIEntry entry)
        {
            return DoHostedOperation((instance) => { return instance.GetRegistryInformationForDevice(entry); });
        }

        public ManagementMotherboardModel GetMotherboard()
        {
            return DoHostedOperation((instance) => { return instance.GetMotherboard(); });
        }
    }
}
