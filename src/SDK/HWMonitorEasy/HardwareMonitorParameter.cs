using System;
using System.ComponentModel;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// Represents an available hardware parameter.
	/// </summary>
	/// <typeparam name="ParamT">Type of device parameter (dependent on device).</typeparam>
	public class HardwareMonitorParameter<ParamT> : IHardwareMonitorParameter<ParamT>
	{
		private int currValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="HardwareMonitorParameter{ParamT}"/> class.
		/// </summary>
		/// <param name="source">Source of <see cref="HardwareMonitorParameter{ParamT}"/>.</param>
		/// <param name="param">Type of device parameter (dependent on device).</param>
		public HardwareMonitorParameter(IHardwareMonitorParameterSource<ParamT> source, ParamT param)
		{
			// Current, Minimum and Maximum are read once here, and afterwards only Current
			// changes. A read failure from the source propagates out of this constructor.
			this.Parameter = param;
			this.Current = source.GetParameterValue(param);
			this.Minimum = source.GetParameterMinValue(param);
			this.Maximum = source.GetParameterMaxValue(param);

			// The subscription happens after the initial reads, so Current holds that value until
			// the next event. The event also keeps this instance reachable for as long as the
			// source is.
			source.ParameterChanged += OnParameterChanged;
		}

		/// <summary>
		/// Event to call when property changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Type of device parameter (dependent on device).
		/// </summary>
		public ParamT Parameter { get; }

		/// <summary>
		/// Current value of the parameter.
		/// </summary>
		public int Current
		{
			get
			{
				return currValue;
			}
			private set
			{
				currValue = value;
				// This is raised on every set, even when the value is unchanged, on the thread
				// that raised ParameterChanged.
				PropertyChanged?.Invoke(
					this, new PropertyChangedEventArgs("Current"));
			}
		}

		/// <summary>
		/// Minimum value of the parameter.
		/// </summary>
		public int Minimum { get; }

		/// <summary>
		/// Maximum value of the parameter.
		/// </summary>
		public int Maximum { get; }

		/// <summary>
		/// Called when parameter changes on source object.
		/// </summary>
		/// <param name="sender">Parameter source that raised the event.</param>
		/// <param name="e">Event arguments.</param>
		private void OnParameterChanged(object sender, HardwareMonitorParameterChangedEventArgs<ParamT> e)
		{
			// Every parameter of one source receives the same event, so each keeps only its own.
			// object.Equals works for an unconstrained ParamT and for null.
			if (object.Equals(e.Parameter, Parameter))
			{
				Current = e.NewValue;
			}
		}
	}
}
