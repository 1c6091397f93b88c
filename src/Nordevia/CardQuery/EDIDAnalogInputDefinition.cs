/*
 * Describes an analog input as one of the two subtypes that EDIDInputDefinition lists in its
 * KnownType attributes. It adds five bool flags for setup, sync and serration options, plus a
 * signal-level object. A member typed as the base, such as EDIDEntry.InputDefinition, can hold an
 * instance of this class.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDAnalogInputDefinition : EDIDInputDefinition
	{
		private bool isBlankToBlackSetupRequired;

		/// <summary>
		/// The field and the property both keep the spelling Seperate, and renaming the field
		/// changes the serialized form of this [Serializable] type.
		/// </summary>
		private bool isSeperateSyncsSupported;

		private bool isCompositeSyncOnHSyncLineSupported;

		private bool isSyncOnGreenSupported;

		private bool isSerrationOfVSyncRequired;

		/// <summary>
		/// Null until assigned; EDIDAnalogSignalLevel has no parameterless constructor, so a value
		/// has to be built from its three voltages.
		/// </summary>
		private EDIDAnalogSignalLevel signalLevel;

		public bool IsBlankToBlackSetupRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isBlankToBlackSetupRequired;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isBlankToBlackSetupRequired = value;
			}
		}

		public bool IsSeperateSyncsSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isSeperateSyncsSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isSeperateSyncsSupported = value;
			}
		}

		public bool IsCompositeSyncOnHSyncLineSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isCompositeSyncOnHSyncLineSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isCompositeSyncOnHSyncLineSupported = value;
			}
		}

		public bool IsSyncOnGreenSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isSyncOnGreenSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isSyncOnGreenSupported = value;
			}
		}

		public bool IsSerrationOfVSyncRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isSerrationOfVSyncRequired;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isSerrationOfVSyncRequired = value;
			}
		}

		public EDIDAnalogSignalLevel SignalLevel
		{
			get
			{
				return this.signalLevel;
			}
			set
			{
				this.signalLevel = value;
			}
		}
	}
}
