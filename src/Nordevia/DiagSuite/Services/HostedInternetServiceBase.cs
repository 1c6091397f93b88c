/*
 * Base for self-hosted services: passes host, port and service name straight to RemoteServiceBase
 * and always reports the InternetServer mode.
 */
using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.Services
{
    public class HostedInternetServiceBase<TService> : RemoteServiceBase<TService>
    {
        public HostedInternetServiceBase(string host, int port, string serviceName)
            : base(host, port, serviceName) { }


        public override ServiceMode ServiceMode { get { return ServiceMode.InternetServer; } }
    }
}
