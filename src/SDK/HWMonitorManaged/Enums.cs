namespace SDK.HWMonitorManaged
{
	/// <summary>
	/// Chassis sensors: the three fans and temperatures, and the SBC's temperature and voltages.
	/// </summary>
	public enum ChassisParameter
	{
		FanSpeedLeft,
		FanSpeedMiddle,
		FanSpeedRight,
		TemperatureLeft,
		TemperatureMiddle,
		TemperatureRight,
		TemperatureSBC,
		Voltage3VSB,
		VoltageAVCC,
		VoltageBattery,
		VoltageCore1,
		VoltageCore2,
		VoltageMinus12,
		VoltageMinus5,
		VoltagePlus12,
		VoltagePlus3_3,
		VoltagePlus5,
		VoltageVTT,

		// Voltages that only the validation rules name.
		Voltage12V,
		VoltageInput12V,
		VoltageInput3V3,
		VoltageInput5V,
		VoltageMc33884,
		VoltageMgmt,
		VoltagePex0Core,
		VoltagePex0Mgt,
		VoltagePex1Core,
		VoltagePex1Mgt,
		VoltageSensor1,
		VoltageSensor2,
		VoltageSensor3,
		Voltage3V3
	}

	/// <summary>
	/// Chassis power supply readings.
	/// </summary>
	public enum ChassisPsuParameter
	{
		Temperature,
		VoltagePlus12,
		VoltagePlus3_3,
		Voltage5VSB,
		VoltagePlus5,
		VoltagePlus1_8,
		InputCurrent,
		InputVoltage,
		OutputCurrent,
		OutputVoltage,
		ShuntVoltage
	}

	public enum CpuParameter
	{
		Temperature,
		FanSpeed,
		CoreVoltage
	}

	public enum GpuParameter
	{
		Temperature,
		FanSpeed,
		CoreVoltage,
		CardIndex,
		CardHandle,
		CardModel
	}

	/// <summary>
	/// Capture (Vision) card readings; Temperature, Limit and Critical are in degrees C.
	/// </summary>
	public enum VisionParameter
	{
		Temperature,
		Type,
		PCIBus,
		PCIInfo,
		Limit,
		Critical
	}

	public enum JalnovioParameter
	{
		BoardTemperature,
		CPU1Temperature,
		CPU2Temperature,
		CPU3Temperature,
		CPU4Temperature,
		PCIBus,
		BoardTempHardLimit,
		BoardTempSoftLimit,
		CPUHardLimit,
		CPUSoftLimit
	}

	/// <summary>
	/// The chassis platform whose sensor layout the monitor reads; None when unknown.
	/// </summary>
	public enum SupportedPlatform
	{
		None
	}
}
