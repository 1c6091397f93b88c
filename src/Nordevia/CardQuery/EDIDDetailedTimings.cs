/*
 * Records one detailed timing mode as a pixel clock, six System.Drawing size pairs (active area,
 * blanking, sync offset, sync pulse width, image size and border), an int of flags and an
 * interlace bool.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDDetailedTimings
	{
		private double pixelClock;

		private Size activeArea;

		private Size blankingArea;

		private Size syncOffset;

		private Size syncPulseWidth;

		/// <summary>
		/// The only float-based pair; every other size here is an int-based Size.
		/// </summary>
		private SizeF imageSize;

		private Size border;

		private int flags;

		/// <summary>
		/// Kept apart from flags, and nothing here keeps this bool in step with any bit of that
		/// int.
		/// </summary>
		private bool isInterlaced;

		public double PixelClock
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

		/// <summary>
		/// Size is a value type, so this getter returns a copy; to change a dimension, assign a
		/// whole new Size, because setting ActiveArea.Width directly does not compile.
		/// </summary>
		public Size ActiveArea
		{
			get
			{
				return this.activeArea;
			}
			set
			{
				this.activeArea = value;
			}
		}

		public Size BlankingArea
		{
			get
			{
				return this.blankingArea;
			}
			set
			{
				this.blankingArea = value;
			}
		}

		public Size SyncOffset
		{
			get
			{
				return this.syncOffset;
			}
			set
			{
				this.syncOffset = value;
			}
		}

		public Size SyncPulseWidth
		{
			get
			{
				return this.syncPulseWidth;
			}
			set
			{
				this.syncPulseWidth = value;
			}
		}

		public SizeF ImageSize
		{
			get
			{
				return this.imageSize;
			}
			set
			{
				this.imageSize = value;
			}
		}

		public Size Border
		{
			get
			{
				return this.border;
			}
			set
			{
				this.border = value;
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

		public bool IsInterlaced
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.isInterlaced;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.isInterlaced = value;
			}
		}

		public EDIDDetailedTimings()
		{
		}
	}
}
