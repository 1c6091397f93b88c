/*
 * Keeps a raw int beside a version number and a date; nothing here derives Version or Date from
 * RawValue, so all three are set independently.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class VHDLVersion
	{
		private int rawValue;

		private int version;

		private DateTime date;

		public int RawValue
		{
			get
			{
				return this.rawValue;
			}
			set
			{
				this.rawValue = value;
			}
		}

		public int Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public DateTime Date
		{
			get
			{
				return this.date;
			}
			set
			{
				this.date = value;
			}
		}
	}
}
