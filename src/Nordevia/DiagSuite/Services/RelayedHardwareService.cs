/*
 * Relays authentication between remote servers and clients over WCF. A server calls Announce with
 * an id, and its duplex callback channel is stored in a static map that every session shares. A
 * client then calls Authenticate with that id and a passcode, and the relay forwards the passcode
 * to the announcing server through the stored channel. The host/port constructor hosts the
 * service, and Dispose releases that host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;

using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;
using Nordevia.RGBCounts;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;
using SDK.RGBEasy;

namespace Nordevia.DiagSuite.Services
{
	/// <summary>
	/// PerSession gives each client session its own instance, which is why the announced channels
	/// live in a static field rather than per instance.
	/// </summary>
	[ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.PerSession,
	                          AddressFilterMode = AddressFilterMode.Any,
	                          IncludeExceptionDetailInFaults = true)]
	public class RelayedHardwareService :
		IInternetHardwareRelayService,
		IHardwareService
	{
		/// <summary>
		/// Set once cleanup has run, so repeated Dispose calls do nothing.
		/// </summary>
		protected bool _isDisposed;

		/// <summary>
		/// Stays null for instances made with the parameterless constructor; Dispose uses ?. to
		/// allow for that.
		/// </summary>
		private HostedService<IInternetHardwareRelayService> _hosted;

		public RelayedHardwareService()
		{
		}

		/// <summary>
		/// Hosts this service type under the name "Hardware" on the given host and port; disposing
		/// this instance disposes that host.
		/// </summary>
		public RelayedHardwareService(string host, Int32 port)
		{
			_hosted = new HostedService<IInternetHardwareRelayService>(
				host,
				port,
				"Hardware",
				null,
				typeof(RelayedHardwareService)
				);
		}

		/// <summary>
		/// Passes false so the finalizer never touches _hosted, which may already have been
		/// finalized.
		/// </summary>
		~RelayedHardwareService()
		{
			Dispose(false);
		}

		#region Properties

		public ServiceMode ServiceMode
		{
			get
			{
				return ServiceMode.InternetRelay;
			}
		}

		public ICardInspector CardInspector
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public List<IRgbInput> RgbInputs
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public IHardwareMonitor HardwareMonitor
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public IRgbCounters RgbCounters
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Reads the channel under the lock but calls VerifyPasscode outside it, so a slow remote
		/// check does not block other Announce or Authenticate calls. Returns false when the id was
		/// never announced, when its channel is no longer Opened, or when the server rejects the
		/// passcode. For example, if "A" was announced and its channel then faulted, the entry is
		/// removed here and false is returned. Exceptions thrown by the remote call are not caught.
		/// </summary>
		public Boolean Authenticate(
			String id,
			String passcode
			)
		{
			IInternetHardwareRelayService channel = null;
			lock (_callbacks)
			{
				// A server that has gone away is forgotten rather than asked.
				if (_callbacks.TryGetValue(id, out channel) && ((ICommunicationObject)channel).State != CommunicationState.Opened)
				{
					_callbacks.Remove(id);
					channel = null;
				}
			}

			if (channel != null)
			{
				if (channel.VerifyPasscode(passcode))
				{
					Console.WriteLine($"Authenticated: {id}");
					return (true);
				}
			}

			Console.WriteLine($"Couldnt authenticate: {id}");
			return (false);
		}

		/// <summary>
		/// The relay has no passcode of its own; passcodes are checked only by the announcing
		/// server, through the callback in Authenticate.
		/// </summary>
		public Boolean VerifyPasscode(String passcode)
		{
			throw new InvalidOperationException("Service is configured as a relay and therefor cannot verify a passcode.");
		}

		/// <summary>
		/// Registers the calling server's callback channel under id and returns the id back in a
		/// RelayAssignedInfo.
		/// </summary>
		public RelayAssignedInfo Announce(String id)
		{
			Console.WriteLine($"Announced: {id}");

			// Getting a new announce, grab the callback channel and save it off, unless another
			// server that is still connected holds the id
			var channel = OperationContext.Current.GetCallbackChannel<IInternetHardwareRelayService>();
			// The check and the store happen under one lock, so two servers announcing the same id
			// at once cannot both succeed.
			lock (_callbacks)
			{
				// The same channel may announce again, and a holder whose channel is closed or
				// faulted is replaced. Only a different channel that is still Opened causes a
				// rejection.
				if (_callbacks.TryGetValue(id, out var current) && current != channel && ((ICommunicationObject)current).State == CommunicationState.Opened)
				{
					throw new InvalidOperationException($"The id {id} is already announced by another server.");
				}

				// The indexer overwrites any existing entry, so a stale channel for this id is
				// replaced.
				_callbacks[id] = channel;
			}

			return (new RelayAssignedInfo(id));
		}

		public void Register()
		{
			throw new NotImplementedException();
		}


		public List<PCIEntry> GetDevices()
		{
			throw new NotImplementedException();
		}

		public PCIDeviceModel GetPCIDeviceTree()
		{
			throw new NotImplementedException();
		}

		public HardwareTreeModel GetHardwareTree()
		{
			throw new NotImplementedException();
		}

		public Boolean GetHasCounter(
			Int32 deviceIndex,
			String counterName
			)
		{
			throw new NotImplementedException();
		}

		public UInt32? GetCounterValue(
			Int32 deviceIndex,
			String counterName
			)
		{
			throw new NotImplementedException();
		}

		public Size GetActiveWallSize()
		{
			throw new NotImplementedException();
		}

		public List<CaptureCardInfo> GetCaptureCardInfoForDevices(
			List<PCIDeviceModel> devices
			)
		{
			throw new NotImplementedException();
		}

		public List<DisplayPortData> GetDisplayPortDataForDevices(
			List<PCIDeviceModel> devices
			)
		{
			throw new NotImplementedException();
		}

		public List<VideoWallScreenModel> GetScreensForDevices(
			List<PCIDeviceModel> devices
			)
		{
			throw new NotImplementedException();
		}

		public JALNOVIOCardInfo GetJalnovioCardInfoForDevice(List<PCIDeviceModel> devices)
		{
			throw new NotImplementedException();
		}

		public ProxyRgbInput GetRgbCaptureForInput(Int32 index)
		{
			throw new NotImplementedException();
		}


		public SupportedPlatform GetPlatform()
		{
			throw new NotImplementedException();
		}


		//
		// Hardware monitor - CPU
		//
		public List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs()
		{
			throw new NotImplementedException();
		}

		//
		// Hardware monitor - GPU
		//
		public ProxyHardwareMonitorGPU GetHardwareMonitorGPU(List<HardwareMonitorPCILocation> deviceLocations)
		{
			throw new NotImplementedException();
		}

		public ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO(List<HardwareMonitorPCILocation> deviceLocations)
		{
			throw new NotImplementedException();
		}

		public ProxyHardwareMonitorVision GetHardwareMonitorVision(List<HardwareMonitorPCILocation> deviceLocations)
		{
			throw new NotImplementedException();
		}

		public ProxyHardwareMonitorChassis GetHardwareMonitorChassis(Int32 index)
		{
			throw new NotImplementedException();
		}

		public TimeSpan GetRefreshRate(ChassisParameter parameter)
		{
			throw new NotImplementedException();
		}

		public TimeSpan GetRefreshRate(CpuParameter parameter)
		{
			throw new NotImplementedException();
		}

		public TimeSpan GetRefreshRate(GpuParameter parameter)
		{
			throw new NotImplementedException();
		}

		public TimeSpan GetRefreshRate(VisionParameter parameter)
		{
			throw new NotImplementedException();
		}

		public TimeSpan GetRefreshRate(JalnovioParameter parameter)
		{
			throw new NotImplementedException();
		}

		public void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue)
		{
			throw new NotImplementedException();
		}

		public void SetRefreshRate(CpuParameter parameter, TimeSpan newValue)
		{
			throw new NotImplementedException();
		}

		public void SetRefreshRate(GpuParameter parameter, TimeSpan newValue)
		{
			throw new NotImplementedException();
		}

		public void SetRefreshRate(VisionParameter parameter, TimeSpan newValue)
		{
			throw new NotImplementedException();
		}

		public void SetRefreshRate(JalnovioParameter parameter, TimeSpan newValue)
		{
			throw new NotImplementedException();
		}


		//
		// RGBCounts
		//
		public Int32 GetInputQueryRate()
		{
			throw new NotImplementedException();
		}

		public Int32 GetOutputQueryRate()
		{
			throw new NotImplementedException();
		}

		public Int32 GetJALNOVIOQueryRate()
		{
			throw new NotImplementedException();
		}

		public void SetInputQueryRate(Int32 newValue)
		{
			throw new NotImplementedException();
		}

		public void SetOutputQueryRate(Int32 newValue)
		{
			throw new NotImplementedException();
		}

		public void SetJalnovioQueryRate(Int32 newValue)
		{
			throw new NotImplementedException();
		}


		#endregion Methods


		#region ComponentModel.IDispose implementation

		/// <summary>
		/// Finalization is suppressed first, then managed resources are released through
		/// Dispose(true).
		/// </summary>
		public void Dispose()
		{
			// Object's memory will be managed by the GC.
			// Don't need to use the finalizer method.
			// Suppression prevents a redundant call to
			// the finalizer method.
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>
		/// disposing is true only from Dispose(); only then is the hosted service released. The
		/// finalizer path just marks the object disposed.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
			{
				_hosted?.Dispose();
			}

			_isDisposed = true;
		}

		#endregion ComponentModel.IDispose implementation

		/// <summary>
		/// A static map from announced id to that server's callback channel, shared by every
		/// session instance. All reads and writes lock on the dictionary itself, and entries are
		/// removed only when Authenticate finds a channel that is not Opened.
		/// </summary>
		private static readonly Dictionary<String, IInternetHardwareRelayService> _callbacks = new Dictionary<string, IInternetHardwareRelayService>();

		public void OnPropertyUpdated(string propertyName, object newValue)
		{
		}
	}
}
