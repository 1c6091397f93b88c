using System;

namespace Nordevia.DiagSuite.Models.Snapshots
{
    /// <summary>
    /// Names a stored snapshot: its file and the time it was taken.
    /// </summary>
    [Serializable]
    public class SnapshotDescriptor
    {
        public SnapshotDescriptor(string fileName, DateTime creationDate, bool isInitialSnapshot = false)
        {
            FileName = fileName;
            CreationDate = creationDate;
            IsInitialSnapshot = isInitialSnapshot;
        }

        public string FileName { get; private set; }

        public DateTime CreationDate { get; private set; }

        /// <summary>
        /// The snapshot taken when the system was set up; it cannot be deleted.
        /// </summary>
        public bool IsInitialSnapshot { get; private set; }
    }
}
