using System;
using SDK.HWMonitorManaged;
using SDK.Shared;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// Represents a chassis resource exposed by HWMonitorManaged.
	/// </summary>
	public class HardwareMonitorChassis : BaseHardwareMonitorComponent<ChassisParameter>, IHardwareMonitorChassis
	{
		private bool disposed;
		private readonly ChassisSafeHandle chassisHandle;
		private readonly IHardwareMonitorParameter<ChassisParameter> fanspeedLeft;
		private readonly IHardwareMonitorParameter<ChassisParameter> fanspeedMid;
		private readonly IHardwareMonitorParameter<ChassisParameter> fanspeedRight;
		private readonly IHardwareMonitorParameter<ChassisParameter> tempLeft;
		private readonly IHardwareMonitorParameter<ChassisParameter> tempMid;
		private readonly IHardwareMonitorParameter<ChassisParameter> tempRight;
		private readonly IHardwareMonitorParameter<ChassisParameter> tempSbc;
		private readonly IHardwareMonitorParameter<ChassisParameter> volt3VSB;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltAVCC;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltBatt;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltCore1;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltCore2;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltMinus12;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltMinus5;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltPlus12;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltPlus33;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltPlus5;
		private readonly IHardwareMonitorParameter<ChassisParameter> voltVTT;
		private readonly System.Threading.Tasks.Task updateFanspeedLeftTask;
		private readonly System.Threading.Tasks.Task updateFanspeedMidTask;
		private readonly System.Threading.Tasks.Task updateFanspeedRightTask;
		private readonly System.Threading.Tasks.Task updateTemperatureLeftTask;
		private readonly System.Threading.Tasks.Task updateTemperatureMidTask;
		private readonly System.Threading.Tasks.Task updateTemperatureRightTask;
		private readonly System.Threading.Tasks.Task updateTemperatureSBCTask;
		private readonly System.Threading.Tasks.Task update3VSBTask;
		private readonly System.Threading.Tasks.Task updateAVCCTask;
		private readonly System.Threading.Tasks.Task updateBattTask;
		private readonly System.Threading.Tasks.Task updateCore1Task;
		private readonly System.Threading.Tasks.Task updateCore2Task;
		private readonly System.Threading.Tasks.Task updateMinus12Task;
		private readonly System.Threading.Tasks.Task updateMinus5Task;
		private readonly System.Threading.Tasks.Task updatePlus12Task;
		private readonly System.Threading.Tasks.Task updatePlus33Task;
		private readonly System.Threading.Tasks.Task updatePlus5Task;
		private readonly System.Threading.Tasks.Task updateVTTTask;

		/// <summary>
		/// Initializes a new instance of the <see cref="HardwareMonitorChassis"/> class.
		/// </summary>
		/// <param name="hardwareMonitor">Parent <see cref="IHardwareMonitor"/> interface.</param>
		/// <param name="hwmonitorApi">Instance of <see cref="HardwareMonitorManaged"/> class.</param>
		/// <param name="platform">The hardware monitoring platform.</param>
		/// <param name="chassisId">Chassis resource identifier.</param>
		/// <param name="factory">Factory used to construct hardware monitoring resource parameters.</param>
		/// <exception cref="ArgumentNullException">One or more arguments was null.</exception>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer due to initialization failure.</exception>
		public HardwareMonitorChassis(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, SupportedPlatform platform, int chassisId, IHardwareMonitorParameterFactory factory)
			: base(hardwareMonitor)
		{
			ValueGuards.ThrowIfNull(hwmonitorApi, nameof(hwmonitorApi));
			ValueGuards.ThrowIfNull(factory, nameof(factory));

			HWMonitorAPI = hwmonitorApi;
			// HWMonitorAPI and the handle are assigned before any parameter is created. Each
			// parameter is built with this instance as its source and may read its first value
			// through GetParameterValue, which needs both.
			chassisHandle = hwmonitorApi.OpenChassis(chassisId, platform);
			Index = chassisId;

			// A PSU query failure is not caught here, so it ends construction after the chassis
			// handle has already been opened.
			PSUInformation = hwmonitorApi.GetChassisPsuInformation(chassisHandle);
			try
			{
				// EEPROM data is optional. A failure is only traced, construction continues, and
				// EPROMInformation keeps its default value.
				EPROMInformation = hwmonitorApi.GetChassisEEPROMInformation(chassisHandle);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"hwmonitorApi::GetChassisEEPROMInformation - HWMonitor returned error: {exc.ErrorCode}");
			}

			// All eighteen parameters are created before any polling task starts. Each lambda
			// below reads its field when the task runs, so starting a task earlier could pass
			// PollUpdate a field that is still null.
			fanspeedLeft = factory.CreateParameter(this, ChassisParameter.FanSpeedLeft);
			fanspeedMid = factory.CreateParameter(this, ChassisParameter.FanSpeedMiddle);
			fanspeedRight = factory.CreateParameter(this, ChassisParameter.FanSpeedRight);
			tempLeft = factory.CreateParameter(this, ChassisParameter.TemperatureLeft);
			tempMid = factory.CreateParameter(this, ChassisParameter.TemperatureMiddle);
			tempRight = factory.CreateParameter(this, ChassisParameter.TemperatureRight);
			tempSbc = factory.CreateParameter(this, ChassisParameter.TemperatureSBC);
			volt3VSB = factory.CreateParameter(this, ChassisParameter.Voltage3VSB);
			voltAVCC = factory.CreateParameter(this, ChassisParameter.VoltageAVCC);
			voltBatt = factory.CreateParameter(this, ChassisParameter.VoltageBattery);
			voltCore1 = factory.CreateParameter(this, ChassisParameter.VoltageCore1);
			voltCore2 = factory.CreateParameter(this, ChassisParameter.VoltageCore2);
			voltMinus12 = factory.CreateParameter(this, ChassisParameter.VoltageMinus12);
			voltMinus5 = factory.CreateParameter(this, ChassisParameter.VoltageMinus5);
			voltPlus12 = factory.CreateParameter(this, ChassisParameter.VoltagePlus12);
			voltPlus33 = factory.CreateParameter(this, ChassisParameter.VoltagePlus3_3);
			voltPlus5 = factory.CreateParameter(this, ChassisParameter.VoltagePlus5);
			voltVTT = factory.CreateParameter(this, ChassisParameter.VoltageVTT);

			// One thread-pool task per parameter. Dispose waits on every one of them, so a task
			// added here needs its own field and a matching Wait there.
			updateFanspeedLeftTask = System.Threading.Tasks.Task.Run(() => PollUpdate(fanspeedLeft));
			updateFanspeedMidTask = System.Threading.Tasks.Task.Run(() => PollUpdate(fanspeedMid));
			updateFanspeedRightTask = System.Threading.Tasks.Task.Run(() => PollUpdate(fanspeedRight));
			updateTemperatureLeftTask = System.Threading.Tasks.Task.Run(() => PollUpdate(tempLeft));
			updateTemperatureMidTask = System.Threading.Tasks.Task.Run(() => PollUpdate(tempMid));
			updateTemperatureRightTask = System.Threading.Tasks.Task.Run(() => PollUpdate(tempRight));
			updateTemperatureSBCTask = System.Threading.Tasks.Task.Run(() => PollUpdate(tempSbc));
			update3VSBTask = System.Threading.Tasks.Task.Run(() => PollUpdate(volt3VSB));
			updateAVCCTask = System.Threading.Tasks.Task.Run(() => PollUpdate(voltAVCC));
			updateBattTask = System.Threading.Tasks.Task.Run(() => PollUpdate(voltBatt));
			updateCore1Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltCore1));
			updateCore2Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltCore2));
			updateMinus12Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltMinus12));
			updateMinus5Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltMinus5));
			updatePlus12Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltPlus12));
			updatePlus33Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltPlus33));
			updatePlus5Task = System.Threading.Tasks.Task.Run(() => PollUpdate(voltPlus5));
			updateVTTTask = System.Threading.Tasks.Task.Run(() => PollUpdate(voltVTT));
		}

		/// <summary>
		/// The finalizer also runs on an instance whose constructor threw partway. In that case
		/// Dispose may find tasks that were never started and no handle.
		/// </summary>
		~HardwareMonitorChassis()
		{
			Dispose(false);
		}

		/// <summary>
		/// Gets the <see cref="HardwareMonitorManaged"/> instance tied to this chassis.
		/// </summary>
		public HardwareMonitorManaged HWMonitorAPI { get; }

		/// <summary>
		/// Gets refresh index identifying this <see cref="IHardwareMonitorChassis"/>.
		/// </summary>
		public int Index { get; }

		/// <summary>
		/// Gets information about the PSU populating the chassis.
		/// </summary>
		public ChassisPsuInformation PSUInformation { get; }

		/// <summary>
		/// Gets information about the EEPROM storage on chassis (often used to store MFG information).
		/// </summary>
		public ChassisEPROMInformation EPROMInformation { get; }

		/// <summary>
		/// Gets values on the speed of left chassis fan (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> FanspeedLeft => fanspeedLeft;

		/// <summary>
		/// Gets values on the speed of middle chassis fan (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> FanspeedMiddle => fanspeedMid;

		/// <summary>
		/// Gets values on the speed of right chassis fan (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> FanspeedRight => fanspeedRight;

		/// <summary>
		/// Gets values on the temperature of left portion of chassis (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> TemperatureLeft => tempLeft;

		/// <summary>
		/// Gets values on the temperature of middle portion of chassis (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> TemperatureMiddle => tempMid;

		/// <summary>
		/// Gets values on the temperature of right portion of chassis (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> TemperatureRight => tempRight;

		/// <summary>
		/// Gets values on the temperature of SBC board on chassis (if supported).
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> SBCTemperature => tempSbc;

		/// <summary>
		/// Gets values on the chassis voltage 3VSB.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> Voltage3VSB => volt3VSB;

		/// <summary>
		/// Gets values on the chassis voltage AVCC.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageAVCC => voltAVCC;

		/// <summary>
		/// Gets values on the chassis voltage Battery.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageBattery => voltBatt;

		/// <summary>
		/// Gets values on the chassis voltage Core1.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageCore1 => voltCore1;

		/// <summary>
		/// Gets values on the chassis voltage Core2.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageCore2 => voltCore2;

		/// <summary>
		/// Gets values on the chassis voltage Minus12.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageMinus12 => voltMinus12;

		/// <summary>
		/// Gets values on the chassis voltage Minus5.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageMinus5 => voltMinus5;

		/// <summary>
		/// Gets values on the chassis voltage Plus12.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltagePlus12 => voltPlus12;

		/// <summary>
		/// Gets values on the chassis voltage Plus3_3.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltagePlus3_3 => voltPlus33;

		/// <summary>
		/// Gets values on the chassis voltage Plus5.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltagePlus5 => voltPlus5;

		/// <summary>
		/// Gets values on the chassis voltage VTT.
		/// </summary>
		public IHardwareMonitorParameter<ChassisParameter> VoltageVTT => voltVTT;

		/// <summary>
		/// Checks whether the specified chassis parameter is supported.
		/// </summary>
		/// <param name="param">Chassis parameter to query.</param>
		/// <returns>True if parameter is supported; false otherwise.</returns>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer if the operation failed.</exception>
		public override bool IsParameterSupported(ChassisParameter param)
		{
			try
			{
				// A nonzero reading counts as supported without asking the API; only a zero
				// reading falls through to IsChassisParameterSupported. If the reading itself
				// fails, the exception propagates instead of the method returning false.
				return (GetParameterValue(param) != 0) || HWMonitorAPI.IsChassisParameterSupported(chassisHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorChassis::IsChassisParameterSupported - HWMonitor returned error: {exc.ErrorCode}");
				throw;
			}
		}

		/// <summary>
		/// Gets value of the specified chassis parameter.
		/// </summary>
		/// <param name="param">Chassis parameter to query.</param>
		/// <returns>Chassis parameter value.</returns>
		/// <exception cref="HardwareMonitorException">Exception thrown by lower layer if the operation failed.</exception>
		public override int GetParameterValue(ChassisParameter param)
		{
			try
			{
				// Failures are traced and rethrown unchanged, so callers receive the original
				// HardwareMonitorException.
				return HWMonitorAPI.GetChassisParameter(chassisHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorChassis::GetParameterValue - HWMonitor returned error: {exc.ErrorCode}");
				throw;
			}
		}

		/// <summary>
		/// Gets maximum value of the specified chassis parameter.
		/// </summary>
		/// <param name="param">Chassis parameter to query.</param>
		/// <returns>Chassis parameter maxmimum value if available; int.MaxValue otherwise.</returns>
		public override int GetParameterMaxValue(ChassisParameter param)
		{
			try
			{
				// A failed query is traced and swallowed, so this method does not throw
				// HardwareMonitorException. int.MaxValue stands for an unavailable maximum.
				return HWMonitorAPI.GetChassisParameterMaximum(chassisHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorChassis::GetParameterMaxValue - HWMonitor returned error: {exc.ErrorCode}");
				return int.MaxValue;
			}
		}

		/// <summary>
		/// Gets minimum value of the specified chassis parameter.
		/// </summary>
		/// <param name="param">Chassis parameter to query.</param>
		/// <returns>Chassis parameter minimum value if available; int.MinValue otherwise.</returns>
		public override int GetParameterMinValue(ChassisParameter param)
		{
			try
			{
				// A failed query is traced and swallowed, so this method does not throw
				// HardwareMonitorException. int.MinValue stands for an unavailable minimum.
				return HWMonitorAPI.GetChassisParameterMinimum(chassisHandle, param);
			}
			catch (HardwareMonitorException exc)
			{
				System.Diagnostics.Trace.WriteLine($"HardwareMonitorChassis::GetParameterMinValue - HWMonitor returned error: {exc.ErrorCode}");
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
			// Repeat calls return here, so the tasks are not waited on twice and the handle is not
			// released twice.
			if (disposed)
			{
				return;
			}

			// The flag is set before any Wait. Each Wait blocks until its task finishes and
			// rethrows, wrapped in AggregateException, anything the task left unhandled.
			_endPollTasks = true;
			// The null-conditional covers tasks left null when the constructor threw before
			// starting them, a state the finalizer can still reach.
			updateFanspeedLeftTask?.Wait();
			updateFanspeedMidTask?.Wait();
			updateFanspeedRightTask?.Wait();
			updateTemperatureLeftTask?.Wait();
			updateTemperatureMidTask?.Wait();
			updateTemperatureRightTask?.Wait();
			updateTemperatureSBCTask?.Wait();
			update3VSBTask?.Wait();
			updateAVCCTask?.Wait();
			updateBattTask?.Wait();
			updateCore1Task?.Wait();
			updateCore2Task?.Wait();
			updateMinus12Task?.Wait();
			updateMinus5Task?.Wait();
			updatePlus12Task?.Wait();
			updatePlus33Task?.Wait();
			updatePlus5Task?.Wait();
			updateVTTTask?.Wait();

			// Only a handle that was opened and reports itself valid is released.
			if (chassisHandle != null && !chassisHandle.IsInvalid)
			{
				chassisHandle.Dispose();
				chassisHandle.SetHandleAsInvalid();
			}

			// This is set only after every wait and the release have completed. If a Wait throws,
			// disposed stays false and a later call repeats the cleanup.
			disposed = true;
		}
	}
}
