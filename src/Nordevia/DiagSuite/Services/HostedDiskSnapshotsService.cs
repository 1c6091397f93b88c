/*
 * Exposes snapshot operations as a WCF service by wrapping a LocalDiskSnapshotsService built from
 * the snapshot directory and the other services. Each interface method forwards its arguments to
 * that local object through DoHostedOperation and returns its result. The one exception is the
 * snapshot description collection, which is fetched once in the constructor, stored under a string
 * key and handed back from there on every later call.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.PCIConfig;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;
using SDK.RGBEasy;


namespace Nordevia.DiagSuite.Services
{
	/// <summary>
	/// One service instance serves every client, and calls may run on it concurrently. Calls are
	/// not marshalled onto the synchronization context of the thread that opened the host, and
	/// exception details are returned to clients in faults.
	/// </summary>
	[ServiceBehavior
	(
		InstanceContextMode = InstanceContextMode.Single,
		ConcurrencyMode = ConcurrencyMode.Multiple,
		UseSynchronizationContext = false,
		IncludeExceptionDetailInFaults = true
	)]
	public class HostedDiskSnapshotsService : HostedServiceBase<ISnapshotsService>, ISnapshotsService
	{
		/// <summary>
		/// The services passed in are not kept here; they go only to the local implementation,
		/// which does the actual work.
		/// </summary>
		public HostedDiskSnapshotsService
		(
			string host,
			int port,
			string snapshotsDir,
			ISystemService systemService,
			IVideoWallService videoWallService,
			IHardwareService hardwareService,
			IHardwareInformationService hardwareInformationService
		)
			: base( host, port, "Snapshots" )
		{
			var localServiceObject = new LocalDiskSnapshotsService
			(
				snapshotsDir,
				systemService,
				videoWallService,
				hardwareService,
				hardwareInformationService
			);
			// Hosting begins before the AddProxiedObject call below, because the value registered
			// there is produced by a DoHostedOperation call.
			BeginHosting( this, localServiceObject );

			// The collection is read from the local service once, at construction, and kept under
			// this key. GetSnapshotDescriptions looks it up by the same string, so the two keys
			// must match exactly.
			AddProxiedObject
			(
				"SnapshotDescriptions",
				DoHostedOperation( instance => instance.GetSnapshotDescriptions() )
			);
		}

		public MTObservableCollection<SnapshotDescriptor> GetSnapshotDescriptions()
		{
			// This does not reach the local service; it returns the object stored by the
			// constructor.
			return GetProxiedObject<MTObservableCollection<SnapshotDescriptor>>
			(
				"SnapshotDescriptions"
			);
		}

		public SystemSnapshot GetSnapshot( SnapshotDescriptor descriptor )
		{
			return DoHostedOperation( instance => instance.GetSnapshot( descriptor ) );
		}

		public void DeleteSnapshot( SnapshotDescriptor descriptor )
		{
			DoHostedOperation( instance => instance.DeleteSnapshot( descriptor ) );
		}

		public SystemSnapshot GetInitialSnapshot()
		{
			return DoHostedOperation( instance => instance.GetInitialSnapshot() );
		}

		public SystemSnapshot GetCurrentSnapshot()
		{
			return DoHostedOperation( instance => instance.GetCurrentSnapshot() );
		}

		public void OverwriteInitialSnapshot()
		{
			DoHostedOperation( instance => instance.OverwriteInitialSnapshot() );
		}

		public SystemSnapshot CreateSnapshot()
		{
			return DoHostedOperation( instance => instance.CreateSnapshot() );
		}

		public void StoreSnapshot()
		{
			DoHostedOperation( instance => instance.StoreSnapshot() );
		}

		/// <summary>
		/// This overload deletes by snapshot rather than by descriptor; both are forwarded
		/// unchanged.
		/// </summary>
		public void DeleteSnapshot( SystemSnapshot snapshot )
		{
			DoHostedOperation( instance => instance.DeleteSnapshot( snapshot ) );
		}

		public SnapshotComparisonReport CompareSnapshots( SystemSnapshot snapshotA, SystemSnapshot snapshotB )
		{
			return DoHostedOperation( instance => instance.CompareSnapshots( snapshotA, snapshotB ) );
		}

		public SnapshotComparisonReport CompareToCurrent( SnapshotDescriptor descriptor )
		{
			return DoHostedOperation( instance => instance.CompareToCurrent( descriptor ) );
		}

	}
}
