using System;

namespace SDK.HWMonitorManaged
{
	/// <summary>
	/// The chassis power supply's readings, as HWMonitor reports them. Kept in snapshots.
	/// </summary>
	[Serializable]
	public class ChassisPsuInformation
	{
		public int Temperature { get; set; }
		public int VoltagePlus12 { get; set; }
		public int VoltagePlus3_3 { get; set; }
		public int Voltage5VSB { get; set; }
		public int VoltagePlus5 { get; set; }
		public int VoltagePlus1_8 { get; set; }
	}

	/// <summary>
	/// What the chassis EEPROM says is fitted. Kept in snapshots.
	/// </summary>
	[Serializable]
	public class ChassisEPROMInformation
	{
		public bool IsLeftFanConnected { get; set; }
		public bool IsMiddleFanConnected { get; set; }
		public bool IsRightFanConnected { get; set; }
	}
}
