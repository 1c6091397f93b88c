/*
 * Holds the feature flags of an EDID: three power-saving support flags, a display type, and three
 * flags for colour information, preferred timing mode and default GTF support. Each bool is false
 * on a new instance and is marshalled as one byte through its accessors.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDFeatureSupport
	{
		/// <summary>
		/// The three power flags (standby, suspend and very-low-power) are independent, and setting
		/// one does not change the others.
		/// </summary>
		private bool isStandbySupported;

		private bool isSuspendSupported;

		private bool isVeryLowPowerSupported;

		/// <summary>
		/// Stays at the enum's zero value until assigned, because the constructor sets nothing.
		/// </summary>
		private EDIDDisplayType displayType;

		private bool isColorInformationRequired;

		private bool isPreferredTimingModeRequired;

		private bool isDefaultGTFSupported;

		public bool IsStandbySupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isStandbySupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isStandbySupported = value;
			}
		}

		public bool IsSuspendSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isSuspendSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isSuspendSupported = value;
			}
		}

		public bool IsVeryLowPowerSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isVeryLowPowerSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isVeryLowPowerSupported = value;
			}
		}

		/// <summary>
		/// Each EDIDDisplayType member names both meanings: colour type for analog inputs and colour
		/// encoding for digital ones.
		/// </summary>
		public EDIDDisplayType DisplayType
		{
			get
			{
				return this.displayType;
			}
			set
			{
				this.displayType = value;
			}
		}

		public bool IsColorInformationRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isColorInformationRequired;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isColorInformationRequired = value;
			}
		}

		/// <summary>
		/// No link is kept between this flag and EDIDDetailedTimingsArea.PreferredMode, so a true
		/// value here does not ensure that a preferred mode is present there.
		/// </summary>
		public bool IsPreferredTimingModeRequired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isPreferredTimingModeRequired;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isPreferredTimingModeRequired = value;
			}
		}

		public bool IsDefaultGTFSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isDefaultGTFSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isDefaultGTFSupported = value;
			}
		}

		public EDIDFeatureSupport()
		{
		}
	}
}
