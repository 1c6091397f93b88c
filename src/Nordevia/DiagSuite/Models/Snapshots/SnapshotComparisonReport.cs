using System;
using System.Collections.Generic;
using System.Linq;

namespace Nordevia.DiagSuite.Models.Snapshots
{
    /// <summary>
    /// The hardware added and removed between two snapshots.
    /// </summary>
    [Serializable]
    public class SnapshotComparisonReport
    {
        public List<SnapshotHardwareChanged> HardwareChanges { get; set; } = new List<SnapshotHardwareChanged>();

        public bool HasDifferences => HardwareChanges != null && HardwareChanges.Any();
    }
}
