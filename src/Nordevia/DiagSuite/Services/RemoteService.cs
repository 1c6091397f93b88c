/*
 * Wraps one WCF client channel to a named DiagnosticSuite endpoint over net.tcp. The constructor
 * builds a secured binding and picks a duplex or a plain channel factory, depending on whether a
 * callback object is given. It then creates the single channel that every DoRemoteOperation call
 * casts to the service contract. Dispose closes the channel and factory gracefully when it can and
 * aborts them otherwise; the finalizer only marks the object disposed.
 */
using System;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Because this class is not generic, its static lock is a single object shared by every
    /// RemoteService type argument.
    /// </summary>
    internal class RemoteServiceLock
    {
        public static readonly object Lock = new object();
    }

    public class RemoteService<TService> : IDisposable
    {
        private bool _isDisposed;

        public RemoteService(string host, int port, string serviceName, IServiceUpdated updatedCallback = null)
        {
            try
            {
                this.Host = host;
                this.Port = port;

                // Example: serviceName "Hardware" gives the path
                // /DiagnosticSuite/Hardware/Hardware, with the name appearing twice.
                var endpointAddress = new EndpointAddress($"net.tcp://{host}:{port}/DiagnosticSuite/{serviceName}/{serviceName}");

                // Messages and arrays up to 64 MiB (67,108,864 bytes) are accepted, and open, send
                // and receive each time out after two minutes. Transport security with Windows
                // credentials encrypts and signs the traffic; the Message settings do not apply
                // while Mode is Transport.
                var tcpBinding = new NetTcpBinding()
                {
                    MaxReceivedMessageSize = 1024 * 1024 * 64,
                    ReaderQuotas = new XmlDictionaryReaderQuotas()
                    {
                        MaxArrayLength = 1024 * 1024 * 64,
                    },
                    OpenTimeout = TimeSpan.FromMinutes(2),
                    SendTimeout = TimeSpan.FromMinutes(2),
                    ReceiveTimeout = TimeSpan.FromMinutes(2),
                    Security = new NetTcpSecurity()
                    {
                        Mode = SecurityMode.Transport,

                        Transport = new TcpTransportSecurity()
                        {
                            ClientCredentialType = TcpClientCredentialType.Windows,

                            ProtectionLevel = ProtectionLevel.EncryptAndSign,
                        },

                        Message = new MessageSecurityOverTcp()
                        {
                            ClientCredentialType = MessageCredentialType.None
                        }
                    }
                };

                // With a callback, the duplex factory routes server-to-client calls to
                // updatedCallback through InstanceContext; RemoteServiceBase always passes itself
                // here.
                if (updatedCallback != null)
                {
                    this.InstanceContext = new InstanceContext(updatedCallback);
                    this.ChannelFactory = new DuplexChannelFactory<TService>(InstanceContext, tcpBinding, endpointAddress);
                }
                else
                {
                    this.InstanceContext = null;
                    this.ChannelFactory = new ChannelFactory<TService>(tcpBinding, endpointAddress);
                }

                // The created proxy implements both TService and IClientChannel, which lets
                // DoRemoteOperation cast it back to TService and lets Dispose close it.
                this.CurrentChannel = (IClientChannel)ChannelFactory.CreateChannel();
            }
            catch
            {
                // Releases whatever was created before the failure, since the null-conditional
                // calls in Dispose(bool) cope with a missing channel or factory. The bare throw
                // then rethrows the original exception.
                this.Dispose();

                throw;
            }
        }

        /// <summary>
        /// Passes false, so only the flag is set and the channel and factory are not touched from
        /// the finalizer.
        /// </summary>
        ~RemoteService()
        {
            this.Dispose(false);
        }

        public InstanceContext InstanceContext { get; }
        public ChannelFactory<TService> ChannelFactory { get; }
        public IClientChannel CurrentChannel { get; }
        public string Host { get; }
        public int Port { get; }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Void operations are wrapped into the generic overload, and its true result is discarded.
        /// </summary>
        public void DoRemoteOperation(Action<TService> action)
        {
            DoRemoteOperation(service =>
            {
                action(service);
                return true;
            });
        }

        /// <summary>
        /// There is no retry or reconnect: the one channel is used for every call, and anything the
        /// remote call throws reaches the caller unchanged.
        /// </summary>
        public T DoRemoteOperation<T>(Func<TService, T> action)
        {
            return action((TService)this.CurrentChannel);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                try
                {
                    // A faulted channel throws on Close, so it is aborted instead; any other state
                    // gets a graceful Close.
                    if (this.CurrentChannel != null && this.CurrentChannel.State != CommunicationState.Faulted)
                    {
                        this.CurrentChannel.Close();
                    }
                    else
                    {
                        this.CurrentChannel?.Abort();
                    }

                    this.ChannelFactory?.Close();
                }
                catch
                {
                    // If closing fails, both objects are aborted and the exception is not
                    // rethrown, so Dispose does not throw from here.
                    this.CurrentChannel?.Abort();
                    this.ChannelFactory?.Abort();
                }
            }

            // Set even when disposing is false or closing failed, so every later Dispose call
            // returns at once.
            _isDisposed = true;
        }
    }
}
