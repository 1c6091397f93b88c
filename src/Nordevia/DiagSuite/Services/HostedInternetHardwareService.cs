/*
 * Serves the hardware relay interface from an endpoint hosted on this machine, with the service
 * name "Hardware" given to the base along with host and port. A passcode fixed at construction
 * decides which clients VerifyPasscode accepts. Authenticate refuses every call, because a host in
 * this mode checks passcodes rather than starting authentication. Announce is not answered
 * locally: it is forwarded through the inherited RemoteService member, and the remote side's
 * RelayAssignedInfo is returned.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.RGBCounts;
using Nordevia.CardQuery;
using SDK.HWMonitorEasy;
using System;
using System.Collections.Generic;
using System.Drawing;
using Nordevia.PCIConfig;
using SDK.RGBEasy;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Hosted hardware service. This is for self hosting a service on this machine.
    /// </summary>
    public class HostedInternetHardwareService : HostedInternetServiceBase<IInternetHardwareRelayService>, IInternetHardwareRelayService
    {
        /// <summary>
        /// Set only in the constructor, so VerifyPasscode compares against the same value for the
        /// whole lifetime of the object.
        /// </summary>
        private readonly string _passcode;

        /// <summary>
        /// A client that authenticates through the relay must give this passcode; with none, every
        /// client is refused.
        /// </summary>
        public HostedInternetHardwareService(string host, int port, string passcode)
            : base(host, port, "Hardware") { _passcode = passcode; }


        /// <summary>
        /// Required by the shared relay interface, but the id and passcode are never read and the
        /// call always fails with InvalidOperationException.
        /// </summary>
        public bool Authenticate(string id, string passcode)
        {
            throw new InvalidOperationException("Service is configured as a server and therefor cannot authenticate a connection.");
        }


        public bool VerifyPasscode(string passcode)
        {
            // The null check on the stored passcode must come first: without it, a null argument
            // would equal an unset passcode and be accepted. The string comparison is exact and
            // case-sensitive, so a stored "abc" accepts "abc" but refuses "ABC", "abc " and null.
            return _passcode != null && passcode == _passcode;
        }


        public RelayAssignedInfo Announce(string id)
        {
            // Passes a lambda to DoRemoteOperation, which is given the remote service and calls
            // its Announce with the same id. Whatever RelayAssignedInfo comes back is returned
            // unchanged.
            return RemoteService.DoRemoteOperation<RelayAssignedInfo>(service => service.Announce(id));
        }

        // The hardware members are not served yet, as in the relay.

        public ICardInspector CardInspector => throw new NotImplementedException();

        public List<IRgbInput> RgbInputs => throw new NotImplementedException();

        public IHardwareMonitor HardwareMonitor => throw new NotImplementedException();

        public IRgbCounters RgbCounters => throw new NotImplementedException();

        public void Register() => throw new NotImplementedException();

        public List<PCIEntry> GetDevices() => throw new NotImplementedException();

        public PCIDeviceModel GetPCIDeviceTree() => throw new NotImplementedException();

        public HardwareTreeModel GetHardwareTree() => throw new NotImplementedException();

        public bool GetHasCounter(int deviceIndex, string counterName) => throw new NotImplementedException();

        public uint? GetCounterValue(int deviceIndex, string counterName) => throw new NotImplementedException();

        public Size GetActiveWallSize() => throw new NotImplementedException();

        public List<CaptureCardInfo> GetCaptureCardInfoForDevices(List<PCIDeviceModel> devices) => throw new NotImplementedException();

        public List<DisplayPortData> GetDisplayPortDataForDevices(List<PCIDeviceModel> devices) => throw new NotImplementedException();

        public List<VideoWallScreenModel> GetScreensForDevices(List<PCIDeviceModel> devices) => throw new NotImplementedException();

        public JALNOVIOCardInfo GetJalnovioCardInfoForDevice(List<PCIDeviceModel> devices) => throw new NotImplementedException();

        public ProxyRgbInput GetRgbCaptureForInput(int index) => throw new NotImplementedException();

        public SupportedPlatform GetPlatform() => throw new NotImplementedException();

        public List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs() => throw new NotImplementedException();

        public ProxyHardwareMonitorGPU GetHardwareMonitorGPU(List<HardwareMonitorPCILocation> deviceLocations) => throw new NotImplementedException();

        public ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO(List<HardwareMonitorPCILocation> deviceLocations) => throw new NotImplementedException();

        public ProxyHardwareMonitorVision GetHardwareMonitorVision(List<HardwareMonitorPCILocation> deviceLocations) => throw new NotImplementedException();

        public ProxyHardwareMonitorChassis GetHardwareMonitorChassis(int index) => throw new NotImplementedException();

        public TimeSpan GetRefreshRate(ChassisParameter parameter) => throw new NotImplementedException();

        public TimeSpan GetRefreshRate(CpuParameter parameter) => throw new NotImplementedException();

        public TimeSpan GetRefreshRate(GpuParameter parameter) => throw new NotImplementedException();

        public TimeSpan GetRefreshRate(VisionParameter parameter) => throw new NotImplementedException();

        public TimeSpan GetRefreshRate(JalnovioParameter parameter) => throw new NotImplementedException();

        public void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue) => throw new NotImplementedException();

        public void SetRefreshRate(CpuParameter parameter, TimeSpan newValue) => throw new NotImplementedException();

        public void SetRefreshRate(GpuParameter parameter, TimeSpan newValue) => throw new NotImplementedException();

        public void SetRefreshRate(VisionParameter parameter, TimeSpan newValue) => throw new NotImplementedException();

        public void SetRefreshRate(JalnovioParameter parameter, TimeSpan newValue) => throw new NotImplementedException();

        public int GetInputQueryRate() => throw new NotImplementedException();

        public int GetOutputQueryRate() => throw new NotImplementedException();

        public int GetJALNOVIOQueryRate() => throw new NotImplementedException();

        public void SetInputQueryRate(int newValue) => throw new NotImplementedException();

        public void SetOutputQueryRate(int newValue) => throw new NotImplementedException();

        public void SetJalnovioQueryRate(int newValue) => throw new NotImplementedException();
    }
}
