/*
 * Gathers the parts of one EDID: a version, an input definition, a maximum image size, gamma,
 * feature flags, standard and extended timing arrays, and the detailed-timing area. It only stores
 * these parts, and every reference member stays null until a setter or deserialization fills it.
 */
using System;
using System.Drawing;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class EDIDEntry
	{
		private Version version;

		/// <summary>
		/// Declared as the base type, so at run time it may hold an EDIDAnalogInputDefinition or an
		/// EDIDDigitalInputDefinition, and a reader tells them apart with a type test such as is or
		/// as.
		/// </summary>
		private EDIDInputDefinition inputDefinition;

		private Size maximumImageSize;

		private double gamma;

		private EDIDFeatureSupport featureSupport;

		/// <summary>
		/// Both timing arrays are stored and returned by reference without copying.
		/// </summary>
		private EDIDStandardTiming[] standardTimings;

		/// <summary>
		/// Extended timings also carry an aspect ratio, which EDIDStandardTiming does not have.
		/// </summary>
		private EDIDExtendedStandardTiming[] extendedTimings;

		private EDIDDetailedTimingsArea detailedTimings;

		public Version Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public EDIDInputDefinition InputDefinition
		{
			get
			{
				return this.inputDefinition;
			}
			set
			{
				this.inputDefinition = value;
			}
		}

		public Size MaximumImageSize
		{
			get
			{
				return this.maximumImageSize;
			}
			set
			{
				this.maximumImageSize = value;
			}
		}

		public double Gamma
		{
			get
			{
				return this.gamma;
			}
			set
			{
				this.gamma = value;
			}
		}

		public EDIDFeatureSupport FeatureSupport
		{
			get
			{
				return this.featureSupport;
			}
			set
			{
				this.featureSupport = value;
			}
		}

		public EDIDStandardTiming[] StandardTimings
		{
			get
			{
				return this.standardTimings;
			}
			set
			{
				this.standardTimings = value;
			}
		}

		public EDIDExtendedStandardTiming[] ExtendedTimings
		{
			get
			{
				return this.extendedTimings;
			}
			set
			{
				this.extendedTimings = value;
			}
		}

		public EDIDDetailedTimingsArea DetailedTimings
		{
			get
			{
				return this.detailedTimings;
			}
			set
			{
				this.detailedTimings = value;
			}
		}

		public EDIDEntry()
		{
		}
	}
}
