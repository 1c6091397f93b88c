/*
 * Declares the WCF contract through which clients ask a diagnostics host for PCI devices, capture
 * and display data, hardware-monitor readings and polling rates. Because the contract names
 * IServiceUpdated as its callback, the client and host share a duplex channel, so the host can
 * call back to the client. Reads are request-reply. Every setter is one-way, so the client does
 * not wait and gets no fault back if the host rejects a value. Refresh rates are read and set
 * through overloads, one for each parameter type, and each overload has its own wire name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.PCIConfig;
using Nordevia.RGBCounts;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;
using SDK.RGBEasy;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// With a CallbackContract, the host needs a binding that supports duplex; WCF rejects a
    /// binding without duplex support when the host opens.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IServiceUpdated))]
    public interface IHardwareService : IService, IDisposable
    {
        /// <summary>
        /// These four properties have no OperationContract, so they are not sent over the wire;
        /// only in-process code holding the interface can reach them.
        /// </summary>
        ICardInspector CardInspector { get; }
        List<IRgbInput> RgbInputs { get; }
        IHardwareMonitor HardwareMonitor { get; }
        IRgbCounters RgbCounters { get; }

        [OperationContract]
        void Register();

        [OperationContract]
        List<PCIEntry> GetDevices();

        [OperationContract]
        PCIDeviceModel GetPCIDeviceTree();

        [OperationContract]
        HardwareTreeModel GetHardwareTree();

        /// <summary>
        /// Takes the same index and name pair as GetCounterValue, whose nullable return lets a
        /// reply carry no value as distinct from zero.
        /// </summary>
        [OperationContract]
        bool GetHasCounter(int deviceIndex, string counterName);

        [OperationContract]
        uint? GetCounterValue(int deviceIndex, string counterName);

        [OperationContract]
        Size GetActiveWallSize();

        [OperationContract]
        List<CaptureCardInfo> GetCaptureCardInfoForDevices(
            List<PCIDeviceModel> devices);

        [OperationContract]
        List<DisplayPortData> GetDisplayPortDataForDevices(
            List<PCIDeviceModel> devices);

        [OperationContract]
        List<VideoWallScreenModel> GetScreensForDevices(
            List<PCIDeviceModel> devices);

        [OperationContract]
        JALNOVIOCardInfo GetJalnovioCardInfoForDevice(
            List<PCIDeviceModel> devices);

        [OperationContract]
        ProxyRgbInput GetRgbCaptureForInput(int index);

        [OperationContract]
        SupportedPlatform GetPlatform();

        [OperationContract]
        List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs();

        [OperationContract]
        ProxyHardwareMonitorGPU GetHardwareMonitorGPU(
            List<HardwareMonitorPCILocation> deviceLocations);

        [OperationContract]
        ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO(
            List<HardwareMonitorPCILocation> deviceLocations);

        [OperationContract]
        ProxyHardwareMonitorVision GetHardwareMonitorVision(
            List<HardwareMonitorPCILocation> deviceLocations);

        [OperationContract]
        ProxyHardwareMonitorChassis GetHardwareMonitorChassis(int index);

        /// <summary>
        /// WCF needs each operation name in a contract to be unique, so each overload gets an
        /// explicit Name; renaming one breaks clients built against it.
        /// </summary>
        [OperationContract(Name = "GetRefreshRateChassis")]
        TimeSpan GetRefreshRate(ChassisParameter parameter);

        [OperationContract(Name = "GetRefreshRateCpu")]
        TimeSpan GetRefreshRate(CpuParameter parameter);

        [OperationContract(Name = "GetRefreshRateGpu")]
        TimeSpan GetRefreshRate(GpuParameter parameter);

        [OperationContract(Name = "GetRefreshRateVision")]
        TimeSpan GetRefreshRate(VisionParameter parameter);

        [OperationContract(Name = "GetRefreshRateJalnovio")]
        TimeSpan GetRefreshRate(JalnovioParameter parameter);

        /// <summary>
        /// One-way operations must return void and cannot send faults back, so only the host sees
        /// whether newValue was accepted.
        /// </summary>
        [OperationContract(Name = "SetRefreshRateChassis", IsOneWay = true)]
        void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue);

        [OperationContract(Name = "SetRefreshRateCpu", IsOneWay = true)]
        void SetRefreshRate(CpuParameter parameter, TimeSpan newValue);

        [OperationContract(Name = "SetRefreshRateGpu", IsOneWay = true)]
        void SetRefreshRate(GpuParameter parameter, TimeSpan newValue);

        [OperationContract(Name = "SetRefreshRateVision", IsOneWay = true)]
        void SetRefreshRate(VisionParameter parameter, TimeSpan newValue);

        [OperationContract(Name = "SetRefreshRateJalnovio", IsOneWay = true)]
        void SetRefreshRate(JalnovioParameter parameter, TimeSpan newValue);

        /// <summary>
        /// These rates are plain ints with no unit in the contract, unlike the TimeSpan refresh
        /// rates above, so the two kinds should not be mixed.
        /// </summary>
        [OperationContract]
        int GetInputQueryRate();

        [OperationContract]
        int GetOutputQueryRate();

        [OperationContract]
        int GetJALNOVIOQueryRate();

        [OperationContract(IsOneWay = true)]
        void SetInputQueryRate(int newValue);

        [OperationContract(IsOneWay = true)]
        void SetOutputQueryRate(int newValue);

        [OperationContract(IsOneWay = true)]
        void SetJalnovioQueryRate(int newValue);
    }
}
