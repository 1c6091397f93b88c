/*
 * Hosts a WCF service of contract T over net.tcp with Windows-authenticated, encrypted and signed
 * transport, and makes it findable through UDP discovery and announcements. The constructor builds
 * the address and binding, creates the host, adds the endpoints and opens the host. If any step
 * throws, it disposes and rethrows. Disposing aborts the host.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Discovery;

namespace Nordevia.DiagSuite.Services
{
    public class HostedService<T> : IDisposable
    {
        readonly ServiceHost _host;

        public HostedService(string host, int port, string serviceName, T serviceObject, Type serviceType = null)
        {
            try
            {
                // Setup service host
                var address = new Uri($"net.tcp://{host}:{port}/DiagnosticSuite/{serviceName}");

                // Message size and reader array length are both capped at 64 MiB, and open, send
                // and receive each time out after two minutes.
                var netTcpBinding = new NetTcpBinding()
                {
                    MaxReceivedMessageSize = 67108864,
                    ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas() { MaxArrayLength = 67108864 },
                    OpenTimeout = TimeSpan.FromMinutes(2),
                    SendTimeout = TimeSpan.FromMinutes(2),
                    ReceiveTimeout = TimeSpan.FromMinutes(2),
                    Security = new NetTcpSecurity()
                    {
                        Mode = SecurityMode.Transport,
                        Transport = new TcpTransportSecurity()
                        {
                            ClientCredentialType = TcpClientCredentialType.Windows,
                            ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign,
                        },
                        Message = new MessageSecurityOverTcp()
                        {
                            ClientCredentialType = MessageCredentialType.None,
                        },
                    },
                };

                // A supplied instance takes precedence and is used for every call; serviceType is
                // used only when no instance is given.
                if (serviceObject != null)
                {
                    _host = new ServiceHost(serviceObject, address);
                }
                else if (serviceType != null)
                {
                    _host = new ServiceHost(serviceType, address);
                }
                else
                {
                    throw new InvalidOperationException("Hosted service requires either a service object or a service type");
                }

                // Setup discoverable endpoints
                var serviceDiscoveryBehavior = new ServiceDiscoveryBehavior();
                // The announcement endpoint sends announcements over UDP, so listening clients can
                // see the service come online.
                serviceDiscoveryBehavior.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
                
                _host.Description.Behaviors.Add(serviceDiscoveryBehavior);
                // This endpoint answers UDP discovery probes from clients searching for the
                // contract.
                _host.AddServiceEndpoint(new UdpDiscoveryEndpoint());
                _host.AddServiceEndpoint(typeof(T), netTcpBinding, serviceName);


                // Opening the host starts listening on every endpoint added above, so all
                // endpoints must be added before this call.
                _host.Open();
            }
            catch
            {
                // Ensure proper cleanup in case an exception is thrown from within the constructor.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Destructor in case Dispose is never called.
        /// </summary>
        ~HostedService()
        {
            // With disposing false, nothing is torn down here.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check matters when the constructor fails before _host is assigned.
                // Abort drops connections at once instead of closing them gracefully.
                _host?.Abort();
            }
        }
    }
}
