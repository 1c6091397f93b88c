using System;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// A change in a watched object: the path from the stored object's name to the changed member,
    /// such as "HardwareTree.Chassis[0].HardwareMonitorChassis.TemperatureLeft", and its new value.
    /// </summary>
    public class RemotePropertyChangedEventArgs : EventArgs
    {
        public RemotePropertyChangedEventArgs(string propertyPath, object newValue)
        {
            PropertyPath = propertyPath;
            NewValue = newValue;
        }

        public string PropertyPath { get; }

        public object NewValue { get; }
    }
}
