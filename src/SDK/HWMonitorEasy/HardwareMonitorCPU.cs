using System;
using SDK.HWMonitorManaged;
using SDK.Shared;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// Represents a CPU resource exposed by HWMonitorManaged.
	/// </summary>
	public class HardwareMonitorCPU : BaseHardwareMonitorComponent<CpuParameter>, IHardwareMonitorCPU
	{
		private bool disposed;
		private readonly CpuSafeHandle cpuHandle;
		private readonly System.Threading.Tasks.Task updateTempTask;
		private readonly System.Threading.Tasks.Task updateFanSpeedTask;
		private readonly System.Threading.Tasks.Task updateCoreVoltTask;

		/// <summary>
		/// Initializes a new instance of the <see cref="HardwareMonitorCPU"/> class.
		/// </summary>
		/// <param name="hardwareMonitor">Parent <see cref="IHardwareMonitor"/> interface.</param>
		/// <param name="hwmonitorApi">Instance of <see cref="HardwareMonitorManaged"/> class.</param>
		/// <param name="cpuId">Index of the CPU resource desired (most systems have single CPU resource).</param>
		/// <param name="factory">Factory used to construct hardware monitoring resource parameters.</param>
		/// <exception cref="ArgumentNullException">One or more arguments was null.</exception>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer due to initialization failure.</exception>
		public HardwareMonitorCPU(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, int cpuId, IHardwareMonitorParameterFactory factory) : base(hardwareMonitor)
		{
			ValueGuards.ThrowIfNull(hwmonitorApi, nameof(hwmonitorApi));
			ValueGuards.ThrowIfNull(factory, nameof(factory));

			HWMonitorAPI = hwmonitorApi;
			// The handle is opened before the parameters are created, because each parameter is
			// built with this instance as its source and may read its first value through it.
			cpuHandle = hwmonitorApi.OpenCpu(cpuId);
			Index = cpuId;

			// The properties are assigned before the tasks start, since each lambda reads its
			// property when the task runs.
			Temperature = factory.CreateParameter(this, CpuParameter.Temperature);
			FanSpeed = factory.CreateParameter(this, CpuParameter.FanSpeed);
			CoreVoltage = factory.CreateParameter(this, CpuParameter.CoreVoltage);

			// Dispose waits on each of these tasks, so any new task needs a field and a Wait
			// there.
			updateTempTask = System.Threading.Tasks.Task.Run(() => PollUpdate(Temperature));
			updateFanSpeedTask = System.Threading.Tasks.Task.Run(() => PollUpdate(FanSpeed));
			updateCoreVoltTask = System.Threading.Tasks.Task.Run(() => PollUpdate(CoreVoltage));
		}

		/// <summary>
		/// This also runs on an instance whose constructor threw partway.
		/// </summary>
		~HardwareMonitorCPU()
		{
			Dispose(false);
		}

		/// <summary>
		/// Gets the <see cref="HardwareMonitorManaged"/> instance tied to this CPU.
		/// </summary>
		public HardwareMonitorManaged HWMonitorAPI { get; }

		/// <summary>
		/// Gets refresh index identifying this <see cref="IHardwareMonitorCPU"/>. Most systems have a single CPU.
		/// </summary>
		public int Index { get; }

		/// <summary>
		/// Gets values of the CPU temperature.
		/// </summary>
		public IHardwareMonitorParameter<CpuParameter> Temperature { get; }

		/// <summary>
		/// Gets values of the CPU fan speed.
		/// </summary>
		public IHardwareMonitorParameter<CpuParameter> FanSpeed { get; }

		/// <summary>
		/// Gets values of the CPU voltage.
		/// </summary>
		public IHardwareMonitorParameter<CpuParameter> CoreVoltage { get; }

		/// <summary>
		/// Checks whether the specified CPU parameter is supported.
		/// </summary>
		/// <param name="param">CPU parameter to query.</param>
		/// <returns>True if parameter is supported; false otherwise.</returns>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer if the operation failed.</exception>
		public override bool IsParameterSupported(CpuParameter param)
		{
			try
			{
				// A nonzero reading counts as supported without asking the API. A failed reading
				// propagates instead of returning false.
				return (GetParameterValue(param) != 0) || HWMonitorAPI.IsCpuParameterSupported(cpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorCPU::IsParameterSupported - HWMonitor returned error: {exc.ErrorCode}");
				throw;
			}
		}

		/// <summary>
		/// Gets value of the specified CPU parameter.
		/// </summary>
		/// <param name="param">CPU parameter to query.</param>
		/// <returns>CPU parameter value.</returns>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer if the operation failed.</exception>
		public override int GetParameterValue(CpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetCpuParameter(cpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorCPU::GetParameterValue - HWMonitor returned error: {exc.ErrorCode}");
				throw;
			}
		}

		/// <summary>
		/// Gets maximum value of the specified CPU parameter.
		/// </summary>
		/// <param name="param">CPU parameter to query.</param>
		/// <returns>CPU parameter maxmimum value if available; int.MaxValue otherwise.</returns>
		public override int GetParameterMaxValue(CpuParameter param)
		{
			try
			{
				// A failure is traced and swallowed; int.MaxValue stands for an unavailable
				// maximum.
				return HWMonitorAPI.GetCpuParameterMaximum(cpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorCPU::GetParameterMaxValue - HWMonitor returned error: {exc.ErrorCode}");
				return int.MaxValue;
			}
		}

		/// <summary>
		/// Gets minimum value of the specified CPU parameter.
		/// </summary>
		/// <param name="param">CPU parameter to query.</param>
		/// <returns>CPU parameter minimum value if available; int.MinValue otherwise.</returns>
		public override int GetParameterMinValue(CpuParameter param)
		{
			try
			{
				// A failure is traced and swallowed; int.MinValue stands for an unavailable
				// minimum.
				return HWMonitorAPI.GetCpuParameterMinimum(cpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorCPU::GetParameterMinValue - HWMonitor returned error: {exc.ErrorCode}");
				return int.MinValue;
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize comes after the cleanup, so the finalizer still runs if
			// Dispose(true) throws.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">True if called from Dispose; false if it is called from the finalizer.</param>
		private void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			// The flag is set before the waits. A faulted task makes its Wait throw
			// AggregateException.
			_endPollTasks = true;
			// The null-conditional covers tasks that were never started because the constructor
			// threw.
			updateTempTask?.Wait();
			updateFanSpeedTask?.Wait();
			updateCoreVoltTask?.Wait();

			if (cpuHandle != null && !cpuHandle.IsInvalid)
			{
				cpuHandle.Dispose();
				cpuHandle.SetHandleAsInvalid();
			}

			// This is set only after the cleanup succeeds, so a failed Dispose can be repeated.
			disposed = true;
		}
	}
}
