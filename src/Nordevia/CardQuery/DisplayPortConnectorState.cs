/*
 * Carries a snapshot of one DisplayPort connector: the link settings in use, read and write DPCD
 * error counters, capability values read from the DPCD, per-port arrays and two HDCP status
 * values. Every member is a field behind a pass-through property, so the class does no work of its
 * own. The constructor sets nothing, so each value keeps its type default until a setter or
 * deserialization assigns it. Because the type is [Serializable], its private fields rather than
 * its properties make up the binary serialized form, so renaming or retyping a field changes that
 * form.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class DisplayPortConnectorState
	{
		/// <summary>
		/// False until set; the accessors below marshal it as a single byte.
		/// </summary>
		private bool enabled;

		/// <summary>
		/// Lane count and link rate in use sit beside DPCD_MaxLaneCount and DPCD_MaxLinkRate, and
		/// nothing here checks that the in-use values stay within those maxima.
		/// </summary>
		private int numberOfLanesInUse;

		/// <summary>
		/// Stored as one whole int; this class never tests its individual bits.
		/// </summary>
		private int laneFaultMask;

		private int linkRateInUse;

		/// <summary>
		/// Voltage swing and pre-emphasis levels are raw ints with no range check.
		/// </summary>
		private int voltageSwingLevel;

		private int preEmphasisLevel;

		/// <summary>
		/// The seven write counters from here mirror the first seven read counters below, kind for
		/// kind: busy, timeout, NACK, comms error, ACK error, defer and max retries exceeded.
		/// </summary>
		private int dpcdWriteBusyCounter;

		private int dpcdWriteTimeoutCounter;

		private int dpcdWriteNACKCounter;

		private int dpcdWriteCommsErrorCounter;

		private int dpcdWriteACKErrorCounter;

		private int dpcdWriteDeferCounter;

		private int dpcdWriteMaxRetriesExceededCounter;

		private int dpcdReadBusyCounter;

		private int dpcdReadTimeoutCounter;

		private int dpcdReadNACKCounter;

		private int dpcdReadCommsErrorCounter;

		private int dpcdReadACKErrorCounter;

		private int dpcdReadDeferCounter;

		private int dpcdReadMaxRetriesExceededCounter;

		/// <summary>
		/// Has no write-side counterpart, so the read group holds eight counters against the write
		/// group's seven.
		/// </summary>
		private int dpcdReadShortCounter;

		/// <summary>
		/// Training-cycle and mode-change counts have no increment or reset logic here; they start
		/// at zero and change only when set.
		/// </summary>
		private int countOfTrainingCycles;

		private int countOfModeChanges;

		/// <summary>
		/// Minor and major revision are two separate ints rather than a System.Version, so ordering
		/// two revisions means comparing major first, then minor.
		/// </summary>
		private int dpcdMinorRevision;

		private int dpcdMajorRevision;

		private int dpcdMaxLinkRate;

		private int dpcdMaxLaneCount;

		private bool dpcdTestPattern3Supported;

		private bool dpcdEnhancedFrameCapable;

		/// <summary>
		/// Kept as an int, unlike the neighbouring capability values, which are bools.
		/// </summary>
		private int dpcdMaxDownspread;

		private bool dpcdNoAuxHandshakeLinkTraining;

		/// <summary>
		/// Not tied to the lengths of the DPCD_RecvPort arrays; nothing here sizes those arrays
		/// from this count or checks them against it.
		/// </summary>
		private int dpcdNumberOfReceiverPorts;

		private bool dpcdDownStreamPortPresent;

		/// <summary>
		/// A single int for the downstream port type, separate from dpcdDwnStmPortType, which holds
		/// one DisplayPortNativeSinkType per array element.
		/// </summary>
		private int dpcdDownStreamPortType;

		private bool dpcdFormatConversion;

		private int dpcdMainLinkChannelCoding;

		/// <summary>
		/// Like the receiver-port count, this is not checked against the lengths of the DwnStmPort
		/// arrays.
		/// </summary>
		private int dpcdDownStreamPortCount;

		/// <summary>
		/// These five per-port arrays and the two symbol-error arrays below are null until
		/// assigned, and nothing here gives them a length.
		/// </summary>
		private bool[] dpcdRecvPortLocalEDIDPresent;

		private bool[] dpcdRecvPortAssociatedToPrecedingPort;

		private int[] dpcdRecvPortBufferSize;

		private DisplayPortNativeSinkType[] dpcdDwnStmPortType;

		private bool[] dpcdDwnStmPortHPD;

		/// <summary>
		/// Read alongside dpcdSymbolErrorCounterValid, but the two are separate arrays and no code
		/// here keeps their lengths equal.
		/// </summary>
		private int[] dpcdSymbolErrorCounter;

		private bool[] dpcdSymbolErrorCounterValid;

		private bool dpcdTestCRCSupported;

		/// <summary>
		/// A plain int with no link to the downstream-port fields.
		/// </summary>
		private int dpcdSinkCount;

		/// <summary>
		/// An unsigned 64-bit raw code, unlike hdcpStatusCode, which holds an HDCPAuthResultCode
		/// enum value.
		/// </summary>
		private ulong hdcpLinkStatusCode;

		/// <summary>
		/// It takes the enum's zero value, HDCPAuthResultCode.NoStatus, until it is assigned.
		/// </summary>
		private HDCPAuthResultCode hdcpStatusCode;

		public bool Enabled
		{
			// MarshalAs U1 on the return value and on the setter parameter makes interop callers
			// see this bool as one byte rather than the default four-byte BOOL; every other bool
			// property in this class does the same.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.enabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.enabled = value;
			}
		}

		public int NumberOfLanesInUse
		{
			get
			{
				return this.numberOfLanesInUse;
			}
			set
			{
				this.numberOfLanesInUse = value;
			}
		}

		public int LaneFaultMask
		{
			get
			{
				return this.laneFaultMask;
			}
			set
			{
				this.laneFaultMask = value;
			}
		}

		public int LinkRateInUse
		{
			get
			{
				return this.linkRateInUse;
			}
			set
			{
				this.linkRateInUse = value;
			}
		}

		public int VoltageSwingLevel
		{
			get
			{
				return this.voltageSwingLevel;
			}
			set
			{
				this.voltageSwingLevel = value;
			}
		}

		public int PreEmphasisLevel
		{
			get
			{
				return this.preEmphasisLevel;
			}
			set
			{
				this.preEmphasisLevel = value;
			}
		}

		public int DPCDWriteBusyCounter
		{
			get
			{
				return this.dpcdWriteBusyCounter;
			}
			set
			{
				this.dpcdWriteBusyCounter = value;
			}
		}

		public int DPCDWriteTimeoutCounter
		{
			get
			{
				return this.dpcdWriteTimeoutCounter;
			}
			set
			{
				this.dpcdWriteTimeoutCounter = value;
			}
		}

		public int DPCDWriteNACKCounter
		{
			get
			{
				return this.dpcdWriteNACKCounter;
			}
			set
			{
				this.dpcdWriteNACKCounter = value;
			}
		}

		public int DPCDWriteCommsErrorCounter
		{
			get
			{
				return this.dpcdWriteCommsErrorCounter;
			}
			set
			{
				this.dpcdWriteCommsErrorCounter = value;
			}
		}

		public int DPCDWriteACKErrorCounter
		{
			get
			{
				return this.dpcdWriteACKErrorCounter;
			}
			set
			{
				this.dpcdWriteACKErrorCounter = value;
			}
		}

		public int DPCDWriteDeferCounter
		{
			get
			{
				return this.dpcdWriteDeferCounter;
			}
			set
			{
				this.dpcdWriteDeferCounter = value;
			}
		}

		public int DPCDWriteMaxRetriesExceededCounter
		{
			get
			{
				return this.dpcdWriteMaxRetriesExceededCounter;
			}
			set
			{
				this.dpcdWriteMaxRetriesExceededCounter = value;
			}
		}

		public int DPCDReadBusyCounter
		{
			get
			{
				return this.dpcdReadBusyCounter;
			}
			set
			{
				this.dpcdReadBusyCounter = value;
			}
		}

		public int DPCDReadTimeoutCounter
		{
			get
			{
				return this.dpcdReadTimeoutCounter;
			}
			set
			{
				this.dpcdReadTimeoutCounter = value;
			}
		}

		public int DPCDReadNACKCounter
		{
			get
			{
				return this.dpcdReadNACKCounter;
			}
			set
			{
				this.dpcdReadNACKCounter = value;
			}
		}

		public int DPCDReadCommsErrorCounter
		{
			get
			{
				return this.dpcdReadCommsErrorCounter;
			}
			set
			{
				this.dpcdReadCommsErrorCounter = value;
			}
		}

		public int DPCDReadACKErrorCounter
		{
			get
			{
				return this.dpcdReadACKErrorCounter;
			}
			set
			{
				this.dpcdReadACKErrorCounter = value;
			}
		}

		public int DPCDReadDeferCounter
		{
			get
			{
				return this.dpcdReadDeferCounter;
			}
			set
			{
				this.dpcdReadDeferCounter = value;
			}
		}

		public int DPCDReadMaxRetriesExceededCounter
		{
			get
			{
				return this.dpcdReadMaxRetriesExceededCounter;
			}
			set
			{
				this.dpcdReadMaxRetriesExceededCounter = value;
			}
		}

		public int DPCDReadShortCounter
		{
			get
			{
				return this.dpcdReadShortCounter;
			}
			set
			{
				this.dpcdReadShortCounter = value;
			}
		}

		public int CountOfTrainingCycles
		{
			get
			{
				return this.countOfTrainingCycles;
			}
			set
			{
				this.countOfTrainingCycles = value;
			}
		}

		public int CountOfModeChanges
		{
			get
			{
				return this.countOfModeChanges;
			}
			set
			{
				this.countOfModeChanges = value;
			}
		}

		public int DPCD_MinorRevision
		{
			get
			{
				return this.dpcdMinorRevision;
			}
			set
			{
				this.dpcdMinorRevision = value;
			}
		}

		public int DPCD_MajorRevision
		{
			get
			{
				return this.dpcdMajorRevision;
			}
			set
			{
				this.dpcdMajorRevision = value;
			}
		}

		public int DPCD_MaxLinkRate
		{
			get
			{
				return this.dpcdMaxLinkRate;
			}
			set
			{
				this.dpcdMaxLinkRate = value;
			}
		}

		public int DPCD_MaxLaneCount
		{
			get
			{
				return this.dpcdMaxLaneCount;
			}
			set
			{
				this.dpcdMaxLaneCount = value;
			}
		}

		public bool DPCD_TestPattern3Supported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.dpcdTestPattern3Supported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.dpcdTestPattern3Supported = value;
			}
		}

		public bool DPCD_EnhancedFrameCapable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.dpcdEnhancedFrameCapable;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.dpcdEnhancedFrameCapable = value;
			}
		}

		public int DPCD_MaxDownspread
		{
			get
			{
				return this.dpcdMaxDownspread;
			}
			set
			{
				this.dpcdMaxDownspread = value;
			}
		}

		public bool DPCD_NoAuxHandshakeLinkTraining
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.dpcdNoAuxHandshakeLinkTraining;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.dpcdNoAuxHandshakeLinkTraining = value;
			}
		}

		public int DPCD_NumberOfReceiverPorts
		{
			get
			{
				return this.dpcdNumberOfReceiverPorts;
			}
			set
			{
				this.dpcdNumberOfReceiverPorts = value;
			}
		}

		public bool DPCD_DownStreamPortPresent
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.dpcdDownStreamPortPresent;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.dpcdDownStreamPortPresent = value;
			}
		}

		public int DPCD_DownStreamPortType
		{
			get
			{
				return this.dpcdDownStreamPortType;
			}
			set
			{
				this.dpcdDownStreamPortType = value;
			}
		}

		public bool DPCD_FormatConversion
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.dpcdFormatConversion;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.dpcdFormatConversion = value;
			}
		}

		public int DPCD_MainLinkChannelCoding
		{
			get
			{
				return this.dpcdMainLinkChannelCoding;
			}
			set
			{
				this.dpcdMainLinkChannelCoding = value;
			}
		}

		public int DPCD_DownStreamPortCount
		{
			get
			{
				return this.dpcdDownStreamPortCount;
			}
			set
			{
				this.dpcdDownStreamPortCount = value;
			}
		}

		/// <summary>
		/// Returns and stores the array reference without copying, so the caller and this object
		/// share one array and writes to its elements change this object.
		/// </summary>
		public bool[] DPCD_RecvPort_LocalEDIDPresent
		{
			get
			{
				return this.dpcdRecvPortLocalEDIDPresent;
			}
			set
			{
				this.dpcdRecvPortLocalEDIDPresent = value;
			}
		}

		public bool[] DPCD_RecvPort_AssociatedToPrecedingPort
		{
			get
			{
				return this.dpcdRecvPortAssociatedToPrecedingPort;
			}
			set
			{
				this.dpcdRecvPortAssociatedToPrecedingPort = value;
			}
		}

		public int[] DPCD_RecvPort_BufferSize
		{
			get
			{
				return this.dpcdRecvPortBufferSize;
			}
			set
			{
				this.dpcdRecvPortBufferSize = value;
			}
		}

		public DisplayPortNativeSinkType[] DPCD_DwnStmPort_Type
		{
			get
			{
				return this.dpcdDwnStmPortType;
			}
			set
			{
				this.dpcdDwnStmPortType = value;
			}
		}

		public bool[] DPCD_DwnStmPort_HPD
		{
			get
			{
				return this.dpcdDwnStmPortHPD;
			}
			set
			{
				this.dpcdDwnStmPortHPD = value;
			}
		}

		/// <summary>
		/// Not compared with DPCD_SymbolErrorCounterValid when set, so the two may be assigned
		/// arrays of different lengths.
		/// </summary>
		public int[] DPCD_SymbolErrorCounter
		{
			get
			{
				return this.dpcdSymbolErrorCounter;
			}
			set
			{
				this.dpcdSymbolErrorCounter = value;
			}
		}

		public bool[] DPCD_SymbolErrorCounterValid
		{
			get
			{
				return this.dpcdSymbolErrorCounterValid;
			}
			set
			{
				this.dpcdSymbolErrorCounterValid = value;
			}
		}

		public bool DPCD_TestCRCSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.dpcdTestCRCSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.dpcdTestCRCSupported = value;
			}
		}

		public int DPCD_SinkCount
		{
			get
			{
				return this.dpcdSinkCount;
			}
			set
			{
				this.dpcdSinkCount = value;
			}
		}

		/// <summary>
		/// The raw 64-bit value passes through unchanged; no decoding happens here.
		/// </summary>
		public ulong HDCPLinkStatusCode
		{
			get
			{
				return this.hdcpLinkStatusCode;
			}
			set
			{
				this.hdcpLinkStatusCode = value;
			}
		}

		public HDCPAuthResultCode HDCPStatusCode
		{
			get
			{
				return this.hdcpStatusCode;
			}
			set
			{
				this.hdcpStatusCode = value;
			}
		}

		/// <summary>
		/// Sets nothing: ints stay 0, bools stay false and every array stays null until assigned.
		/// </summary>
		public DisplayPortConnectorState()
		{
		}
	}
}
