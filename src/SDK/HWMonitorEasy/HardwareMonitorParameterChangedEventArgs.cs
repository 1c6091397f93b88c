using System;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// Describes the value of a hardware parameter that has changed value.
	/// </summary>
	/// <typeparam name="ParamT">Type of device parameter (dependent on device).</typeparam>
	public class HardwareMonitorParameterChangedEventArgs<ParamT> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HardwareMonitorParameterChangedEventArgs{ParamT}"/> class.
		/// </summary>
		/// <param name="param">Type of device parameter (dependent on device).</param>
		/// <param name="newValue">New value of the parameter.</param>
		public HardwareMonitorParameterChangedEventArgs(ParamT param, int newValue)
		{
			// Both values are set only here, since the setters are private, so they do not change
			// once the event arguments are handed out.
			this.Parameter = param;
			this.NewValue = newValue;
		}

		/// <summary>
		/// Type of device parameter (dependent on device).
		/// </summary>
		public ParamT Parameter
		{
			get;
			private set;
		}

		/// <summary>
		/// New value of the hardware parameter.
		/// </summary>
		public int NewValue
		{
			get;
			private set;
		}
	}
}
