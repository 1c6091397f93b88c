/*
 * Holds a numerator and a denominator as two ints, without reducing or dividing them.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class Ratio
	{
		private int numerator;

		private int denominator;

		public int Numerator
		{
			get
			{
				return this.numerator;
			}
			set
			{
				this.numerator = value;
			}
		}

		public int Denominator
		{
			get
			{
				return this.denominator;
			}
			set
			{
				this.denominator = value;
			}
		}

		public Ratio(int numerator, int denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		/// <summary>
		/// Both parts start at zero, and no constructor or setter checks the denominator, so it may
		/// be zero.
		/// </summary>
		public Ratio()
		{
			this.numerator = 0;
			this.denominator = 0;
		}
	}
}
