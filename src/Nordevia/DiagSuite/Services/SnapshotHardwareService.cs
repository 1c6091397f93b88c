/*
 * Runs the shared hardware service over a saved SystemSnapshot instead of live hardware. The
 * constructor hands snapshot-backed system and video wall services, plus the snapshot's card
 * inspector, counters, inputs and hardware monitor, to the base class, and device listing reads
 * the snapshot's stored PCI devices.
 */
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;

namespace Nordevia.DiagSuite.Services
{
    public class SnapshotHardwareService : BaseHardwareService
    {
        private readonly SystemSnapshot _hardwareSnapshot;

        /// <summary>
        /// Each RgbInputs element is cast to SDK.RGBEasy.IRgbInput, and Cast throws
        /// InvalidCastException if one does not implement it. Initialise runs inside the
        /// constructor, so the service is ready once built.
        /// </summary>
        public SnapshotHardwareService(SystemSnapshot snapshot, IHardwareInformationService hardwareInfoService) 
            : base(new SnapshotSystemService(snapshot), new SnapshotVideoWallService(snapshot), hardwareInfoService, 
                   snapshot.CardInspector, snapshot.RgbCounters, snapshot.RgbInputs.Cast<SDK.RGBEasy.IRgbInput>().ToList(), 
                   snapshot.HardwareMonitor)
        {
            _hardwareSnapshot = snapshot;

            //Initialise (only safe for a snapshot)
            Initialise();
        }

        /// <summary>
        /// Reports Snapshot mode, so callers do no live-only work against the snapshot.
        /// </summary>
        public override ServiceMode ServiceMode => ServiceMode.Snapshot;

        public override List<PCIEntry> GetDevices()
        {
            //Use the snapshot directly
            return _hardwareSnapshot.Devices;
        }

        protected override void Dispose(bool disposing)
        {
            // Skips repeat disposal and calls with disposing false; otherwise the snapshot is
            // disposed before the base class releases its own resources.
            if (_isDisposed || !disposing) return;

            _hardwareSnapshot.Dispose();

            base.Dispose(disposing);
        }
    }
}
