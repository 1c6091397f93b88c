using Nordevia.RGBCounts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Frozen copy of the RGB counters: one SnapshotInputDevice per device, in the same order, so
    /// device indices keep their meaning.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotInputDevice))]
    public class SnapshotRgbCounters : IRgbCounters
    {
        public SnapshotRgbCounters()
        {
            Devices = new List<IInputDevice>();
        }

        public SnapshotRgbCounters(IRgbCounters other)
        {
            Devices = other.Devices.Select(device => (IInputDevice)new SnapshotInputDevice(device)).ToList();
        }

        public List<IInputDevice> Devices
        {
            get;
        }

        /// <summary>
        /// Frozen counters cannot be opened, so the call is only traced.
        /// </summary>
        public void Initialise()
        {
            Trace.WriteLine("SnapshotRgbCounters::Initialise accessed - cannot be performed in a snapshot");
        }
    }
}
