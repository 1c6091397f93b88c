using System;

namespace Nordevia.DiagSuite.Models.Snapshots
{
    /// <summary>
    /// A chassis, a card, or an input or output of a card, as named in a snapshot comparison.
    /// </summary>
    [Serializable]
    public class SnapshotHardware
    {
        public SnapshotHardware(SnapshotHardwareType hardwareType, string name, int chassisIndex, int? slotIndex = null, int? subIndex = null)
        {
            HardwareType = hardwareType;
            Name = name;
            ChassisIndex = chassisIndex;
            SlotIndex = slotIndex;
            SubIndex = subIndex;
        }

        public SnapshotHardwareType HardwareType { get; private set; }

        public string Name { get; private set; }

        public int ChassisIndex { get; private set; }

        /// <summary>
        /// Null for a chassis.
        /// </summary>
        public int? SlotIndex { get; private set; }

        /// <summary>
        /// Index of the input or output on the card; null for a whole chassis or card.
        /// </summary>
        public int? SubIndex { get; private set; }
    }

    public enum SnapshotHardwareType
    {
        Chassis,
        CaptureCard,
        DisplayCard,
        JALNOVIOCard
    }
}
