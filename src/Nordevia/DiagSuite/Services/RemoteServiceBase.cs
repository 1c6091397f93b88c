/*
 * Shared base for the remote service clients. It owns the RemoteService channel, acts as the
 * duplex callback target for property updates, and caches named results from the remote side.
 * GetProxiedObject fetches a value once per name, stores it and registers it with the
 * property-change proxy. OnPropertyUpdated passes pushed updates to that same proxy.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// With ConcurrencyMode.Multiple and no synchronization context, callbacks such as
    /// OnPropertyUpdated can run concurrently on WCF threads rather than on a UI thread.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple,
                      UseSynchronizationContext = false,
                      IncludeExceptionDetailInFaults = true)]
    public class RemoteServiceBase<TService> : IService, IServiceUpdated
    {
        protected bool _isDisposed;
        private readonly PropertyChangedClientProxy _propertyChangedProxy;

        private readonly Dictionary<string, object> _proxiedObjects = new Dictionary<string, object>();

        public RemoteServiceBase(string host, int port, string serviceName)
        {
            // Created before the channel, so the proxy already exists when this object is handed
            // over as the callback target.
            _propertyChangedProxy = new PropertyChangedClientProxy();

            this.RemoteService = new RemoteService<TService>(host, port, serviceName, this);
        }

        ~RemoteServiceBase()
        {
            this.Dispose(false);
        }

        public virtual ServiceMode ServiceMode
        {
            get
            {
                return ServiceMode.Client;
            }
        }

        public RemoteService<TService> RemoteService { get; }

        public void OnPropertyUpdated(string path, object newValue)
        {
            _propertyChangedProxy.UpdatedProperty(path, newValue);
        }

        /// <summary>
        /// Example: a first call with "Platform" makes one remote call and stores the result, and a
        /// later call with "Platform" but a different T throws InvalidOperationException. A stored
        /// null fails the is T check, so a repeat lookup of that name throws as well.
        /// </summary>
        public T GetProxiedObject<T>(string name, Func<TService, T> action)
        {
            object value;

            if (_proxiedObjects.TryGetValue(name, out value))
            {
                if (!(value is T))
                {
                    throw new InvalidOperationException("Value in the store is of the incorrect type");
                }

                return (T)value;
            }
            else
            {
                var remoteService = RemoteService;

                T remoteObject;

                remoteObject = remoteService.DoRemoteOperation(action);

                _proxiedObjects.Add(name, remoteObject);
                _propertyChangedProxy.AddToWatchedList(name, remoteObject);

                return remoteObject;
            }
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Only the channel wrapper is released, and only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                this.RemoteService?.Dispose();
            }

            _isDisposed = true;
        }
    }
}
