using System;
using System.ServiceModel;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// Stores, lists and compares system snapshots. Clients receive change notices through the
    /// IServiceUpdated callback, so they connect with a duplex channel.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IServiceUpdated))]
    public interface ISnapshotsService : IService, IDisposable
    {
        [OperationContract]
        void Register();

        [OperationContract]
        MTObservableCollection<SnapshotDescriptor> GetSnapshotDescriptions();

        [OperationContract]
        SystemSnapshot GetSnapshot(SnapshotDescriptor descriptor);

        /// <summary>
        /// WCF needs a unique operation name per overload, so each DeleteSnapshot carries its own
        /// Name.
        /// </summary>
        [OperationContract(Name = "DeleteSnapshotByDescriptor")]
        void DeleteSnapshot(SnapshotDescriptor descriptor);

        [OperationContract(Name = "DeleteSnapshotBySnapshot")]
        void DeleteSnapshot(SystemSnapshot snapshot);

        /// <summary>
        /// Null when no initial snapshot has been stored.
        /// </summary>
        [OperationContract]
        SystemSnapshot GetInitialSnapshot();

        [OperationContract]
        void OverwriteInitialSnapshot();

        /// <summary>
        /// Captures the system now, without storing it.
        /// </summary>
        [OperationContract]
        SystemSnapshot GetCurrentSnapshot();

        /// <summary>
        /// Captures the system now, stores it and adds it to the descriptions.
        /// </summary>
        [OperationContract]
        SystemSnapshot CreateSnapshot();

        [OperationContract]
        void StoreSnapshot();

        [OperationContract]
        SnapshotComparisonReport CompareSnapshots(SystemSnapshot snapshotA, SystemSnapshot snapshotB);

        [OperationContract]
        SnapshotComparisonReport CompareToCurrent(SnapshotDescriptor descriptor);
    }
}
