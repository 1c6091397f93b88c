/*
 * Stores identifying data for one input: a serial string and a location string, a firmware state,
 * a jumper-link int, and two VHDLVersion objects, one for hardware and one for software.
 */
using System;

namespace Nordevia.CardQuery
{
	[Serializable]
	public class InputWatermarkData
	{
		private string serial;

		/// <summary>
		/// It takes the enum's zero value, FirmwareState.Uninitialized, until it is assigned.
		/// </summary>
		private FirmwareState firmwareState;

		private int jumperLink;

		/// <summary>
		/// Both VHDLVersion fields are null until assigned and are separate references, so
		/// assigning one leaves the other unchanged, though a caller may set both to the same
		/// instance.
		/// </summary>
		private VHDLVersion hardwareVHDL;

		private VHDLVersion softwareVHDL;

		private string location;

		public string Serial
		{
			get
			{
				return this.serial;
			}
			set
			{
				this.serial = value;
			}
		}

		public FirmwareState FirmwareState
		{
			get
			{
				return this.firmwareState;
			}
			set
			{
				this.firmwareState = value;
			}
		}

		public int JumperLink
		{
			get
			{
				return this.jumperLink;
			}
			set
			{
				this.jumperLink = value;
			}
		}

		public VHDLVersion HardwareVHDL
		{
			get
			{
				return this.hardwareVHDL;
			}
			set
			{
				this.hardwareVHDL = value;
			}
		}

		public VHDLVersion SoftwareVHDL
		{
			get
			{
				return this.softwareVHDL;
			}
			set
			{
				this.softwareVHDL = value;
			}
		}

		public string Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}

		public InputWatermarkData()
		{
		}
	}
}
