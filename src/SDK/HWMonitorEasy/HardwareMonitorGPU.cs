using System;
using System.Linq;
using System.Threading.Tasks;
using SDK.HWMonitorManaged;
using SDK.Shared;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// Represents a GPU resource exposed by HWMonitorManaged.
	/// </summary>
	public class HardwareMonitorGPU : BaseHardwareMonitorComponent<GpuParameter>, IHardwareMonitorGPU
	{
		private bool disposed;
		private readonly GpuSafeHandle gpuHandle;
		private readonly System.Threading.Tasks.Task updateTempTask;
		private readonly System.Threading.Tasks.Task updateFanSpeedTask;
		private readonly System.Threading.Tasks.Task updateVoltageTask;

		/// <summary>
		/// Initializes a new instance of the <see cref="HardwareMonitorGPU"/> class.
		/// </summary>
		/// <param name="hardwareMonitor">Parent <see cref="IHardwareMonitor"/> interface.</param>
		/// <param name="hwmonitorApi">Instance of <see cref="HardwareMonitorManaged"/> class.</param>
		/// <param name="gpuId">Index of the GPU resource desired (most systems that are equipped with dGPU will have 2 resources).</param>
		/// <param name="factory">Factory used to construct hardware monitoring resource parameters.</param>
		/// <exception cref="ArgumentNullException">One or more arguments was null.</exception>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer due to initialization failure.</exception>
		public HardwareMonitorGPU(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, int gpuId, IHardwareMonitorParameterFactory factory) : base(hardwareMonitor)
		{
			ValueGuards.ThrowIfNull(hwmonitorApi, nameof(hwmonitorApi));
			ValueGuards.ThrowIfNull(factory, nameof(factory));

			HWMonitorAPI = hwmonitorApi;
			// The handle is opened before the parameters are created, because each parameter is
			// built with this instance as its source and may read its first value through it.
			gpuHandle = hwmonitorApi.OpenGpu(gpuId);
			Index = gpuId;

			Temperature = factory.CreateParameter(this, GpuParameter.Temperature);
			FanSpeed = factory.CreateParameter(this, GpuParameter.FanSpeed);
			CoreVoltage = factory.CreateParameter(this, GpuParameter.CoreVoltage);
			CardIndex = factory.CreateParameter(this, GpuParameter.CardIndex);
			CardHandle = factory.CreateParameter(this, GpuParameter.CardHandle);
			CardModel = factory.CreateParameter(this, GpuParameter.CardModel);

			// Only Temperature, FanSpeed and CoreVoltage get a polling task. CardIndex, CardHandle
			// and CardModel are not polled here.
			updateTempTask = System.Threading.Tasks.Task.Run(() => PollUpdate(Temperature));
			updateFanSpeedTask = System.Threading.Tasks.Task.Run(() => PollUpdate(FanSpeed));
			updateVoltageTask = System.Threading.Tasks.Task.Run(() => PollUpdate(CoreVoltage));
		}

		~HardwareMonitorGPU()
		{
			Dispose(false);
		}

		/// <summary>
		/// Gets the <see cref="HardwareMonitorManaged"/> instance tied to this GPU.
		/// </summary>
		public HardwareMonitorManaged HWMonitorAPI { get; }

		/// <summary>
		/// Gets refresh index identifying this <see cref="IHardwareMonitorGPU"/>.
		/// </summary>
		public int Index { get; }

		/// <summary>
		/// Gets values of the GPU temperature.
		/// </summary>
		public IHardwareMonitorParameter<GpuParameter> Temperature { get; }

		/// <summary>
		/// Gets values of the GPU fan speed.
		/// </summary>
		public IHardwareMonitorParameter<GpuParameter> FanSpeed { get; }

		/// <summary>
		/// Gets values of the GPU voltage.
		/// </summary>
		public IHardwareMonitorParameter<GpuParameter> CoreVoltage { get; }

		/// <summary>
		/// Gets values of the GPU card index.
		/// </summary>
		public IHardwareMonitorParameter<GpuParameter> CardIndex { get; }

		/// <summary>
		/// Gets values of the GPU card handle.
		/// </summary>
		public IHardwareMonitorParameter<GpuParameter> CardHandle { get; }

		/// <summary>
		/// Gets values of the GPU card model number.
		/// </summary>
		public IHardwareMonitorParameter<GpuParameter> CardModel { get; }

		/// <summary>
		/// Gets PCI location of this GPU.
		/// </summary>
		/// <returns>Instance of <see cref="HardwareMonitorPCILocation"/>.</returns>
		public HardwareMonitorPCILocation GetLocation()
		{
			// Byte 0 - Bus number
			int busNumber = (this.CardHandle.Current & 0xFFFF) >> 8;
			// Byte 1 - Bit 0-2 Function number
			int functionNumber = (this.CardHandle.Current & 0xFFFF) & 0x07;
			// Byte 1 - Bit 3-7 Device number
			int deviceNumber = ((this.CardHandle.Current & 0xFFFF) >> 3) & 0x1F;

			// Only the low 16 bits of CardHandle.Current are used, and the 0xFFFF mask also keeps
			// all three results non-negative. Example: 0x0A1B gives bus 0x0A (10), device from
			// bits 3-7 (3) and function from bits 0-2 (3).
			return new HardwareMonitorPCILocation(busNumber, deviceNumber, functionNumber);
		}

		/// <summary>
		/// Checks whether the specified GPU parameter is supported.
		/// </summary>
		/// <param name="param">GPU parameter to query.</param>
		/// <returns>True if parameter is supported; false otherwise.</returns>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer if the operation failed.</exception>
		public override bool IsParameterSupported(GpuParameter param)
		{
			try
			{
				// A nonzero reading counts as supported without asking the API. A failed reading
				// propagates to the handler below.
				return (GetParameterValue(param) != 0) || HWMonitorAPI.IsGpuParameterSupported(gpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorGPU::IsParameterSupported - HWMonitor returned error: {exc.ErrorCode}");
				// For this one error code, CardIndex and CardHandle report supported and every
				// other parameter reports false; the exception does not propagate. The code may
				// come from either the reading or the support query.
				if (exc.ErrorCode == 0x01310004)
				{
					// This is a known error code that can be ignored in some condition
					return param == GpuParameter.CardIndex || param == GpuParameter.CardHandle;
				}

				throw;
			}
		}

		/// <summary>
		/// Gets value of the specified GPU parameter.
		/// </summary>
		/// <param name="param">GPU parameter to query.</param>
		/// <returns>GPU parameter value.</returns>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer if the operation failed.</exception>
		public override int GetParameterValue(GpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetGpuParameter(gpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorGPU::GetParameterValue - HWMonitor returned error: {exc.ErrorCode}");
				throw;
			}
		}

		/// <summary>
		/// Gets maximum value of the specified GPU parameter.
		/// </summary>
		/// <param name="param">GPU parameter to query.</param>
		/// <returns>GPU parameter maxmimum value if available; int.MaxValue otherwise.</returns>
		public override int GetParameterMaxValue(GpuParameter param)
		{
			try
			{
				// A failure is traced and swallowed; int.MaxValue stands for an unavailable
				// maximum.
				return HWMonitorAPI.GetGpuParameterMaximum(gpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorGPU::GetParameterMaxValue - HWMonitor returned error: {exc.ErrorCode}");
				return int.MaxValue;
			}
		}

		/// <summary>
		/// Gets minimum value of the specified GPU parameter.
		/// </summary>
		/// <param name="param">GPU parameter to query.</param>
		/// <returns>GPU parameter minimum value if available; int.MinValue otherwise.</returns>
		public override int GetParameterMinValue(GpuParameter param)
		{
			try
			{
				// A failure is traced and swallowed; int.MinValue stands for an unavailable
				// minimum.
				return HWMonitorAPI.GetGpuParameterMinimum(gpuHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorGPU::GetParameterMinValue - HWMonitor returned error: {exc.ErrorCode}");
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
			updateVoltageTask?.Wait();

			if (gpuHandle != null && !gpuHandle.IsInvalid)
			{
				gpuHandle.Dispose();
				gpuHandle.SetHandleAsInvalid();
			}

			// This is set only after the cleanup succeeds, so a failed Dispose can be repeated.
			disposed = true;
		}
	}
}
