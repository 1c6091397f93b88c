/*
 * Holds a monitor's range limits: minimum and maximum vertical and horizontal rates, a maximum
 * pixel clock, a secondary-timing flag and an int array of GTF parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDMonitorLimits
	{
		/// <summary>
		/// Each minimum and maximum pair is stored as given, and nothing here checks that the
		/// minimum does not exceed the maximum.
		/// </summary>
		private int minimumVerticalRate;

		private int maximumVerticalRate;

		private int minimumHorizontalRate;

		private int maximumHorizontalRate;

		private int maximumSupportedPixelClock;

		private bool secondaryTimingSupported;

		/// <summary>
		/// Null until assigned; the array is stored and returned by reference, with no length
		/// check.
		/// </summary>
		private int[] gtfParameters;

		public int MinimumVerticalRate
		{
			get
			{
				return this.minimumVerticalRate;
			}
			set
			{
				this.minimumVerticalRate = value;
			}
		}

		public int MaximumVerticalRate
		{
			get
			{
				return this.maximumVerticalRate;
			}
			set
			{
				this.maximumVerticalRate = value;
			}
		}

		public int MinimumHorizontalRate
		{
			get
			{
				return this.minimumHorizontalRate;
			}
			set
			{
				this.minimumHorizontalRate = value;
			}
		}

		public int MaximumHorizontalRate
		{
			get
			{
				return this.maximumHorizontalRate;
			}
			set
			{
				this.maximumHorizontalRate = value;
			}
		}

		public int MaximumSupportedPixelClock
		{
			get
			{
				return this.maximumSupportedPixelClock;
			}
			set
			{
				this.maximumSupportedPixelClock = value;
			}
		}

		/// <summary>
		/// False until set, and marshalled as one byte across interop.
		/// </summary>
		public bool SecondaryTimingSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.secondaryTimingSupported;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.secondaryTimingSupported = value;
			}
		}

		public int[] GTFParameters
		{
			get
			{
				return this.gtfParameters;
			}
			set
			{
				this.gtfParameters = value;
			}
		}

		public EDIDMonitorLimits()
		{
		}
	}
}
