namespace Nordevia.PCIConfig
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Base of the capability records read from a function's capability list. The known types
	/// are the records the bus scan creates.
	/// </summary>
	[Serializable]
	[KnownType(typeof(PCIVitalProductDataCapability))]
	[KnownType(typeof(PCICompactHotSwapCapability))]
	[KnownType(typeof(PCIHyperTransportCapability))]
	[KnownType(typeof(PCICompactCentralResourceControlCapability))]
	[KnownType(typeof(PCIHotPlugCapability))]
	[KnownType(typeof(PCISystemIdCapability))]
	[KnownType(typeof(PCIAGPTargetBridgeCapability))]
	[KnownType(typeof(PCISecureDeviceCapability))]
	public abstract class PCIEntryCapability
	{
	}
}
