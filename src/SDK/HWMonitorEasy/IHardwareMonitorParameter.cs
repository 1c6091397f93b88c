using System;
using System.ComponentModel;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// One sensor reading with its range; raises PropertyChanged when Current changes.
	/// </summary>
	/// <typeparam name="ParamT">Type of device parameter (dependent on device).</typeparam>
	public interface IHardwareMonitorParameter<ParamT> : INotifyPropertyChanged
	{
		ParamT Parameter { get; }
		int Current { get; }
		int Minimum { get; }
		int Maximum { get; }
	}

	/// <summary>
	/// A device that reads its parameters and reports the changed ones.
	/// </summary>
	/// <typeparam name="ParamT">Type of device parameter (dependent on device).</typeparam>
	public interface IHardwareMonitorParameterSource<ParamT>
	{
		event EventHandler<HardwareMonitorParameterChangedEventArgs<ParamT>> ParameterChanged;

		bool IsParameterSupported(ParamT param);
		int GetParameterValue(ParamT param);
		int GetParameterMaxValue(ParamT param);
		int GetParameterMinValue(ParamT param);
	}

	/// <summary>
	/// Builds the parameters of a device.
	/// </summary>
	public interface IHardwareMonitorParameterFactory
	{
		IHardwareMonitorParameter<ParamT> CreateParameter<ParamT>(IHardwareMonitorParameterSource<ParamT> source, ParamT param);
	}

	/// <summary>
	/// The factory the hardware monitor uses: a parameter that the source does not support is
	/// null, which the components, PollUpdate and the snapshots take as "no such sensor".
	/// </summary>
	public class HardwareMonitorParameterFactory : IHardwareMonitorParameterFactory
	{
		public IHardwareMonitorParameter<ParamT> CreateParameter<ParamT>(IHardwareMonitorParameterSource<ParamT> source, ParamT param)
		{
			return source.IsParameterSupported(param) ? new HardwareMonitorParameter<ParamT>(source, param) : null;
		}
	}
}
