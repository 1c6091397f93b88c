using System;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// One entry of a capture input's signal history. Type is the signal's display name, "No
	/// Signal" when the input lost its signal.
	/// </summary>
	[Serializable]
	public class InputHistory
	{
		private string type;

		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public InputHistory()
		{
		}
	}
}
