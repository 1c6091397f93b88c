using System;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// Where a monitored card sits on the PCI bus; null where the device does not say. The device
	/// models build it from PCI entries (uint) and the components from their readings (int), so the
	/// one constructor takes long? and accepts int, uint or null in each position. Two locations are
	/// equal when all three parts are.
	/// </summary>
	[Serializable]
	public class HardwareMonitorPCILocation
	{
		public HardwareMonitorPCILocation(long? bus, long? device, long? function)
		{
			Bus = bus;
			Device = device;
			Function = function;
		}

		public long? Bus { get; }
		public long? Device { get; }
		public long? Function { get; }

		public override bool Equals(object obj)
		{
			return obj is HardwareMonitorPCILocation other && Bus == other.Bus && Device == other.Device && Function == other.Function;
		}

		public override int GetHashCode()
		{
			return (Bus, Device, Function).GetHashCode();
		}
	}
}
