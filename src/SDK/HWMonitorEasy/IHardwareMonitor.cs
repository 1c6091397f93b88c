/*
 * Defines what the monitor and its per-device components expose. The monitor owns five component
 * lists and the shared settings. Each component is a parameter source for its own enum, with one
 * parameter property per sensor. Callers run Initialize before reading the lists, because
 * HardwareMonitor fills them there. Disposing the monitor disposes every component in those lists.
 */
using System;
using System.Collections.Generic;
using SDK.HWMonitorManaged;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// The machine's hardware monitor: its components and the rates at which they are polled.
	/// </summary>
	public interface IHardwareMonitor : IDisposable
	{
		/// <summary>
		/// Settable, so a caller may replace the whole rate table at once instead of setting rates
		/// one by one.
		/// </summary>
		HardwareMonitorSettings Settings { get; set; }
		/// <summary>
		/// HardwareMonitor sets this only after all five kinds have been probed, even when every
		/// list comes back empty. A missing native library throws first and leaves it false.
		/// </summary>
		bool IsInitialised { get; }
		/// <summary>
		/// HardwareMonitor keeps None and passes it to every chassis open.
		/// </summary>
		SupportedPlatform Platform { get; }
		/// <summary>
		/// Entries are in probe order: entry i was opened with id i. Probing stops at the first id
		/// HWMonitor refuses, so with ids 0, 1 and 3 present the list holds only 0 and 1.
		/// </summary>
		List<IHardwareMonitorCPU> CPUs { get; }
		List<IHardwareMonitorGPU> GPUs { get; }
		List<IHardwareMonitorJALNOVIO> JALNOVIO { get; }
		List<IHardwareMonitorVision> Vision { get; }
		List<IHardwareMonitorChassis> Chassis { get; }

		void Initialize();
	}

	/// <summary>
	/// The components below hold one parameter per sensor; a parameter the device does not support
	/// is null.
	/// </summary>
	public interface IHardwareMonitorCPU : IHardwareMonitorParameterSource<CpuParameter>, IDisposable
	{
		int Index { get; }
		IHardwareMonitorParameter<CpuParameter> Temperature { get; }
		IHardwareMonitorParameter<CpuParameter> FanSpeed { get; }
		IHardwareMonitorParameter<CpuParameter> CoreVoltage { get; }
	}

	public interface IHardwareMonitorGPU : IHardwareMonitorParameterSource<GpuParameter>, IDisposable
	{
		int Index { get; }
		IHardwareMonitorParameter<GpuParameter> Temperature { get; }
		IHardwareMonitorParameter<GpuParameter> FanSpeed { get; }
		IHardwareMonitorParameter<GpuParameter> CoreVoltage { get; }
		IHardwareMonitorParameter<GpuParameter> CardIndex { get; }
		IHardwareMonitorParameter<GpuParameter> CardHandle { get; }
		IHardwareMonitorParameter<GpuParameter> CardModel { get; }

		/// <summary>
		/// Parts may be null. Two locations match only when bus, device and function all match, so
		/// a null part matches only another null.
		/// </summary>
		HardwareMonitorPCILocation GetLocation();
	}

	/// <summary>
	/// Besides its sensor parameters, the chassis exposes its power supply and EEPROM readings as
	/// plain data records rather than parameters.
	/// </summary>
	public interface IHardwareMonitorChassis : IHardwareMonitorParameterSource<ChassisParameter>, IDisposable
	{
		int Index { get; }
		ChassisPsuInformation PSUInformation { get; }
		ChassisEPROMInformation EPROMInformation { get; }
		IHardwareMonitorParameter<ChassisParameter> FanspeedLeft { get; }
		IHardwareMonitorParameter<ChassisParameter> FanspeedMiddle { get; }
		IHardwareMonitorParameter<ChassisParameter> FanspeedRight { get; }
		IHardwareMonitorParameter<ChassisParameter> TemperatureLeft { get; }
		IHardwareMonitorParameter<ChassisParameter> TemperatureMiddle { get; }
		IHardwareMonitorParameter<ChassisParameter> TemperatureRight { get; }
		IHardwareMonitorParameter<ChassisParameter> SBCTemperature { get; }
		IHardwareMonitorParameter<ChassisParameter> Voltage3VSB { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageAVCC { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageBattery { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageCore1 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageCore2 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageMinus12 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageMinus5 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltagePlus12 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltagePlus3_3 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltagePlus5 { get; }
		IHardwareMonitorParameter<ChassisParameter> VoltageVTT { get; }
	}

	public interface IHardwareMonitorJALNOVIO : IHardwareMonitorParameterSource<JalnovioParameter>, IDisposable
	{
		int Index { get; }
		string Name { get; }
		IHardwareMonitorParameter<JalnovioParameter> BoardTemperature { get; }
		IHardwareMonitorParameter<JalnovioParameter> CPU1Temperature { get; }
		IHardwareMonitorParameter<JalnovioParameter> CPU2Temperature { get; }
		IHardwareMonitorParameter<JalnovioParameter> CPU3Temperature { get; }
		IHardwareMonitorParameter<JalnovioParameter> CPU4Temperature { get; }
		IHardwareMonitorParameter<JalnovioParameter> PCIBus { get; }

		HardwareMonitorPCILocation GetLocation();
	}

	public interface IHardwareMonitorVision : IHardwareMonitorParameterSource<VisionParameter>, IDisposable
	{
		int Index { get; }
		string Name { get; }
		IHardwareMonitorParameter<VisionParameter> Temperature { get; }
		IHardwareMonitorParameter<VisionParameter> Type { get; }
		IHardwareMonitorParameter<VisionParameter> PCIBus { get; }
		IHardwareMonitorParameter<VisionParameter> PCIInfo { get; }

		HardwareMonitorPCILocation GetLocation();
	}
}
