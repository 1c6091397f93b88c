using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.Services
{
    public class HostedInternetServiceBase<TService> : RemoteServiceBase<TService>
    {
        public HostedInternetServiceBase(string host, int port, string serviceType)
            : base(host, port, serviceType) { }


        public override ServiceMode ServiceMode { get { return ServiceMode.InternetServer; } }
    }
}
