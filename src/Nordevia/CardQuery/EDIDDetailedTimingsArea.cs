/*
 * Collects the detailed-timing part of an EDID: a preferred mode, lists of further modes and of
 * monitor limits, and three monitor strings. Every member starts null, because the constructor
 * sets nothing.
 */
using System;
using System.Collections.Generic;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDDetailedTimingsArea
	{
		/// <summary>
		/// Stored apart from modes, and nothing here requires the preferred mode to appear in that
		/// list as well.
		/// </summary>
		private EDIDDetailedTimings preferredMode;

		private List<EDIDDetailedTimings> modes;

		private List<EDIDMonitorLimits> monitorLimits;

		private string monitorSerialNumber;

		private string monitorString;

		private string monitorName;

		public EDIDDetailedTimings PreferredMode
		{
			get
			{
				return this.preferredMode;
			}
			set
			{
				this.preferredMode = value;
			}
		}

		/// <summary>
		/// Returns the stored list itself, so adding to it through this getter changes this object.
		/// </summary>
		public List<EDIDDetailedTimings> Modes
		{
			get
			{
				return this.modes;
			}
			set
			{
				this.modes = value;
			}
		}

		public List<EDIDMonitorLimits> MonitorLimits
		{
			get
			{
				return this.monitorLimits;
			}
			set
			{
				this.monitorLimits = value;
			}
		}

		public string MonitorSerialNumber
		{
			get
			{
				return this.monitorSerialNumber;
			}
			set
			{
				this.monitorSerialNumber = value;
			}
		}

		public string MonitorString
		{
			get
			{
				return this.monitorString;
			}
			set
			{
				this.monitorString = value;
			}
		}

		public string MonitorName
		{
			get
			{
				return this.monitorName;
			}
			set
			{
				this.monitorName = value;
			}
		}

		public EDIDDetailedTimingsArea()
		{
		}
	}
}
