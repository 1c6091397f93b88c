/*
 * Client-side implementation of the hardware service that talks to a remote host over the base
 * class's WCF channel. The four members that would hand out local objects (card inspector, RGB
 * input list, hardware monitor, RGB counters) throw instead of crossing the wire. Five getters go
 * through GetProxiedObject: their first result is fetched once, kept under a fixed name and
 * returned on every later call. All other methods make a fresh round trip each time. Register
 * fills three of those cached entries before telling the remote service to register.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;
using Nordevia.RGBCounts;
using SDK.HWMonitorManaged;
using IRgbInput = SDK.RGBEasy.IRgbInput;

namespace Nordevia.DiagSuite.Services
{
    public class RemoteHardwareService : RemoteServiceBase<IHardwareService>, IHardwareService
    {
        public RemoteHardwareService(string host, int port)
            : base(host, port, "Hardware")
        {
        }

        /// <summary>
        /// Always throws InvalidOperationException on this client, so a caller holding an
        /// IHardwareService that may be remote has to avoid this property or catch the exception.
        /// </summary>
        public ICardInspector CardInspector
        {
            get
            {
                throw new InvalidOperationException("Cannot get card inspector from a remote service");
            }
        }

        /// <summary>
        /// Throws like the other local-only properties; a single input is reachable through
        /// GetRgbCaptureForInput instead.
        /// </summary>
        public List<IRgbInput> RgbInputs
        {
            get
            {
                throw new InvalidOperationException("Cannot get full list of input information from a remote service");
            }
        }

        /// <summary>
        /// Throws; the remote monitor data is reached through the GetHardwareMonitor methods below.
        /// </summary>
        public SDK.HWMonitorEasy.IHardwareMonitor HardwareMonitor
        {
            get
            {
                throw new InvalidOperationException("Cannot get hardware monitor from a remote service");
            }
        }

        /// <summary>
        /// Throws; individual counters are read with GetHasCounter and GetCounterValue.
        /// </summary>
        public IRgbCounters RgbCounters
        {
            get
            {
                throw new InvalidOperationException("Cannot get RGB counters from a remote service");
            }
        }

        /// <summary>
        /// The three getters store "Devices", "DeviceTree" and "HardwareTree" in the cache before
        /// the remote Register call. Later calls to those getters then return the stored objects
        /// with no further round trip. A second Register finds them cached and only repeats the
        /// remote call.
        /// </summary>
        public void Register()
        {
            var remoteService = RemoteService;

            //Call these methods so it comes down the put as the proxied objects

            GetDevices();
            GetPCIDeviceTree();
            GetHardwareTree();

            remoteService.DoRemoteOperation(service => service.Register());
        }

        /// <summary>
        /// Cached under "Devices": the first call asks the remote service, and later calls return
        /// that same list object without contacting the remote side.
        /// </summary>
        public List<PCIEntry> GetDevices()
        {
            return GetProxiedObject("Devices",
                                    service => service.GetDevices());
        }

        /// <summary>
        /// Cached under the key "DeviceTree", which differs from the method name. Reusing that key
        /// for a getter of another type would make GetProxiedObject throw
        /// InvalidOperationException.
        /// </summary>
        public PCIDeviceModel GetPCIDeviceTree()
        {
            return GetProxiedObject("DeviceTree",
                                    service => service.GetPCIDeviceTree());
        }

        /// <summary>
        /// Cached under "HardwareTree", with the same once-only fetch as GetDevices.
        /// </summary>
        public HardwareTreeModel GetHardwareTree()
        {
            return GetProxiedObject("HardwareTree",
                                    service => service.GetHardwareTree());
        }

        /// <summary>
        /// Not cached: each query asks the remote host again for the given device index and counter
        /// name.
        /// </summary>
        public bool GetHasCounter(int deviceIndex, string counterName)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetHasCounter(deviceIndex, counterName); });
        }

        /// <summary>
        /// The nullable result is passed through as received, so callers must handle null as well
        /// as a number.
        /// </summary>
        public uint? GetCounterValue(int deviceIndex, string counterName)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetCounterValue(deviceIndex, counterName); });
        }

        public Size GetActiveWallSize()
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetActiveWallSize(); });
        }

        /// <summary>
        /// The device list is sent as the argument and the result is not cached, so repeated calls
        /// with the same list each cost a round trip.
        /// </summary>
        public List<CaptureCardInfo> GetCaptureCardInfoForDevices(List<PCIDeviceModel> devices)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetCaptureCardInfoForDevices(devices); });
        }

        public List<DisplayPortData> GetDisplayPortDataForDevices(List<PCIDeviceModel> devices)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetDisplayPortDataForDevices(devices); });
        }

        public List<VideoWallScreenModel> GetScreensForDevices(List<PCIDeviceModel> devices)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetScreensForDevices(devices); });
        }

        public JALNOVIOCardInfo GetJalnovioCardInfoForDevice(List<PCIDeviceModel> devices)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetJalnovioCardInfoForDevice(devices); });
        }

        /// <summary>
        /// Unlike the throwing RgbInputs property, this returns one remote-side input as a
        /// ProxyRgbInput for the given index.
        /// </summary>
        public ProxyRgbInput GetRgbCaptureForInput(int index)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service => { return service.GetRgbCaptureForInput(index); });
        }

        /// <summary>
        /// Cached under "Platform", so the platform is fetched once per client instance.
        /// </summary>
        public SupportedPlatform GetPlatform()
        {
            return GetProxiedObject("Platform",
                                    service => service.GetPlatform());
        }

        /// <summary>
        /// Cached under "HardwareMonitorCPUs". The GPU, JALNOVIO, vision and chassis monitors below
        /// each take arguments and are fetched fresh on every call.
        /// </summary>
        public List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs()
        {
            return GetProxiedObject("HardwareMonitorCPUs",
                                    service => service.GetHardwareMonitorCPUs());
        }

        /// <summary>
        /// The PCI location list is forwarded as given, and the result is not cached.
        /// </summary>
        public ProxyHardwareMonitorGPU GetHardwareMonitorGPU(List<SDK.HWMonitorEasy.HardwareMonitorPCILocation> deviceLocations)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetHardwareMonitorGPU(deviceLocations); });
        }

        public ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO(List<SDK.HWMonitorEasy.HardwareMonitorPCILocation> deviceLocations)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetHardwareMonitorJALNOVIO(deviceLocations); });
        }

        public ProxyHardwareMonitorVision GetHardwareMonitorVision(List<SDK.HWMonitorEasy.HardwareMonitorPCILocation> deviceLocations)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetHardwareMonitorVision(deviceLocations); });
        }

        public ProxyHardwareMonitorChassis GetHardwareMonitorChassis(int index)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetHardwareMonitorChassis(index); });
        }

        /// <summary>
        /// There is one GetRefreshRate overload per parameter enum. The overload is picked by the
        /// static type of parameter, and the lambda calls the same overload remotely.
        /// </summary>
        public TimeSpan GetRefreshRate(ChassisParameter parameter)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetRefreshRate(parameter); });
        }

        public TimeSpan GetRefreshRate(CpuParameter parameter)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetRefreshRate(parameter); });
        }

        public TimeSpan GetRefreshRate(GpuParameter parameter)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetRefreshRate(parameter); });
        }

        public TimeSpan GetRefreshRate(VisionParameter parameter)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetRefreshRate(parameter); });
        }

        public TimeSpan GetRefreshRate(JalnovioParameter parameter)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => { return service.GetRefreshRate(parameter); });
        }

        /// <summary>
        /// The setters mirror the getters with one overload per enum; the new TimeSpan is forwarded
        /// without any check in this client.
        /// </summary>
        public void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetRefreshRate(parameter, newValue));
        }

        public void SetRefreshRate(CpuParameter parameter, TimeSpan newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetRefreshRate(parameter, newValue));
        }

        public void SetRefreshRate(GpuParameter parameter, TimeSpan newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetRefreshRate(parameter, newValue));
        }

        public void SetRefreshRate(VisionParameter parameter, TimeSpan newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetRefreshRate(parameter, newValue));
        }

        public void SetRefreshRate(JalnovioParameter parameter, TimeSpan newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetRefreshRate(parameter, newValue));
        }

        /// <summary>
        /// Query rates are plain ints read from the remote host on each call.
        /// </summary>
        public int GetInputQueryRate()
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => service.GetInputQueryRate());
        }

        public int GetOutputQueryRate()
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => service.GetOutputQueryRate());
        }

        public int GetJALNOVIOQueryRate()
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service => service.GetJALNOVIOQueryRate());
        }

        /// <summary>
        /// Forwarded without validation. Nothing is stored locally, so the value is seen again only
        /// through another remote GetInputQueryRate call.
        /// </summary>
        public void SetInputQueryRate(int newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetInputQueryRate(newValue));
        }


        public void SetOutputQueryRate(int newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetOutputQueryRate(newValue));
        }

        /// <summary>
        /// The setter is spelled SetJalnovioQueryRate while its getter is GetJALNOVIOQueryRate;
        /// each maps to the remote member of the same name.
        /// </summary>
        public void SetJalnovioQueryRate(int newValue)
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.SetJalnovioQueryRate(newValue));
        }
    }
}
