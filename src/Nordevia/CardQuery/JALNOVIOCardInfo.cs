using System;
using System.Collections.Generic;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// Identity and state of one processing card. Firmware holds the major version in the upper 16
	/// bits and the minor version in the lower 16; Load is the card's utilisation.
	/// </summary>
	[Serializable]
	public class JALNOVIOCardInfo
	{
		private ulong identifier;

		private uint firmware;

		private Version driverVersion;

		private float load;

		private List<JALNOVIOCardIPConfig> ipConfig;

		public ulong Identifier
		{
			get
			{
				return this.identifier;
			}
			set
			{
				this.identifier = value;
			}
		}

		public uint Firmware
		{
			get
			{
				return this.firmware;
			}
			set
			{
				this.firmware = value;
			}
		}

		public Version DriverVersion
		{
			get
			{
				return this.driverVersion;
			}
			set
			{
				this.driverVersion = value;
			}
		}

		public float Load
		{
			get
			{
				return this.load;
			}
			set
			{
				this.load = value;
			}
		}

		public List<JALNOVIOCardIPConfig> IPConfig
		{
			get
			{
				return this.ipConfig;
			}
			set
			{
				this.ipConfig = value;
			}
		}

		public JALNOVIOCardInfo()
		{
		}
	}
}
