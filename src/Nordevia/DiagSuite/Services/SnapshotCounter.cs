/*
 * Captures a counter's name and value once. Both properties are get-only, so the snapshot never
 * changes.
 */
using System;
using Nordevia.RGBCounts;

namespace Nordevia.DiagSuite.Services
{
    [Serializable]
    public class SnapshotCounter : ICounter
    {
        #region SnapshotCounter Initialisation
        public SnapshotCounter()
        {
            Name = null;
            Value = 0;
        }

        /// <summary>
        /// A null counter throws NullReferenceException here.
        /// </summary>
        public SnapshotCounter(ICounter counter)
        {
            Name = counter.Name;
            Value = counter.Value;
        }
        #endregion //SnapshotCounter Initialisation

        #region ICounter Interface
        public string Name { get; }

        public uint Value { get; }
        #endregion //ICounter Interface
    }
}
