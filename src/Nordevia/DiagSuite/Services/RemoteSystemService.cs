/*
 * Forwards each ISystemService query to a remote System service at the given host and port. Each
 * call is wrapped in a lambda that the base class runs against the remote interface. The two
 * yes/no checks, for a loaded driver and for safe mode, go through GetProxiedObject under their
 * own string keys. The driver, registry, motherboard and system-information queries go through
 * RemoteService.DoRemoteOperation and return its result as is. PCIEntry values and device-location
 * strings are passed on unchanged, with no validation here.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;
using System.Collections.Generic;

namespace Nordevia.DiagSuite.Services
{
    public class RemoteSystemService : RemoteServiceBase<ISystemService>, ISystemService
    {
        public RemoteSystemService(string host, int port) : base(host, port, "System")
        {}

        public void Register()
        {
            RemoteService.DoRemoteOperation(service => service.Register());
        }

        /// <summary>
        /// The bool is whatever GetProxiedObject returns for the key "IsDriverLoaded"; whether an
        /// earlier answer is reused rests with the base class.
        /// </summary>
        public bool IsDriverLoaded()
        {
            return GetProxiedObject("IsDriverLoaded", 
                service => service.IsDriverLoaded());
        }

        public bool IsInSafeMode()
        {
            return GetProxiedObject("IsInSafeMode",
                service => service.IsInSafeMode());
        }
        
        /// <summary>
        /// The list comes back as the remote side produced it; this method neither filters nor
        /// copies it.
        /// </summary>
        public List<ManagementSignedDriverModel> GetSignedDriverDevices()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetSignedDriverDevices());
        }

        public SystemInformationModel GetSystemInformation()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetSystemInformation());
        }

        public RegistryVideoDeviceModel GetControlCardRegistryInfo()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetControlCardRegistryInfo());
        }

        public List<RegistryVideoDeviceModel> GetRegistryInfo()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetRegistryInfo());
        }

        public DriverInformationModel GetDriverInformation()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetDriverInformation());
        }

        /// <summary>
        /// There are two driver lookups, this one by PCIEntry and the next by a location string.
        /// Each is its own remote call, and neither falls back to the other.
        /// </summary>
        public ManagementSignedDriverModel GetDriverForDevice(PCIEntry entry)
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetDriverForDevice(entry));
        }

        public ManagementSignedDriverModel GetDriverForDeviceLocation(string deviceLocation)
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetDriverForDeviceLocation(deviceLocation));
        }

        public RegistryVideoDeviceModel GetRegistryInformationForDevice(PCIEntry entry)
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetRegistryInformationForDevice(entry));
        }

        public ManagementMotherboardModel GetMotherboard()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetMotherboard());
        }
    }
}
