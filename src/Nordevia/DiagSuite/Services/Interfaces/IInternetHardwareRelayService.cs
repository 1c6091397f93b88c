using System.ServiceModel;
using Nordevia.DiagSuite.Models;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// The hardware contract as served through an internet relay. A server announces itself to the
    /// relay, a client authenticates against an announced id, and the relay asks the announced
    /// server, through this same contract as callback, to verify the passcode.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IInternetHardwareRelayService))]
    public interface IInternetHardwareRelayService : IHardwareService, IServiceUpdated
    {
        [OperationContract]
        bool Authenticate(string id, string passcode);

        [OperationContract]
        bool VerifyPasscode(string passcode);

        [OperationContract]
        RelayAssignedInfo Announce(string id);
    }
}
