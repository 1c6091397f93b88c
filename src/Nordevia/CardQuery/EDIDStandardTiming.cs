/*
 * Pairs a resolution and a refresh rate with an EDIDStandardTimingSource value.
 */
using System;
using System.Drawing;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDStandardTiming
	{
		private Size resolution;

		private int refreshRate;

		private EDIDStandardTimingSource source;

		public Size Resolution
		{
			get
			{
				return this.resolution;
			}
			set
			{
				this.resolution = value;
			}
		}

		public int RefreshRate
		{
			get
			{
				return this.refreshRate;
			}
			set
			{
				this.refreshRate = value;
			}
		}

		public EDIDStandardTimingSource Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		/// <summary>
		/// Width and height are packed into one Size; for example, (1280, 1024, 60, s) gives
		/// Resolution 1280×1024, RefreshRate 60 and Source s.
		/// </summary>
		public EDIDStandardTiming(int width, int height, int refreshRate, EDIDStandardTimingSource source)
		{
			this.resolution = new Size(width, height);
			this.refreshRate = refreshRate;
			this.source = source;
		}
	}
}
