/*
 * Groups three float voltages for an analog signal level; the only constructor sets all three
 * together, and the setters can later change them one by one.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDAnalogSignalLevel
	{
		private float positiveVoltage;

		private float negativeVoltage;

		private float voltage;

		public float PositiveVoltage
		{
			get
			{
				return this.positiveVoltage;
			}
			set
			{
				this.positiveVoltage = value;
			}
		}

		public float NegativeVoltage
		{
			get
			{
				return this.negativeVoltage;
			}
			set
			{
				this.negativeVoltage = value;
			}
		}

		public float Voltage
		{
			get
			{
				return this.voltage;
			}
			set
			{
				this.voltage = value;
			}
		}

		/// <summary>
		/// Arguments map in order: posVolt to PositiveVoltage, negVolt to NegativeVoltage and volt
		/// to Voltage.
		/// </summary>
		public EDIDAnalogSignalLevel(float posVolt, float negVolt, float volt)
		{
			this.positiveVoltage = posVolt;
			this.negativeVoltage = negVolt;
			this.voltage = volt;
		}
	}
}
