using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// One capture input as the driver reports it. Index numbers the input among all capture
	/// inputs; DeviceIndex is its card's index in the RGB counters and InputOnDevice its number on
	/// that card. EDIDs and SignalHistory raise their names when replaced.
	/// </summary>
	[Serializable]
	public class CaptureCardInfo : INotifyPropertyChanged
	{
		private int index;

		private int deviceIndex;

		private int inputOnDevice;

		private ulong identifier;

		private uint firmware;

		private Version driverVersion;

		private InputWatermarkData watermark;

		private EDIDEntry edids;

		private List<InputHistory> signalHistory;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				this.index = value;
			}
		}

		public int DeviceIndex
		{
			get
			{
				return this.deviceIndex;
			}
			set
			{
				this.deviceIndex = value;
			}
		}

		public int InputOnDevice
		{
			get
			{
				return this.inputOnDevice;
			}
			set
			{
				this.inputOnDevice = value;
			}
		}

		public ulong Identifier
		{
			get
			{
				return this.identifier;
			}
			set
			{
				this.identifier = value;
			}
		}

		public uint Firmware
		{
			get
			{
				return this.firmware;
			}
			set
			{
				this.firmware = value;
			}
		}

		public Version DriverVersion
		{
			get
			{
				return this.driverVersion;
			}
			set
			{
				this.driverVersion = value;
			}
		}

		public InputWatermarkData Watermark
		{
			get
			{
				return this.watermark;
			}
			set
			{
				this.watermark = value;
			}
		}

		public EDIDEntry EDIDs
		{
			get
			{
				return this.edids;
			}
			set
			{
				this.edids = value;
				this.OnPropertyChanged(nameof(EDIDs));
			}
		}

		public List<InputHistory> SignalHistory
		{
			get
			{
				return this.signalHistory;
			}
			set
			{
				this.signalHistory = value;
				this.OnPropertyChanged(nameof(SignalHistory));
			}
		}

		public CaptureCardInfo()
		{
		}

		private void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
