using System;
using System.ComponentModel;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// Live state of one DisplayPort output: link, active timings, HDCP and the sink's EDID. Every
	/// property raises its own name when set, so views follow the output as it is re-read.
	/// </summary>
	[Serializable]
	public class DisplayPortData : INotifyPropertyChanged
	{
		private bool isConnected;

		private DisplayPortTimings activeTimings;

		private DisplayPortAuxHDCPInfo auxHDCPInfo;

		private DisplayPortConnectorState connectorState;

		private EDIDEntry edid;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsConnected
		{
			get
			{
				return this.isConnected;
			}
			set
			{
				this.isConnected = value;
				this.OnPropertyChanged(nameof(IsConnected));
			}
		}

		public DisplayPortTimings ActiveTimings
		{
			get
			{
				return this.activeTimings;
			}
			set
			{
				this.activeTimings = value;
				this.OnPropertyChanged(nameof(ActiveTimings));
			}
		}

		public DisplayPortAuxHDCPInfo AuxHDCPInfo
		{
			get
			{
				return this.auxHDCPInfo;
			}
			set
			{
				this.auxHDCPInfo = value;
				this.OnPropertyChanged(nameof(AuxHDCPInfo));
			}
		}

		public DisplayPortConnectorState ConnectorState
		{
			get
			{
				return this.connectorState;
			}
			set
			{
				this.connectorState = value;
				this.OnPropertyChanged(nameof(ConnectorState));
			}
		}

		public EDIDEntry EDID
		{
			get
			{
				return this.edid;
			}
			set
			{
				this.edid = value;
				this.OnPropertyChanged(nameof(EDID));
			}
		}

		public DisplayPortData()
		{
		}

		private void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
