/*
 * Exposes hardware queries and monitoring settings as a WCF service by wrapping a
 * LocalHardwareService built from the given inspectors, counters, RGB system and hardware monitor.
 * Four results are computed once in the constructor and stored under string keys: the PCI device
 * list, the PCI device tree, the hardware tree and the CPU monitor list. Their getters return
 * those stored objects. Every other member, including the property getters, forwards to the local
 * object through DoHostedOperation on each call.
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
	/// One instance serves all clients, and calls may run on it concurrently. Calls are not
	/// marshalled onto the synchronization context of the thread that opened the host, and
	/// exception details are returned to clients in faults.
	/// </summary>
	[ServiceBehavior
	(
		InstanceContextMode = InstanceContextMode.Single,
		ConcurrencyMode = ConcurrencyMode.Multiple,
		UseSynchronizationContext = false,
		IncludeExceptionDetailInFaults = true
	)]
	public class HostedHardwareService : HostedServiceBase<IHardwareService>, IHardwareService
	{
		/// <summary>
		/// The dependencies are handed only to LocalHardwareService; this class keeps no reference
		/// to them.
		/// </summary>
		public HostedHardwareService
		(
			string host,
			int port,
			ISystemService systemService,
			IVideoWallService videoWallService,
			IHardwareInformationService hardwareInformationService,
			IPCIInspector pciInspector,
			ICardInspector cardInspector,
			IRgbCounters rgbCounters,
			IRgbSystem rgbSystem,
			IHardwareMonitor hardwareMonitor
		)
			: base( host, port, "Hardware" )
		{
			var localServiceObject = new LocalHardwareService
			(
				systemService,
				videoWallService,
				hardwareInformationService,
				pciInspector,
				cardInspector,
				rgbCounters,
				rgbSystem,
				hardwareMonitor
			);
			// This must come before the AddProxiedObject calls below, since each of their values
			// is produced by a DoHostedOperation call.
			BeginHosting( this, localServiceObject );

			// Each value registered here is computed once, when the service is built. A later
			// change on the hardware side is not seen by GetDevices unless the stored object
			// itself changes.
			AddProxiedObject
			(
				"Devices",
				DoHostedOperation( instance => instance.GetDevices() )
			);

			// The key is "DeviceTree" while the method is GetPCIDeviceTree, and GetPCIDeviceTree
			// must look it up by exactly this string.
			AddProxiedObject
			(
				"DeviceTree",
				DoHostedOperation( instance => instance.GetPCIDeviceTree() )
			);

			AddProxiedObject
            (
                "HardwareTree",
                DoHostedOperation( instance => instance.GetHardwareTree() )
            );

			// The CPU list is cached here, while the GPU, JALNOVIO, Vision and chassis monitors
			// are fetched per call.
			AddProxiedObject
			(
				"HardwareMonitorCPUs",
				DoHostedOperation( instance => instance.GetHardwareMonitorCPUs() )
			);
		}

		/// <summary>
		/// None of the four properties is cached. Each get runs a DoHostedOperation call and
		/// returns what the local instance holds at that moment.
		/// </summary>
		public ICardInspector CardInspector
		{
			get
			{
				return DoHostedOperation( instance => instance.CardInspector );
			}
		}

		public List<IRgbInput> RgbInputs
		{
			get
			{
				return DoHostedOperation( instance => instance.RgbInputs );
			}
		}

		public IHardwareMonitor HardwareMonitor
		{
			get
			{
				return DoHostedOperation( instance => instance.HardwareMonitor );
			}
		}

		public IRgbCounters RgbCounters
		{
			get
			{
				return DoHostedOperation( instance => instance.RgbCounters );
			}
		}

		/// <summary>
		/// Returns the list stored under "Devices" at construction, without querying the local
		/// service.
		/// </summary>
		public List<PCIEntry> GetDevices()
		{
			return GetProxiedObject<List<PCIEntry>>( "Devices" );
		}

		public PCIDeviceModel GetPCIDeviceTree()
		{
			return GetProxiedObject<PCIDeviceModel>( "DeviceTree" );
		}

		public HardwareTreeModel GetHardwareTree()
		{
			return GetProxiedObject<HardwareTreeModel>( "HardwareTree" );
		}

		/// <summary>
		/// The device index and counter name are passed through unchecked. Any validation, and the
		/// meaning of a null result from GetCounterValue, belongs to the local service.
		/// </summary>
		public bool GetHasCounter( int deviceIndex, string counterName )
		{
			return DoHostedOperation( instance => instance.GetHasCounter( deviceIndex, counterName ) );
		}

		public uint? GetCounterValue( int deviceIndex, string counterName )
		{
			return DoHostedOperation( instance => instance.GetCounterValue( deviceIndex, counterName ) );
		}

		public Size GetActiveWallSize()
		{
			return DoHostedOperation( instance => instance.GetActiveWallSize() );
		}

		/// <summary>
		/// The three per-device queries take the caller's list as given and return whatever list
		/// the local service builds from it.
		/// </summary>
		public List<CaptureCardInfo> GetCaptureCardInfoForDevices( List<PCIDeviceModel> devices )
		{
			return DoHostedOperation( instance => instance.GetCaptureCardInfoForDevices( devices ) );
		}

		public List<DisplayPortData> GetDisplayPortDataForDevices( List<PCIDeviceModel> devices )
		{
			return DoHostedOperation( instance => instance.GetDisplayPortDataForDevices( devices ) );
		}

		public List<VideoWallScreenModel> GetScreensForDevices( List<PCIDeviceModel> devices )
		{
			return DoHostedOperation( instance => instance.GetScreensForDevices( devices ) );
		}

		/// <summary>
		/// Takes a list of devices but returns a single JALNOVIOCardInfo, so the local service decides
		/// which device is used.
		/// </summary>
		public JALNOVIOCardInfo GetJalnovioCardInfoForDevice( List<PCIDeviceModel> devices )
		{
			return DoHostedOperation( instance => instance.GetJalnovioCardInfoForDevice( devices ) );
		}

		public ProxyRgbInput GetRgbCaptureForInput( int index )
		{
			return DoHostedOperation( instance => instance.GetRgbCaptureForInput( index ) );
		}

		public SupportedPlatform GetPlatform()
		{
			return DoHostedOperation( instance => instance.GetPlatform() );
		}

		/// <summary>
		/// Unlike the GPU, JALNOVIO and Vision monitors, which are queried on each call for the given
		/// locations, the CPU list is the object captured at construction.
		/// </summary>
		public List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs()
		{
			return GetProxiedObject<List<ProxyHardwareMonitorCPU>>( "HardwareMonitorCPUs" );
		}

		/// <summary>
		/// Queried on every call for the given PCI locations, so different location lists can yield
		/// different monitors.
		/// </summary>
		public ProxyHardwareMonitorGPU GetHardwareMonitorGPU( List<HardwareMonitorPCILocation> deviceLocations )
		{
			return DoHostedOperation( instance => instance.GetHardwareMonitorGPU( deviceLocations ) );
		}

		public ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO( List<HardwareMonitorPCILocation> deviceLocations )
		{
			return DoHostedOperation( instance => instance.GetHardwareMonitorJALNOVIO( deviceLocations ) );
		}

		public ProxyHardwareMonitorVision GetHardwareMonitorVision( List<HardwareMonitorPCILocation> deviceLocations )
		{
			return DoHostedOperation( instance => instance.GetHardwareMonitorVision( deviceLocations ) );
		}

		public ProxyHardwareMonitorChassis GetHardwareMonitorChassis( int index )
		{
			return DoHostedOperation( instance => instance.GetHardwareMonitorChassis( index ) );
		}

		/// <summary>
		/// The five GetRefreshRate overloads differ only in the parameter enum type, which the
		/// compiler uses to pick one. For example, a CpuParameter argument selects the CpuParameter
		/// overload, and all of them forward unchanged.
		/// </summary>
		public TimeSpan GetRefreshRate( ChassisParameter parameter )
		{
			return DoHostedOperation( instance => instance.GetRefreshRate( parameter ) );
		}

		public TimeSpan GetRefreshRate( CpuParameter parameter )
		{
			return DoHostedOperation( instance => instance.GetRefreshRate( parameter ) );
		}

		public TimeSpan GetRefreshRate( GpuParameter parameter )
		{
			return DoHostedOperation( instance => instance.GetRefreshRate( parameter ) );
		}

		public TimeSpan GetRefreshRate( VisionParameter parameter )
		{
			return DoHostedOperation( instance => instance.GetRefreshRate( parameter ) );
		}

		public TimeSpan GetRefreshRate( JalnovioParameter parameter )
		{
			return DoHostedOperation( instance => instance.GetRefreshRate( parameter ) );
		}

		/// <summary>
		/// The setters mirror the getters one for one. A TimeSpan set here for a given parameter
		/// type is forwarded to the matching local overload.
		/// </summary>
		public void SetRefreshRate( ChassisParameter parameter, TimeSpan newValue )
		{
			DoHostedOperation( instance => instance.SetRefreshRate( parameter, newValue ) );
		}

		public void SetRefreshRate( CpuParameter parameter, TimeSpan newValue )
		{
			DoHostedOperation( instance => instance.SetRefreshRate( parameter, newValue ) );
		}

		public void SetRefreshRate( GpuParameter parameter, TimeSpan newValue )
		{
			DoHostedOperation( instance => instance.SetRefreshRate( parameter, newValue ) );
		}

		public void SetRefreshRate( VisionParameter parameter, TimeSpan newValue )
		{
			DoHostedOperation( instance => instance.SetRefreshRate( parameter, newValue ) );
		}

		public void SetRefreshRate( JalnovioParameter parameter, TimeSpan newValue )
		{
			DoHostedOperation( instance => instance.SetRefreshRate( parameter, newValue ) );
		}

		/// <summary>
		/// Query rates are plain ints, unlike the TimeSpan refresh rates. Each getter and setter
		/// pair forwards directly, and nothing is stored here.
		/// </summary>
		public int GetInputQueryRate()
		{
			return DoHostedOperation( instance => instance.GetInputQueryRate() );
		}

		public int GetOutputQueryRate()
		{
			return DoHostedOperation( instance => instance.GetOutputQueryRate() );
		}

		public int GetJALNOVIOQueryRate()
		{
			return DoHostedOperation( instance => instance.GetJALNOVIOQueryRate() );
		}

		public void SetInputQueryRate( int newValue )
		{
			DoHostedOperation( instance => instance.SetInputQueryRate( newValue ) );
		}

		public void SetOutputQueryRate( int newValue )
		{
			DoHostedOperation( instance => instance.SetOutputQueryRate( newValue ) );
		}

		public void SetJalnovioQueryRate( int newValue )
		{
			DoHostedOperation( instance => instance.SetJalnovioQueryRate( newValue ) );
		}
	}
}
