/*
 * Holds three refresh-rate settings as plain integers, one each for input, output and JALNOVIO
 * cards, and a new instance sets all three to 2.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class CardQuerySettings
	{
		private int inputCardRefreshRate;

		private int outputCardRefreshRate;

		private int jalnovioCardRefreshRate;

		public int InputCardRefreshRate
		{
			get
			{
				return this.inputCardRefreshRate;
			}
			set
			{
				this.inputCardRefreshRate = value;
			}
		}

		public int OutputCardRefreshRate
		{
			get
			{
				return this.outputCardRefreshRate;
			}
			set
			{
				this.outputCardRefreshRate = value;
			}
		}

		public int JALNOVIOCardRefreshRate
		{
			get
			{
				return this.jalnovioCardRefreshRate;
			}
			set
			{
				this.jalnovioCardRefreshRate = value;
			}
		}

		/// <summary>
		/// No setter checks its value, so zero or negative rates are kept exactly as given.
		/// </summary>
		public CardQuerySettings()
		{
			this.inputCardRefreshRate = 2;
			this.outputCardRefreshRate = 2;
			this.jalnovioCardRefreshRate = 2;
		}
	}
}
