// Stand-in for HardwareMonitorManaged, the managed layer over the native HWMonitor library that reads
// the CPU, GPU, chassis, JALNOVIO and capture-card (Vision) sensors. It behaves as that layer does on
// a machine without these devices: every open, name and reading fails with HardwareMonitorException,
// so HardwareMonitor.Initialize finds no components.
namespace SDK.HWMonitorManaged
{
	public class HardwareMonitorManaged
	{
		// The stand-in's "no such device" code; the real library's codes are in the 0x0131xxxx range.
		private const int NoDevice = 0x01310002;

		public CpuSafeHandle OpenCpu(int cpuId) => throw NoDeviceError();
		public GpuSafeHandle OpenGpu(int gpuId) => throw NoDeviceError();
		public ChassisSafeHandle OpenChassis(int chassisId, SupportedPlatform platform) => throw NoDeviceError();

		public bool IsCpuParameterSupported(CpuSafeHandle handle, CpuParameter param) => throw NoDeviceError();
		public int GetCpuParameter(CpuSafeHandle handle, CpuParameter param) => throw NoDeviceError();
		public int GetCpuParameterMaximum(CpuSafeHandle handle, CpuParameter param) => throw NoDeviceError();
		public int GetCpuParameterMinimum(CpuSafeHandle handle, CpuParameter param) => throw NoDeviceError();

		public bool IsGpuParameterSupported(GpuSafeHandle handle, GpuParameter param) => throw NoDeviceError();
		public int GetGpuParameter(GpuSafeHandle handle, GpuParameter param) => throw NoDeviceError();
		public int GetGpuParameterMaximum(GpuSafeHandle handle, GpuParameter param) => throw NoDeviceError();
		public int GetGpuParameterMinimum(GpuSafeHandle handle, GpuParameter param) => throw NoDeviceError();

		public bool IsChassisParameterSupported(ChassisSafeHandle handle, ChassisParameter param) => throw NoDeviceError();
		public int GetChassisParameter(ChassisSafeHandle handle, ChassisParameter param) => throw NoDeviceError();
		public int GetChassisParameterMaximum(ChassisSafeHandle handle, ChassisParameter param) => throw NoDeviceError();
		public int GetChassisParameterMinimum(ChassisSafeHandle handle, ChassisParameter param) => throw NoDeviceError();
		public ChassisPsuInformation GetChassisPsuInformation(ChassisSafeHandle handle) => throw NoDeviceError();
		public ChassisEPROMInformation GetChassisEEPROMInformation(ChassisSafeHandle handle) => throw NoDeviceError();

		public string GetJalnovioName(int jalnovioId) => throw NoDeviceError();
		public int GetJalnovioParameter(int jalnovioId, JalnovioParameter param) => throw NoDeviceError();

		public string GetVisionName(int visionId) => throw NoDeviceError();
		public int GetVisionParameter(int visionId, VisionParameter param) => throw NoDeviceError();

		private static HardwareMonitorException NoDeviceError()
		{
			return new HardwareMonitorException(NoDevice, "HWMonitor", "No such device");
		}
	}
}
