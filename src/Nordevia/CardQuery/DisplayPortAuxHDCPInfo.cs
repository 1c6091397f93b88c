using System;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// HDCP capability of a DisplayPort sink, as read over the AUX channel.
	/// </summary>
	[Serializable]
	public class DisplayPortAuxHDCPInfo
	{
		private bool isHDCPCapable;

		public bool IsHDCPCapable
		{
			get
			{
				return this.isHDCPCapable;
			}
			set
			{
				this.isHDCPCapable = value;
			}
		}

		public DisplayPortAuxHDCPInfo()
		{
		}
	}
}
