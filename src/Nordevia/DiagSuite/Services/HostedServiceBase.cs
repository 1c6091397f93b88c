using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;

using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Hosts this object as the network endpoint and forwards calls to a wrapped TService,
    /// broadcasting watched-value changes to registered clients.
    /// </summary>
    public class HostedServiceBase<TService> : IDisposable
        where TService : IService, IDisposable
    {
        protected bool _isDisposed;
        private TService _serviceInstance;
        private readonly List<IServiceUpdated> _callbacksList = new List<IServiceUpdated>();
        private readonly Dictionary<string, object> _proxiedObjects = new Dictionary<string, object>();
        private readonly PropertyChangedHostProxy _propertyChangedProxy;
        private readonly object _proxyLock = new object();

        /// <summary>
        /// Create an instance of a hosted service
        /// </summary>
        /// <param name="host">The hostname where this instance is running</param>
        /// <param name="port">The port that this instance is hosting on</param>
        /// <param name="serviceName">The service's WCF name</param>
        public HostedServiceBase(string host, int port, string serviceName)
        {
            Host = host;
            Port = port;
            ServiceName = serviceName;
            _propertyChangedProxy = new PropertyChangedHostProxy();
            _propertyChangedProxy.PropertyChanged += OnProxyObjectPropertyChanged;
        }

        ~HostedServiceBase()
        {
            // false leaves managed members untouched, since they may already be finalized; only
            // the flag is set.
            Dispose(false);
        }

        /// <summary>
        /// The mode of this class - full, discoverable, or discovery
        /// </summary>
        public ServiceMode ServiceMode => ServiceMode.Server;

        /// <summary>
        /// The hostname where this instance is running
        /// </summary>
        public string Host { get; }

        /// <summary>
        /// The port that this instance is hosting on
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// The WCF service's name
        /// </summary>
        public string ServiceName { get; }

        public HostedService<TService> HostedService { get; private set; }
        
        /// <summary>
        /// Register the calling client for callbacks
        /// </summary>
        public void Register()
        {
            DoHostedOperation(instance =>
            {
                // OperationContext.Current is null outside a WCF call, so nothing is registered
                // then.
                var callback = OperationContext.Current?.GetCallbackChannel<IServiceUpdated>();
                lock (_proxyLock)
                {
                    // Repeat registration by the same client is ignored, so it is never notified
                    // twice per change.
                    if (callback != null && !_callbacksList.Contains(callback))
                    {
                        _callbacksList.Add(callback);
                    }
                }
            });
        }

        /// <summary>
        /// Start hosting this service
        /// </summary>
        /// <param name="self">This object, passed as a constructor parameter</param>
        /// <param name="serviceInstance">An instance of this service as a TService</param>
        protected void BeginHosting(TService self, TService serviceInstance)
        {
            _serviceInstance = serviceInstance;
            // The host receives self, not serviceInstance, so client calls land on this wrapper
            // and reach the instance through DoHostedOperation.
            HostedService = new HostedService<TService>(Host, Port, ServiceName, self, null);
        }

        /// <summary>
        /// Perform an operation on the service instance we're wrapping and convert any unhandled exceptions to FaultExceptions for WCF
        /// </summary>
        /// <param name="action">The action to perform</param>
        protected void DoHostedOperation(Action<TService> action)
        {
            DoHostedOperation(instance =>
            {
                action(instance);
                // The result is discarded; false only gives the Func overload something to return.
                return false;
            });
        }

        /// <summary>
        /// Perform an operation on the service instance we're wrapping and convert any unhandled exceptions to FaultExceptions for WCF
        /// </summary>
        /// <typeparam name="T">The type returned from the operation</typeparam>
        /// <param name="action">The action to perform</param>
        /// <returns>Returns a value of type "T"</returns>
        protected T DoHostedOperation<T>(Func<TService, T> action)
        {
            try
            {
                // _serviceInstance stays default until BeginHosting runs.
                return action(_serviceInstance);
            }
            catch (Exception ex)
            {
                // Every exception, including ones thrown inside the action, reaches the client as
                // a typed fault carrying the original message.
                throw new FaultException<DiagnosticSuiteFault>(new DiagnosticSuiteFault(ex), ex.Message);
            }
        }

        /// <summary>
        /// Add an object to the proxy store
        /// </summary>
        /// <param name="name">The name of the object in the store</param>
        /// <param name="value">The value of the object with name "name" in the store</param>
        protected void AddProxiedObject(string name, object value)
        {
            // Duplicates are rejected before anything changes, keeping the store and the watch
            // list in step.
            if (_proxiedObjects.ContainsKey(name))
            {
                throw new InvalidOperationException("Store already has a proxied object of the same name");
            }
            _proxiedObjects.Add(name, value);
            _propertyChangedProxy.AddToWatchList(name, value);
        }

        /// <summary>
        /// Retrieve an object value from the store
        /// </summary>
        /// <typeparam name="T">The type that the stored value should be</typeparam>
        /// <param name="name">The identifier for the stored value</param>
        /// <returns>Returns the stored value, if it's of type "T"</returns>
        protected T GetProxiedObject<T>(string name)
        {
            if (_proxiedObjects.TryGetValue(name, out var value))
            {
                // A stored null fails this test for any T, so a null value throws here rather than
                // being returned.
                if (!(value is T))
                {
                    throw new InvalidOperationException("Value in the store is of the incorrect type");
                }
                return (T)value;
            }
            throw new InvalidOperationException("Could not find named proxied object in the store");
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so the host and instance are disposed at most once.
            if (_isDisposed)
            {
                return;
            }
            
            if (disposing)
            {
                // Both are null if BeginHosting never ran.
                HostedService?.Dispose();
                _serviceInstance?.Dispose();
                // Stops the proxy calling back into a disposed object.
                _propertyChangedProxy.PropertyChanged -= OnProxyObjectPropertyChanged;
            }

            _isDisposed = true;
        }
        
        private void OnProxyObjectPropertyChanged(object sender, RemotePropertyChangedEventArgs e)
        {
            // Shares the lock with Register, so a client registering mid-broadcast waits instead
            // of altering the list being enumerated.
            lock (_proxyLock)
            {
                // Failing clients are collected and removed after the loop, because changing
                // _callbacksList while enumerating it would throw; one failure does not stop the
                // rest being notified.
                var callbackRemovals = new List<IServiceUpdated>();
                foreach (var callback in _callbacksList)
                {
                    try
                    {
                        callback.OnPropertyUpdated(e.PropertyPath, e.NewValue);
                    }
                    catch
                    {
                        Trace.WriteLine("Callback is invalid");
                        callbackRemovals.Add(callback);
                    }
                }
                callbackRemovals.ForEach(callback => { _callbacksList.Remove(callback); });
            }
        }
    }
}
