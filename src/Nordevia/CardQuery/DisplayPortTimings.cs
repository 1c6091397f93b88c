/*
 * Holds one set of DisplayPort video timings: horizontal and vertical frequencies, a pixel clock,
 * an int of flags, six horizontal and six vertical timing components, and a text description. It
 * is a flat [Serializable] record, and its properties pass values straight through without
 * checking or deriving any of them.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class DisplayPortTimings
	{
		/// <summary>
		/// Horizontal and vertical frequency are stored apart from the pixel clock, and nothing
		/// here recomputes one from another, so a caller that changes one value must update the
		/// others to keep them consistent.
		/// </summary>
		private int horFrequency;

		private int verFrequency;

		private int pixelClock;

		private int flags;

		/// <summary>
		/// The six horizontal parts (addressable time, right border, front porch, sync time, back
		/// porch, left border) are independent ints, and no total of them is stored or computed
		/// here.
		/// </summary>
		private int horAddrTime;

		private int horRightBorder;

		private int horFrontPorch;

		private int horSyncTime;

		private int horBackPorch;

		private int horLeftBorder;

		/// <summary>
		/// The vertical parts mirror the horizontal ones field for field and in the same order.
		/// </summary>
		private int verAddrTime;

		private int verBottomBorder;

		private int verFrontPorch;

		private int verSyncTime;

		private int verBackPorch;

		private int verTopBorder;

		/// <summary>
		/// Null until assigned, because the constructor sets nothing.
		/// </summary>
		private string description;

		public int HorFrequency
		{
			get
			{
				return this.horFrequency;
			}
			set
			{
				this.horFrequency = value;
			}
		}

		public int VerFrequency
		{
			get
			{
				return this.verFrequency;
			}
			set
			{
				this.verFrequency = value;
			}
		}

		public int PixelClock
		{
			get
			{
				return this.pixelClock;
			}
			set
			{
				this.pixelClock = value;
			}
		}

		public int Flags
		{
			get
			{
				return this.flags;
			}
			set
			{
				this.flags = value;
			}
		}

		public int HorAddrTime
		{
			get
			{
				return this.horAddrTime;
			}
			set
			{
				this.horAddrTime = value;
			}
		}

		public int HorRightBorder
		{
			get
			{
				return this.horRightBorder;
			}
			set
			{
				this.horRightBorder = value;
			}
		}

		public int HorFrontPorch
		{
			get
			{
				return this.horFrontPorch;
			}
			set
			{
				this.horFrontPorch = value;
			}
		}

		public int HorSyncTime
		{
			get
			{
				return this.horSyncTime;
			}
			set
			{
				this.horSyncTime = value;
			}
		}

		public int HorBackPorch
		{
			get
			{
				return this.horBackPorch;
			}
			set
			{
				this.horBackPorch = value;
			}
		}

		public int HorLeftBorder
		{
			get
			{
				return this.horLeftBorder;
			}
			set
			{
				this.horLeftBorder = value;
			}
		}

		public int VerAddrTime
		{
			get
			{
				return this.verAddrTime;
			}
			set
			{
				this.verAddrTime = value;
			}
		}

		public int VerBottomBorder
		{
			get
			{
				return this.verBottomBorder;
			}
			set
			{
				this.verBottomBorder = value;
			}
		}

		public int VerFrontPorch
		{
			get
			{
				return this.verFrontPorch;
			}
			set
			{
				this.verFrontPorch = value;
			}
		}

		public int VerSyncTime
		{
			get
			{
				return this.verSyncTime;
			}
			set
			{
				this.verSyncTime = value;
			}
		}

		public int VerBackPorch
		{
			get
			{
				return this.verBackPorch;
			}
			set
			{
				this.verBackPorch = value;
			}
		}

		public int VerTopBorder
		{
			get
			{
				return this.verTopBorder;
			}
			set
			{
				this.verTopBorder = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public DisplayPortTimings()
		{
		}
	}
}
