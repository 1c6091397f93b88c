using SDK.Shared;

namespace SDK.HWMonitorManaged
{
	/// <summary>
	/// Handle of a CPU opened through HardwareMonitorManaged.OpenCpu.
	/// </summary>
	public class CpuSafeHandle : SdkSafeHandle
	{
	}

	/// <summary>
	/// Handle of a GPU opened through HardwareMonitorManaged.OpenGpu.
	/// </summary>
	public class GpuSafeHandle : SdkSafeHandle
	{
	}

	/// <summary>
	/// Handle of a chassis opened through HardwareMonitorManaged.OpenChassis.
	/// </summary>
	public class ChassisSafeHandle : SdkSafeHandle
	{
	}
}
