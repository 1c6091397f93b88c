using System;
using System.Drawing;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// A mode that the display supports: resolution, refresh rate and aspect ratio. Two timings are
	/// equal when resolution and refresh rate match, so a mode listed in several EDID blocks counts
	/// once.
	/// </summary>
	[Serializable]
	public class EDIDExtendedStandardTiming : IEquatable<EDIDExtendedStandardTiming>
	{
		private Size resolution;

		private int refreshRate;

		private Ratio aspectRatio;

		public Size Resolution
		{
			get
			{
				return this.resolution;
			}
		}

		public int RefreshRate
		{
			get
			{
				return this.refreshRate;
			}
		}

		public Ratio AspectRatio
		{
			get
			{
				return this.aspectRatio;
			}
		}

		public EDIDExtendedStandardTiming(int width, int height, int refreshRate, Ratio aspectRatio)
		{
			this.resolution = new Size(width, height);
			this.refreshRate = refreshRate;
			this.aspectRatio = aspectRatio;
		}

		public bool Equals(EDIDExtendedStandardTiming other)
		{
			return other != null && this.resolution == other.resolution && this.refreshRate == other.refreshRate;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as EDIDExtendedStandardTiming);
		}

		public override int GetHashCode()
		{
			return (this.resolution.GetHashCode() * 397) ^ this.refreshRate;
		}
	}
}
