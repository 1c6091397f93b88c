using System;

namespace Nordevia.DiagSuite.Models.Snapshots
{
    /// <summary>
    /// One piece of hardware added or removed: an added one has only NewHardware, a removed one
    /// only OldHardware.
    /// </summary>
    [Serializable]
    public class SnapshotHardwareChanged
    {
        public SnapshotHardwareChanged(HardwareChangeType changeType, SnapshotHardware oldHardware, SnapshotHardware newHardware)
        {
            ChangeType = changeType;
            OldHardware = oldHardware;
            NewHardware = newHardware;
        }

        public HardwareChangeType ChangeType { get; private set; }

        public SnapshotHardware OldHardware { get; private set; }

        public SnapshotHardware NewHardware { get; private set; }
    }

    public enum HardwareChangeType
    {
        Added,
        Removed
    }
}
