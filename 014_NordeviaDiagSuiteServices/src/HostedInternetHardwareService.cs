using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.RGBCounts;
using Nordevia.CardQuery;
using SDK.HWMonitorEasy;
using System;
using Nordevia.PCIConfig;
using SDK.RGBEasy;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Hosted hardware service. This is for self hosting a service on this machine.
    /// </summary>
    public class HostedInternetHardwareService : HostedInternetServiceBase<IInternetHardwareRelayService>, IInternetHardwareRelayService
    {
        public HostedInternetHardwareService(string host, int port)
            : base(host, port, "Hardware") { }


        public bool Authenticate(string id, string passcode)
        {
            throw new InvalidOperationException("Service is configured as a server and therefor cannot authenticate a connection.");
        }


        public bool VerifyPasscode(string passcode)
        {
            return true;
        }


        public RelayAssignedInfo Announce(string id)
        {
            return RemoteService.DoRemoteOperation<RelayAssignedInfo>(service => service.Announce(id));
        }
    }
}
