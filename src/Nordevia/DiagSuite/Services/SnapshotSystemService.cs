/*
 * Serves system queries from a SystemSnapshot fixed at construction: each override here returns
 * the matching snapshot member, and ServiceMode reports Snapshot. Disposing the service also
 * disposes the snapshot.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using System.Collections.Generic;

namespace Nordevia.DiagSuite.Services
{
    /// <see cref="BaseSystemService"/> that answers from a system snapshot.
    public class SnapshotSystemService : BaseSystemService
    {
        /// <summary>Constructor.</summary>
        /// <param name="snapshot">System snapshot to answer from.</param>
        public SnapshotSystemService(SystemSnapshot snapshot)
        {
            // The service takes ownership of the snapshot: its Dispose disposes it.
            Snapshot = snapshot;
        }

        /// <summary>The snapshot this service answers from.</summary>
        public SystemSnapshot Snapshot { get; }

        /// <inheritdoc />
        public override ServiceMode ServiceMode => ServiceMode.Snapshot;

        /// <inheritdoc />
        public override bool IsDriverLoaded() => Snapshot.IsDriverLoaded;

        /// <inheritdoc />
        public override bool IsInSafeMode() => Snapshot.IsInSafeMode;

        /// <inheritdoc />
        public override List<ManagementSignedDriverModel> GetSignedDriverDevices() => Snapshot.SignedDriverDevices;

        /// <inheritdoc />
        public override SystemInformationModel GetSystemInformation() => Snapshot.SystemInformation;

        /// <inheritdoc />
        public override RegistryVideoDeviceModel GetControlCardRegistryInfo() => Snapshot.ControlCardRegistryInfo;

        /// <inheritdoc />
        public override List<RegistryVideoDeviceModel> GetRegistryInfo() => Snapshot.RegistryInfo;

        /// <inheritdoc />
        public override DriverInformationModel GetDriverInformation() => Snapshot.DriverInfo;

        /// <inheritdoc />
        public override ManagementMotherboardModel GetMotherboard() => Snapshot.Motherboard;

        protected override void Dispose(bool disposing)
        {
            // The inherited _isDisposed flag keeps a second Dispose from disposing the snapshot
            // again; when disposing is false, the snapshot is left alone.
            if (disposing && !_isDisposed)
            {
                Snapshot?.Dispose();
            }

            // Called on every path, after the snapshot is handled, so the base's own disposal
            // always runs.
            base.Dispose(disposing);
        }
    }
}
