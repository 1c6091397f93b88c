/*
 * Captures a fixed copy of a hardware monitor parameter's reading; the properties are get-only, so
 * values never change after construction.
 */
using System;
using System.ComponentModel;
using SDK.HWMonitorEasy;

namespace Nordevia.DiagSuite.Services
{
    [Serializable]
    public class SnapshotHardwareMonitorParameter<ParamT> : IHardwareMonitorParameter<ParamT>, INotifyPropertyChanged
    {
        public SnapshotHardwareMonitorParameter() { }

        /// <summary>
        /// Reads each value from other once, so later changes to other do not show here.
        /// </summary>
        public SnapshotHardwareMonitorParameter(IHardwareMonitorParameter<ParamT> other)
        {
            Parameter = other.Parameter;
            Current = other.Current;
            Minimum = other.Minimum;
            Maximum = other.Maximum;
        }

        public ParamT Parameter
        {
            get;
        }

        public int Current
        {
            get;
        }

        public int Minimum
        {
            get;
        }

        public int Maximum
        {
            get;
        }

        /// <summary>
        /// Event subscribers are left out when the snapshot is serialized.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
