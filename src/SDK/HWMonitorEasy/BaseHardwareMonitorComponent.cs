using System;
using System.Threading.Tasks;
using SDK.HWMonitorManaged;

namespace SDK.HWMonitorEasy
{
    public abstract class BaseHardwareMonitorComponent<ParamT> : IHardwareMonitorParameterSource<ParamT>
    {
        private readonly IHardwareMonitor _hardwareMonitor;
        protected bool _endPollTasks;

        public abstract bool IsParameterSupported(ParamT param);
        public abstract int GetParameterValue(ParamT param);
        public abstract int GetParameterMaxValue(ParamT param);
        public abstract int GetParameterMinValue(ParamT param);

        protected BaseHardwareMonitorComponent(IHardwareMonitor hardwareMonitor)
        {
            _hardwareMonitor = hardwareMonitor;
        }

        public event EventHandler<HardwareMonitorParameterChangedEventArgs<ParamT>> ParameterChanged;

        /// <summary>
        /// The returned task runs until _endPollTasks is set, so Dispose can wait for the loop. A
        /// failed read is skipped and the next poll reads again. A null param ends it at once.
        /// </summary>
        protected async Task PollUpdate(IHardwareMonitorParameter<ParamT> param)
        {
            if (param == null)
                return;

            int current = param.Current;
            while (!_endPollTasks)
            {
                int val = current;
                try
                {
                    val = GetParameterValue(param.Parameter);
                }
                catch (HardwareMonitorException)
                {
                    // The component has traced the error; the value stays as it was.
                }
                // Only differences from the last seen value raise ParameterChanged, starting from
                // param.Current.
                if (val != current)
                {
                    OnParameterChanged(param.Parameter, val);
                    current = val;
                }

                // Casting to dynamic picks the GetRefreshRate overload at run time from the actual
                // parameter type, since ParamT is unconstrained. The delay comes after each read,
                // so the first check runs immediately.
                await Task.Delay(_hardwareMonitor.Settings.GetRefreshRate((dynamic)param.Parameter));
            }
        }

        protected void OnParameterChanged(ParamT parameter, int newValue)
        {
            ParameterChanged?.Invoke(this, new HardwareMonitorParameterChangedEventArgs<ParamT>(parameter, newValue));
        }
    }
}
