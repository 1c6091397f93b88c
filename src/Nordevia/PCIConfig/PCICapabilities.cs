/*
 * Holds the decoded contents of PCI capability entries, one serializable class per capability
 * kind, each deriving from PCIEntryCapability and exposing its values only through field-backed
 * get/set properties. None of these classes reads or checks hardware itself: whatever builds them
 * assigns the properties, and callers read them back unchanged. Boolean properties carry one-byte
 * marshalling attributes so that interop callers see each flag as a single byte. PCILocation
 * closes the file as a small value-like key naming a device by bus, device and function, with
 * equality and hashing over those three numbers.
 */
namespace Nordevia.PCIConfig
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Runtime serialization under [Serializable] writes the private backing fields by name, so
	/// renaming a field in any class here stops earlier serialized data from restoring that value.
	/// The setters do no range checks, so zero, huge queue sizes or PCIAGPSpeed values outside the
	/// enum's named members are all stored exactly as given.
	/// </summary>
	[Serializable]
	public class PCIAGPCapability : PCIEntryCapability
	{
		/// <summary>
		/// This is a System.Version reference, so it stays null until something assigns it, and
		/// readers must handle that case.
		/// </summary>
		private Version supportedVersion;

		public Version SupportedVersion
		{
			get { return supportedVersion; }
			set { supportedVersion = value; }
		}

		private uint requestQueueEntries;

		public uint RequestQueueEntries
		{
			get { return requestQueueEntries; }
			set { requestQueueEntries = value; }
		}

		private uint requestQueueMaxEntries;

		public uint RequestQueueMaxEntries
		{
			get { return requestQueueMaxEntries; }
			set { requestQueueMaxEntries = value; }
		}

		private bool sidebandAddressingSupported;

		public bool IsSidebandAddressingSupported
		{
			// The U1 attributes make interop callers see this bool as a single byte rather than
			// the four-byte default for marshalled bools; keep them on both accessors so getter
			// and setter agree on the size.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return sidebandAddressingSupported; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { sidebandAddressingSupported = value; }
		}

		private bool sidebandAddressingEnabled;

		public bool IsSidebandAddressingEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return sidebandAddressingEnabled; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { sidebandAddressingEnabled = value; }
		}

		private bool addressesOver4GBSupported;

		public bool IsAddressesOver4GBSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return addressesOver4GBSupported; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { addressesOver4GBSupported = value; }
		}

		private bool addressesOver4GBEnabled;

		public bool IsAddressesOver4GBEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return addressesOver4GBEnabled; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { addressesOver4GBEnabled = value; }
		}

		private bool fastWritesSupported;

		public bool IsFastWritesSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return fastWritesSupported; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { fastWritesSupported = value; }
		}

		private bool fastWritesEnabled;

		public bool IsFastWritesEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return fastWritesEnabled; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { fastWritesEnabled = value; }
		}

		private PCIAGPSpeed transferRate;

		public PCIAGPSpeed TransferRate
		{
			get { return transferRate; }
			set { transferRate = value; }
		}

		private PCIAGPSpeed supportedTransferRates;

		public PCIAGPSpeed SupportedTransferRates
		{
			get { return supportedTransferRates; }
			set { supportedTransferRates = value; }
		}

		private PCIAGPCalibrationCycle calibrationCycle;

		public PCIAGPCalibrationCycle CalibrationCycle
		{
			get { return calibrationCycle; }
			set { calibrationCycle = value; }
		}

		private uint asyncRequestSize;

		public uint AsyncRequestSize
		{
			get { return asyncRequestSize; }
			set { asyncRequestSize = value; }
		}

		private uint optimumAsyncRequestSize;

		public uint OptimumAsyncRequestSize
		{
			get { return optimumAsyncRequestSize; }
			set { optimumAsyncRequestSize = value; }
		}

		private bool hostProcessTranslated;

		public bool IsHostProcessTranslated
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return hostProcessTranslated; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { hostProcessTranslated = value; }
		}
	}

	/// <summary>
	/// Like the AGP class, this only stores values; it does not tie PMCSR, StatusFlags, Flags or
	/// Data together, so setting one never updates another.
	/// </summary>
	[Serializable]
	public class PCIPowerManagementCapability : PCIEntryCapability
	{
		private PCIPowerManagementFlags flags;

		public PCIPowerManagementFlags Flags
		{
			get { return flags; }
			set { flags = value; }
		}

		private uint dynamicClock;

		public uint DynamicClock
		{
			get { return dynamicClock; }
			set { dynamicClock = value; }
		}

		private uint version;

		/// <summary>
		/// Unlike the AGP class's System.Version property, this Version is a plain uint, so it
		/// starts at zero rather than null.
		/// </summary>
		public uint Version
		{
			get { return version; }
			set { version = value; }
		}

		private uint pmcsr;

		public uint PMCSR
		{
			get { return pmcsr; }
			set { pmcsr = value; }
		}

		private uint dataSelect;

		public uint DataSelect
		{
			get { return dataSelect; }
			set { dataSelect = value; }
		}

		/// <summary>
		/// This is a float that defaults to 0 and is kept apart from Data; no scaling is applied to
		/// Data inside this class.
		/// </summary>
		private float dataSelectScale;

		public float DataSelectScale
		{
			get { return dataSelectScale; }
			set { dataSelectScale = value; }
		}

		private PCIPowerManagementStatusFlags statusFlags;

		public PCIPowerManagementStatusFlags StatusFlags
		{
			get { return statusFlags; }
			set { statusFlags = value; }
		}

		private uint data;

		public uint Data
		{
			get { return data; }
			set { data = value; }
		}
	}

	[Serializable]
	public class PCIVitalProductDataCapability : PCIEntryCapability
	{
		internal static unsafe PCIVitalProductDataCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCIVitalProductDataCapability();
		}
	}

	/// <summary>
	/// Chassis, First and Slots are independent fields with no validation between them.
	/// </summary>
	[Serializable]
	public class PCISlotIdentificationDataCapability : PCIEntryCapability
	{
		private uint chassis;

		public uint Chassis
		{
			get { return chassis; }
			set { chassis = value; }
		}

		private bool first;

		public bool First
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return first; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { first = value; }
		}

		private uint slots;

		public uint Slots
		{
			get { return slots; }
			set { slots = value; }
		}
	}

	/// <summary>
	/// IsEnabled is stored separately from the address and the mask and pending words, so a false
	/// flag does not clear or hide those values.
	/// </summary>
	[Serializable]
	public class PCIMessageSignaledInterruptCapability : PCIEntryCapability
	{
		private bool enabled;

		public bool IsEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return enabled; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { enabled = value; }
		}

		private uint messageAddress;

		public uint MessageAddress
		{
			get { return messageAddress; }
			set { messageAddress = value; }
		}

		private uint maskBits;

		public uint MaskBits
		{
			get { return maskBits; }
			set { maskBits = value; }
		}

		private uint pendingBits;

		public uint PendingBits
		{
			get { return pendingBits; }
			set { pendingBits = value; }
		}
	}

	[Serializable]
	public class PCICompactHotSwapCapability : PCIEntryCapability
	{
		internal static unsafe PCICompactHotSwapCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCICompactHotSwapCapability();
		}
	}

	/// <summary>
	/// Every member is a plain stored value; the designed maxima are not compared with the current
	/// MaxMemoryRead or MaxSplitTransactions, so a current value above its designed limit is
	/// accepted.
	/// </summary>
	[Serializable]
	public class PCIXCapability : PCIEntryCapability
	{
		private bool dataParityErrorRecovery;

		public bool DataParityErrorRecovery
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return dataParityErrorRecovery; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { dataParityErrorRecovery = value; }
		}

		private bool relaxedOrdering;

		public bool RelaxedOrdering
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return relaxedOrdering; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { relaxedOrdering = value; }
		}

		private uint maxMemoryRead;

		public uint MaxMemoryRead
		{
			get { return maxMemoryRead; }
			set { maxMemoryRead = value; }
		}

		private uint maxSplitTransactions;

		public uint MaxSplitTransactions
		{
			get { return maxSplitTransactions; }
			set { maxSplitTransactions = value; }
		}

		private uint functionNumber;

		public uint FunctionNumber
		{
			get { return functionNumber; }
			set { functionNumber = value; }
		}

		private uint deviceNumber;

		public uint DeviceNumber
		{
			get { return deviceNumber; }
			set { deviceNumber = value; }
		}

		private uint busNumber;

		public uint BusNumber
		{
			get { return busNumber; }
			set { busNumber = value; }
		}

		private uint busAddressWidth;

		public uint BusAddressWidth
		{
			get { return busAddressWidth; }
			set { busAddressWidth = value; }
		}

		private uint maxBusFrequency;

		public uint MaxBusFrequency
		{
			get { return maxBusFrequency; }
			set { maxBusFrequency = value; }
		}

		private bool splitCompleationDiscarded;

		public bool SplitCompleationDiscarded
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return splitCompleationDiscarded; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { splitCompleationDiscarded = value; }
		}

		private bool unexpectedSplitCompleation;

		public bool UnexpectedSplitCompleation
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return unexpectedSplitCompleation; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unexpectedSplitCompleation = value; }
		}

		private PCIXDeviceComplexity deviceComplexity;

		public PCIXDeviceComplexity DeviceComplexity
		{
			get { return deviceComplexity; }
			set { deviceComplexity = value; }
		}

		private uint designedMaxMemoryRead;

		public uint DesignedMaxMemoryRead
		{
			get { return designedMaxMemoryRead; }
			set { designedMaxMemoryRead = value; }
		}

		private uint designedMaxSplitTransactions;

		public uint DesignedMaxSplitTransactions
		{
			get { return designedMaxSplitTransactions; }
			set { designedMaxSplitTransactions = value; }
		}

		private uint designedMaxCumulativeReadSize;

		public uint DesignedMaxCumulativeReadSize
		{
			get { return designedMaxCumulativeReadSize; }
			set { designedMaxCumulativeReadSize = value; }
		}

		private bool receivedSplitCompleationError;

		public bool ReceivedSplitCompleationError
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return receivedSplitCompleationError; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { receivedSplitCompleationError = value; }
		}
	}

	[Serializable]
	public class PCIHyperTransportCapability : PCIEntryCapability
	{
		internal static unsafe PCIHyperTransportCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCIHyperTransportCapability();
		}
	}

	[Serializable]
	public class PCIVendorSpecificCapability : PCIEntryCapability
	{
		/// <summary>
		/// The getter hands back the stored array itself, so a caller that changes its bytes
		/// changes this capability's data. The field is null until assigned, so readers must check
		/// before using it.
		/// </summary>
		private byte[] data;

		public byte[] Data
		{
			get { return data; }
			set { data = value; }
		}
	}

	[Serializable]
	public class PCIDebugCapability : PCIEntryCapability
	{
		private uint bar;

		public uint Bar
		{
			get { return bar; }
			set { bar = value; }
		}

		private uint offset;

		public uint Offset
		{
			get { return offset; }
			set { offset = value; }
		}
	}

	[Serializable]
	public class PCICompactCentralResourceControlCapability : PCIEntryCapability
	{
		internal static unsafe PCICompactCentralResourceControlCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCICompactCentralResourceControlCapability();
		}
	}

	[Serializable]
	public class PCIHotPlugCapability : PCIEntryCapability
	{
		internal static unsafe PCIHotPlugCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCIHotPlugCapability();
		}
	}

	[Serializable]
	public class PCISystemIdCapability : PCIEntryCapability
	{
		internal static unsafe PCISystemIdCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCISystemIdCapability();
		}
	}

	[Serializable]
	public class PCIAGPTargetBridgeCapability : PCIEntryCapability
	{
		internal static unsafe PCIAGPTargetBridgeCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCIAGPTargetBridgeCapability();
		}
	}

	[Serializable]
	public class PCISecureDeviceCapability : PCIEntryCapability
	{
		internal static unsafe PCISecureDeviceCapability ReadCapability(uint startOffset, byte* cfg)
		{
			return new PCISecureDeviceCapability();
		}
	}

	/// <summary>
	/// Register-valued members such as DeviceControl, LinkStatus or SlotCapability are kept as raw
	/// uints, and no bit fields are decoded here. Decoding is left to the code that reads these
	/// properties.
	/// </summary>
	[Serializable]
	public class PCIExpressCapability : PCIEntryCapability
	{
		private uint version;

		public uint Version
		{
			get { return version; }
			set { version = value; }
		}

		private uint portType;

		public uint PortType
		{
			get { return portType; }
			set { portType = value; }
		}

		private bool slotImplemented;

		public bool SlotImplemented
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return slotImplemented; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { slotImplemented = value; }
		}

		private uint interruptMessageNumber;

		public uint InterruptMessageNumber
		{
			get { return interruptMessageNumber; }
			set { interruptMessageNumber = value; }
		}

		private uint capabilitiesRegister;

		public uint CapabilitiesRegister
		{
			get { return capabilitiesRegister; }
			set { capabilitiesRegister = value; }
		}

		private uint deviceCapability;

		public uint DeviceCapability
		{
			get { return deviceCapability; }
			set { deviceCapability = value; }
		}

		private uint deviceControl;

		public uint DeviceControl
		{
			get { return deviceControl; }
			set { deviceControl = value; }
		}

		private uint deviceStatus;

		public uint DeviceStatus
		{
			get { return deviceStatus; }
			set { deviceStatus = value; }
		}

		private uint linkCapability;

		public uint LinkCapability
		{
			get { return linkCapability; }
			set { linkCapability = value; }
		}

		private uint linkControl;

		public uint LinkControl
		{
			get { return linkControl; }
			set { linkControl = value; }
		}

		private uint linkStatus;

		public uint LinkStatus
		{
			get { return linkStatus; }
			set { linkStatus = value; }
		}

		private uint slotCapability;

		public uint SlotCapability
		{
			get { return slotCapability; }
			set { slotCapability = value; }
		}

		private uint slotControl;

		public uint SlotControl
		{
			get { return slotControl; }
			set { slotControl = value; }
		}

		private uint slotStatus;

		public uint SlotStatus
		{
			get { return slotStatus; }
			set { slotStatus = value; }
		}

		private uint rootStatus;

		public uint RootStatus
		{
			get { return rootStatus; }
			set { rootStatus = value; }
		}
	}

	/// <summary>
	/// Equality and hashing depend on the mutable Bus, Device and Function values. Changing any of
	/// them while the object is a key in a dictionary or hash set leaves it filed under its old
	/// hash, so lookups by the new value fail.
	/// </summary>
	[Serializable]
	public class PCILocation : IEquatable<PCILocation>
	{
		private uint device;

		public uint Device
		{
			get { return device; }
			set { device = value; }
		}

		private uint bus;

		public uint Bus
		{
			get { return bus; }
			set { bus = value; }
		}

		private uint function;

		public uint Function
		{
			get { return function; }
			set { function = value; }
		}

		/// <summary>
		/// The parameter order is device, bus, function, not bus first. A call such as new
		/// PCILocation(0, 2, 1) means device 0 on bus 2, function 1, so swapping the first two
		/// arguments silently names another slot.
		/// </summary>
		public PCILocation(uint device, uint bus, uint func)
		{
			this.device = device;
			this.bus = bus;
			function = func;
		}

		/// <summary>
		/// A null argument gives false. Otherwise two locations are equal only when all three
		/// numbers match, and a derived instance passed here is compared by those fields alone.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(PCILocation other)
		{
			return (other != null && device == other.device && bus == other.bus && function == other.function);
		}

		/// <summary>
		/// Only an argument whose runtime type is exactly PCILocation reaches the typed comparison.
		/// An instance of a derived class, any other type, or null returns false here, even when
		/// its three numbers match.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object other)
		{
			if (other != null && other.GetType() == typeof(PCILocation))
			{
				return Equals((PCILocation)other);
			}
			return false;
		}

		/// <summary>
		/// Packs the fields as bus &lt;&lt; 16 | device &lt;&lt; 8 | function. For example, bus 1,
		/// device 2 and function 3 give 0x010203, which is 66051. Values above 255 spill into the
		/// neighbouring field's bits, so distinct locations can share a hash, but equal locations
		/// always hash the same, which is the rule Equals needs.
		/// </summary>
		public override int GetHashCode()
		{
			return ((int)bus << 8 | (int)device) << 8 | ((int)function);
		}
	}
}
