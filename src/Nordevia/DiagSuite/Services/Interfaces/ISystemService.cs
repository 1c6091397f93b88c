using System;
using System.Collections.Generic;
using System.ServiceModel;
using Nordevia.DiagSuite.Models;
using Nordevia.PCIConfig;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// Machine, operating system, driver and registry information of the system served. Clients
    /// receive change notices through the IServiceUpdated callback, so they connect with a duplex
    /// channel.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IServiceUpdated))]
    public interface ISystemService : IService, IDisposable
    {
        [OperationContract]
        void Register();

        [OperationContract]
        bool IsDriverLoaded();

        [OperationContract]
        bool IsInSafeMode();

        [OperationContract]
        List<ManagementSignedDriverModel> GetSignedDriverDevices();

        [OperationContract]
        SystemInformationModel GetSystemInformation();

        /// <summary>
        /// The display device whose registry entry holds the twin status; null when there is none.
        /// </summary>
        [OperationContract]
        RegistryVideoDeviceModel GetControlCardRegistryInfo();

        [OperationContract]
        List<RegistryVideoDeviceModel> GetRegistryInfo();

        [OperationContract]
        DriverInformationModel GetDriverInformation();

        [OperationContract]
        ManagementSignedDriverModel GetDriverForDevice(PCIEntry entry);

        [OperationContract]
        ManagementSignedDriverModel GetDriverForDeviceLocation(string deviceLocation);

        [OperationContract]
        RegistryVideoDeviceModel GetRegistryInformationForDevice(PCIEntry entry);

        [OperationContract]
        ManagementMotherboardModel GetMotherboard();
    }
}
