/*
 * Client-side version of the hardware relay interface that forwards each call to a remote host
 * named by host and port. Members that would hand out local objects, and the two operations that
 * only a server can perform, throw InvalidOperationException instead of contacting the host. Most
 * other methods wrap one call on the remote service in RemoteService.DoRemoteOperation and return
 * its result unchanged. Four query methods go through GetProxiedObject with a string key instead.
 * Register runs three of those keyed queries before it sends the registration call.
 */
using System;
using System.Collections.Generic;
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
    /// The class is both the base's client for IInternetHardwareRelayService and an implementation
    /// of that same interface, so callers can use it wherever a local relay service is expected.
    /// </summary>
    public class RemoteInternetHardwareService : RemoteServiceBase<IInternetHardwareRelayService>, IInternetHardwareRelayService
    {
        /// <summary>
        /// The base receives the fixed name "Hardware" along with the host and port, so every
        /// instance targets that named service on the given endpoint.
        /// </summary>
        public RemoteInternetHardwareService(String host, int port) : base(host, port, "Hardware") { }

        /// <summary>
        /// This property and the next three throw on every read, because they expose live local
        /// objects that cannot be reached through this remote client; callers must use the Get
        /// methods instead.
        /// </summary>
        public ICardInspector CardInspector
        {
            get { throw new InvalidOperationException("Cannot get card inspector from a remote internet service"); }
        }

        public List<IRgbInput> RgbInputs
        {
            get { throw new InvalidOperationException("Cannot get full list of input information from a remote internet service"); }
        }

        public IHardwareMonitor HardwareMonitor
        {
            get { throw new InvalidOperationException("Cannot get hardware monitor from a remote internet service"); }
        }

        public IRgbCounters RgbCounters
        {
            get { throw new InvalidOperationException("Cannot get RGB counters from a remote internet service"); }
        }

        /// <summary>
        /// The id and passcode are sent to the remote host, and its boolean answer is returned as
        /// is.
        /// </summary>
        public bool Authenticate(string id, string passcode)
        {
            return RemoteService.DoRemoteOperation(service => { return service.Authenticate(id, passcode); });
        }

        /// <summary>
        /// This always throws. Passcode checks happen on the server side, and this class only acts
        /// as a client.
        /// </summary>
        public bool VerifyPasscode(string passcode)
        {
            throw new InvalidOperationException("Service is configured as a client and therefor cannot verify a passcode.");
        }

        /// <summary>
        /// This always throws as well, since announcing to the relay is a server-side step that
        /// this client never takes.
        /// </summary>
        public RelayAssignedInfo Announce(string id)
        {
            throw new InvalidOperationException("Service is configured as a client and therefor cannot be announced to the relay.");
        }

        /// <summary>
        /// The three queries run first, and their results are discarded. Calling them through the
        /// keyed proxy path is what lets later reads of the same data avoid a second round trip.
        /// </summary>
        public void Register()
        {
            // Query everything in a row, use cache service to avoid re-queries across different diagnostic types
            GetDevices();
            // Unlike the other two queries here, the PCI tree and the hardware tree are read
            // before the remote Register call. Reordering them after that call would skip this
            // pre-fetch.
            GetPCIDeviceTree();
            GetHardwareTree();

            // Send registration to server
            RemoteService.DoRemoteOperation(service => { service.Register(); });
        }

        /// <summary>
        /// The key "Devices" must match the one used here wherever the same list is expected; a
        /// different key would be treated as a different object.
        /// </summary>
        public List<PCIEntry> GetDevices()
        {
            return GetProxiedObject("Devices", service => { return service.GetDevices(); });
        }

        /// <summary>
        /// Goes through GetProxiedObject under the key "DeviceTree" rather than calling the remote
        /// service directly.
        /// </summary>
        public PCIDeviceModel GetPCIDeviceTree()
        {
            return GetProxiedObject("DeviceTree", service => { return service.GetPCIDeviceTree(); });
        }

        /// <summary>
        /// Same keyed pattern as the device tree, under "HardwareTree".
        /// </summary>
        public HardwareTreeModel GetHardwareTree()
        {
            return GetProxiedObject("HardwareTree", service => { return service.GetHardwareTree(); });
        }

        public bool GetHasCounter(int deviceIndex, string counterName)
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetHasCounter(deviceIndex, counterName); });
        }

        /// <summary>
        /// A null result from the remote side is returned as null and is not turned into zero.
        /// </summary>
        public uint? GetCounterValue(int deviceIndex, string counterName)
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetCounterValue(deviceIndex, counterName); });
        }

        public System.Drawing.Size GetActiveWallSize()
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetActiveWallSize(); });
        }

        /// <summary>
        /// The caller's device list is passed straight to the remote call, and the returned list
        /// comes back unchanged. The same holds for the display-port, screen and JALNOVIO lookups
        /// below.
        /// </summary>
        public List<CaptureCardInfo> GetCaptureCardInfoForDevices(List<PCIDeviceModel> devices)
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetCaptureCardInfoForDevices(devices); });
        }

        public List<DisplayPortData> GetDisplayPortDataForDevices(List<PCIDeviceModel> devices)
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetDisplayPortDataForDevices(devices); });
        }

        public List<VideoWallScreenModel> GetScreensForDevices(List<PCIDeviceModel> devices)
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetScreensForDevices(devices); });
        }

        /// <summary>
        /// Although it takes a list of devices, this returns a single info object, just as the
        /// remote service does.
        /// </summary>
        public JALNOVIOCardInfo GetJalnovioCardInfoForDevice(List<PCIDeviceModel> devices)
        {
            return RemoteService.DoRemoteOperation(service => { return service.GetJalnovioCardInfoForDevice(devices); });
        }

        public ProxyRgbInput GetRgbCaptureForInput(int index)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetRgbCaptureForInput(index);
            });
        }

        public SupportedPlatform GetPlatform()
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetPlatform();
            });
        }

        /// <summary>
        /// CPU data is the only hardware-monitor query that uses the keyed path, under
        /// "HardwareMonitorCPUs". The GPU, JALNOVIO, Vision and chassis queries below go to the
        /// remote host on every call.
        /// </summary>
        public List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs()
        {
            return GetProxiedObject("HardwareMonitorCPUs", service => { return service.GetHardwareMonitorCPUs(); });
        }

        public ProxyHardwareMonitorGPU GetHardwareMonitorGPU(List<HardwareMonitorPCILocation> deviceLocations)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetHardwareMonitorGPU(deviceLocations);
            });
        }

        public ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO(List<HardwareMonitorPCILocation> deviceLocations)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetHardwareMonitorJALNOVIO(deviceLocations);
            });
        }

        public ProxyHardwareMonitorVision GetHardwareMonitorVision(List<HardwareMonitorPCILocation> deviceLocations)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetHardwareMonitorVision(deviceLocations);
            });
        }

        public ProxyHardwareMonitorChassis GetHardwareMonitorChassis(int index)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetHardwareMonitorChassis(index);
            });
        }

        /// <summary>
        /// The five GetRefreshRate overloads are chosen at compile time by the parameter enum type,
        /// and each one calls the remote overload for that same type.
        /// </summary>
        public TimeSpan GetRefreshRate(ChassisParameter parameter)
        {
            return RemoteService.DoRemoteOperation(service =>
           {
               return service.GetRefreshRate(parameter);
           });
        }

        public TimeSpan GetRefreshRate(CpuParameter parameter)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetRefreshRate(parameter);
            });
        }

        public TimeSpan GetRefreshRate(GpuParameter parameter)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetRefreshRate(parameter);
            });
        }

        public TimeSpan GetRefreshRate(VisionParameter parameter)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetRefreshRate(parameter);
            });
        }

        public TimeSpan GetRefreshRate(JalnovioParameter parameter)
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetRefreshRate(parameter);
            });
        }

        /// <summary>
        /// The setters return nothing, so only DoRemoteOperation can report a failure. This class
        /// adds no check on newValue, such as a negative or zero TimeSpan, before sending it.
        /// </summary>
        public void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetRefreshRate(parameter, newValue);
            });
        }

        public void SetRefreshRate(CpuParameter parameter, TimeSpan newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetRefreshRate(parameter, newValue);
            });
        }

        public void SetRefreshRate(GpuParameter parameter, TimeSpan newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetRefreshRate(parameter, newValue);
            });
        }

        public void SetRefreshRate(VisionParameter parameter, TimeSpan newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetRefreshRate(parameter, newValue);
            });
        }

        public void SetRefreshRate(JalnovioParameter parameter, TimeSpan newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetRefreshRate(parameter, newValue);
            });
        }

        /// <summary>
        /// The query rates are plain ints, passed through with no unit conversion or range check.
        /// </summary>
        public int GetInputQueryRate()
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetInputQueryRate();
            });
        }

        public int GetOutputQueryRate()
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetOutputQueryRate();
            });
        }

        public int GetJALNOVIOQueryRate()
        {
            return RemoteService.DoRemoteOperation(service =>
            {
                return service.GetJALNOVIOQueryRate();
            });
        }

        /// <summary>
        /// newValue goes to the remote host as given, with no local validation.
        /// </summary>
        public void SetInputQueryRate(int newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetInputQueryRate(newValue);
            });
        }

        public void SetOutputQueryRate(int newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetOutputQueryRate(newValue);
            });
        }

        /// <summary>
        /// This wraps the remote SetJalnovioQueryRate. Its casing differs from the getter
        /// GetJALNOVIOQueryRate because each name follows the interface it implements.
        /// </summary>
        public void SetJalnovioQueryRate(int newValue)
        {
            RemoteService.DoRemoteOperation(service =>
            {
                service.SetJalnovioQueryRate(newValue);
            });
        }
    }
}
