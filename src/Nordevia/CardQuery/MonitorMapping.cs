/*
 * Holds a monitor index together with two unsigned 32-bit values, an MMIO base and a PCI handle,
 * each stored as given and zero until set.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class MonitorMapping
	{
		private uint index;

		private uint mmioBase;

		private uint pciHandle;

		public uint Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		public uint MMIOBase
		{
			get
			{
				return this.mmioBase;
			}
			set
			{
				this.mmioBase = value;
			}
		}

		public uint PciHandle
		{
			get
			{
				return this.pciHandle;
			}
			set
			{
				this.pciHandle = value;
			}
		}

		public MonitorMapping()
		{
		}
	}
}
