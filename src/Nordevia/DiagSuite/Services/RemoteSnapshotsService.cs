/*
 * Forwards every ISnapshotsService call to a remote Snapshots service reached at the given host
 * and port. Each call is wrapped in a lambda that the base class runs against the remote
 * interface. Most methods go through RemoteService.DoRemoteOperation and return its result
 * unchanged. Only the descriptor list goes through GetProxiedObject, under the key
 * "SnapshotDescriptions". Snapshots and descriptors are passed through as given, with no null or
 * existence checks on this side.
 */
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Client-side proxy for a remote Snapshots service.
    /// </summary>
    public class RemoteSnapshotsService : RemoteServiceBase<ISnapshotsService>, ISnapshotsService
    {
        /// <summary>
        /// Host, port and the service name "Snapshots" go to the base class unchanged; this class
        /// keeps no fields or connection state of its own.
        /// </summary>
        public RemoteSnapshotsService(string host, int port) : base(host, port, "Snapshots")
        {}

        public void Register()
        {
            RemoteService.DoRemoteOperation(service => service.Register());
        }

        /// <summary>
        /// This lambda only says how to fetch the collection; GetProxiedObject receives it under
        /// the key "SnapshotDescriptions" and decides when to invoke it.
        /// </summary>
        public MTObservableCollection<SnapshotDescriptor> GetSnapshotDescriptions()
        {
            return GetProxiedObject("SnapshotDescriptions", 
                service => service.GetSnapshotDescriptions());
        }

        public SystemSnapshot GetSnapshot(SnapshotDescriptor descriptor)
        {
            return RemoteService.DoRemoteOperation(service => 
                service.GetSnapshot(descriptor));
        }

        /// <summary>
        /// Deletes by descriptor. The overload taking a SystemSnapshot reaches the matching remote
        /// overload because the compiler picks it from the argument's static type.
        /// </summary>
        public void DeleteSnapshot(SnapshotDescriptor descriptor)
        {
            RemoteService.DoRemoteOperation(service => 
                service.DeleteSnapshot(descriptor));
        }

        public SystemSnapshot GetInitialSnapshot()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetInitialSnapshot());
        }

        public SystemSnapshot GetCurrentSnapshot()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.GetCurrentSnapshot());
        }

        public void OverwriteInitialSnapshot()
        {
            RemoteService.DoRemoteOperation(service =>
                service.OverwriteInitialSnapshot());
        }

        public SystemSnapshot CreateSnapshot()
        {
            return RemoteService.DoRemoteOperation(service =>
                service.CreateSnapshot());
        }

        public void StoreSnapshot()
        {
            RemoteService.DoRemoteOperation(service =>
                service.StoreSnapshot());
        }

        public void DeleteSnapshot(SystemSnapshot snapshot)
        {
            RemoteService.DoRemoteOperation(service =>
                service.DeleteSnapshot(snapshot));
        }

        /// <summary>
        /// Both snapshots are captured by the lambda and sent across, so the report is built on the
        /// remote side rather than here.
        /// </summary>
        public SnapshotComparisonReport CompareSnapshots(SystemSnapshot snapshotA, SystemSnapshot snapshotB)
        {
            return RemoteService.DoRemoteOperation(service =>
                service.CompareSnapshots(snapshotA, snapshotB));
        }

        /// <summary>
        /// A single remote call handles this comparison; the current snapshot is never fetched to
        /// this side on the way.
        /// </summary>
        public SnapshotComparisonReport CompareToCurrent(SnapshotDescriptor descriptor)
        {
            return RemoteService.DoRemoteOperation(service =>
                service.CompareToCurrent(descriptor));
        }
    }
}
