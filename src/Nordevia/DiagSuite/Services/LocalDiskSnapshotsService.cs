/*
 * Keeps snapshots of the local system as .snp files in one directory and mirrors them in an
 * observable list of descriptors sorted by creation date. The constructor creates the directory if
 * needed and builds that list once from the file names. After that, CreateSnapshot and both
 * DeleteSnapshot overloads keep the list and the files in step; files added or removed by other
 * means are not picked up. Each file name encodes the snapshot's creation time, which is also the
 * key used to find descriptors to remove. A separate InitialSnapshot.snp file holds a baseline.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Nordevia.DiagSuite.Extensions;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Implementation of <see cref="ISnapshotsService"/> for snapshots stored on the local disk
    /// </summary>
    public class LocalDiskSnapshotsService : BaseSnapshotsService
    {
        private readonly string _snapshotsDir;
        private readonly ISystemService _systemService;
        private readonly IVideoWallService _videoWallService;
        private readonly IHardwareService _hardwareService;
        private readonly IHardwareInformationService _hardwareInformationService;
        /// <summary>
        /// Timestamp format for snapshot file names. The seven fraction digits carry full DateTime
        /// tick precision, so parsing a name gives back CreationTime to the tick, and two snapshots
        /// taken within the same second still get distinct names.
        /// </summary>
        private static readonly string SnapshotFileDateFormat = "dd-MM-yyyy_HH-mm-ss-fffffff";

        /// <summary>
        /// GetSnapshotDescriptions hands out this same instance, so every Add, RemoveAll and sort
        /// made here is visible to callers.
        /// </summary>
        private readonly MTObservableCollection<SnapshotDescriptor> _descriptors;

        public LocalDiskSnapshotsService(string snapshotsDir, ISystemService systemService, IVideoWallService videoWallService, IHardwareService hardwareService, IHardwareInformationService hardwareInformation)
            : base(hardwareInformation)
        {
            _snapshotsDir = snapshotsDir;
            _systemService = systemService;
            _videoWallService = videoWallService;
            _hardwareService = hardwareService;
            _hardwareInformationService = hardwareInformation;

            if (!Directory.Exists(snapshotsDir))
            {
                Directory.CreateDirectory(snapshotsDir);
            }

            // Runs after the directory check, so DiscoverSnapshots always has a directory to list.
            _descriptors = DiscoverSnapshots();
        }

        #region Overrides of BaseSnapshotsService

        public override ServiceMode ServiceMode => ServiceMode.Local;

        public override MTObservableCollection<SnapshotDescriptor> GetSnapshotDescriptions()
        {
            return _descriptors;
        }

        public override SystemSnapshot GetSnapshot(SnapshotDescriptor descriptor)
        {
            return SystemSnapshot.ReadSnapshot(descriptor.FileName);
        }

        public override void DeleteSnapshot(SnapshotDescriptor descriptor)
        {
            // Matches on creation date rather than on the instance, so every descriptor with that
            // exact timestamp is removed. The file is deleted only if it still exists.
            _descriptors.RemoveAll(descr => descr.CreationDate == descriptor.CreationDate);
            if (File.Exists(descriptor.FileName))
            {
                File.Delete(descriptor.FileName);
            }
        }

        public override SystemSnapshot GetInitialSnapshot()
        {
            var path = Path.Combine(_snapshotsDir, "InitialSnapshot.snp");
            if (!File.Exists(path))
            {
                // No baseline has been stored yet. Callers get null here, and also when the file
                // cannot be read.
                return null;
            }

            try
            {
                return SystemSnapshot.ReadSnapshot(path);
            }
            catch(Exception ex)
            {
                Trace.WriteLine($"Could not read initial system snapshot: {ex.Message}");
                return null;
            }
        }

        public override SystemSnapshot GetCurrentSnapshot()
        {
            return SystemSnapshot.CreateSnapshot(_systemService, _videoWallService, _hardwareService, _hardwareInformationService);
        }

        public override void OverwriteInitialSnapshot()
        {
            // Writes a fresh snapshot over any existing baseline; it is not added to the
            // descriptor list.
            SystemSnapshot.SaveSnapshot(Path.Combine(_snapshotsDir, "InitialSnapshot.snp"), GetCurrentSnapshot());
        }

        public override SystemSnapshot CreateSnapshot()
        {
            var snapshot = SystemSnapshot.CreateSnapshot(_systemService, _videoWallService, _hardwareService, _hardwareInformationService);

            var path = GetSnapshotFilePath(snapshot);
            SystemSnapshot.SaveSnapshot(path, snapshot);

            // The descriptor pairs the path just written with the snapshot's CreationTime, so
            // either DeleteSnapshot overload can later find it by that time.
            _descriptors.Add(new SnapshotDescriptor(path, snapshot.CreationTime));
            // Re-sorts in the same descending order DiscoverSnapshots uses, so the new entry is
            // not simply left at the end.
            _descriptors.SortDescending(descriptor => descriptor.CreationDate);

            return snapshot;
        }

        public override void StoreSnapshot()
        {
            CreateSnapshot();
        }

        public override void DeleteSnapshot(SystemSnapshot snapshot)
        {
            // Rebuilding the path from CreationTime yields the same name CreateSnapshot gave this
            // snapshot.
            var path = GetSnapshotFilePath(snapshot);
            _descriptors.RemoveAll(descr => descr.CreationDate == snapshot.CreationTime);

            File.Delete(path);
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _systemService?.Dispose();
                _videoWallService?.Dispose();
                _hardwareService?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
        
        #region Private Methods

        private string GetSnapshotFilePath(SystemSnapshot snapshot)
        {
            // Gives names of the form Snapshot_dd-MM-yyyy_HH-mm-ss-fffffff.snp. The invariant
            // culture keeps the digits and separators the same on every machine, so
            // GetDateTimeFromSnapshotFileName can parse them back.
            var filename = $"Snapshot_{snapshot.CreationTime.ToString(SnapshotFileDateFormat, CultureInfo.InvariantCulture)}.snp";
            return Path.Combine(_snapshotsDir, filename);
        }

        private DateTime GetDateTimeFromSnapshotFileName(string filename)
        {
            // Stripping the prefix leaves only the timestamp text. InitialSnapshot.snp lacks the
            // "Snapshot_" prefix, so its whole base name remains and ParseExact throws.
            var dateText =
                Path.GetFileNameWithoutExtension(filename)?.Replace("Snapshot_", "");

            if (dateText == null)
            {
                throw new FormatException("Could not parse filename string");
            }

            return DateTime.ParseExact(dateText, SnapshotFileDateFormat, CultureInfo.InvariantCulture);
        }

        private MTObservableCollection<SnapshotDescriptor> DiscoverSnapshots()
        {
            var descriptors = new MTObservableCollection<SnapshotDescriptor>(Directory.GetFiles(_snapshotsDir, "*.snp")
                .Select(filename =>
                {
                    // A name that does not parse, such as the baseline file's, is logged and
                    // mapped to null, then filtered out below. One bad file therefore does not
                    // stop discovery of the rest.
                    try
                    {
                        var dateTime = GetDateTimeFromSnapshotFileName(filename);
                        return new SnapshotDescriptor(filename, dateTime);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine($"Could not read system snapshot file: {filename} because of exception: {ex.Message}");
                        return null;
                    }
                }).Where(snapshot => snapshot != null).ToList());

            descriptors.SortDescending(descriptor => descriptor.CreationDate);
            return descriptors;
        }

        #endregion
    }
}
