/*
 * Compares two system hardware snapshots and lists added and removed chassis, capture inputs,
 * display outputs and JALNOVIO cards, while derived classes supply snapshot storage, lookup and
 * deletion through the abstract members. Each snapshot is wrapped in a SnapshotHardwareService
 * that shares one hardware information service, and its chassis tree is flattened into device
 * lists. Devices are matched across the two lists by chassis index, slot and name. Disposal
 * releases the shared hardware information service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services
{
	public abstract class BaseSnapshotsService : ISnapshotsService
	{
		public abstract ServiceMode ServiceMode { get; }

		/// <summary>
		/// Shared by every SnapshotHardwareService built in CompareSnapshots and disposed by
		/// Dispose(true).
		/// </summary>
		private readonly IHardwareInformationService _hardwareInformation;

		/// <summary>
		/// Protected so derived Dispose overrides can check it; set only on the Dispose(true) path.
		/// </summary>
		protected bool _isDisposed;

		protected BaseSnapshotsService(IHardwareInformationService hardwareInformation)
		{
			_hardwareInformation = hardwareInformation;
		}

		/// <summary>
		/// Dispose(false) returns at once, so the finalizer path releases nothing.
		/// </summary>
		~BaseSnapshotsService()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			// Finalization is suppressed before disposing; derived overrides of Dispose(bool)
			// should call the base so the hardware service is still released.
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		/// <summary>
		/// Empty hook that derived services may override.
		/// </summary>
		public virtual void Register()
		{
		}

		public abstract MTObservableCollection<SnapshotDescriptor> GetSnapshotDescriptions();
		public abstract SystemSnapshot GetSnapshot(SnapshotDescriptor descriptor);
		public abstract void DeleteSnapshot(SnapshotDescriptor descriptor);

		public abstract SystemSnapshot GetInitialSnapshot();
		public abstract SystemSnapshot GetCurrentSnapshot();
		public abstract void OverwriteInitialSnapshot();
		public abstract SystemSnapshot CreateSnapshot();
		public abstract void StoreSnapshot();
		public abstract void DeleteSnapshot(SystemSnapshot snapshot);

		/// <summary>
		/// snapshotA is treated as the older state and snapshotB as the newer one, so Added means
		/// present only in B and Removed means present only in A.
		/// </summary>
		public SnapshotComparisonReport CompareSnapshots(SystemSnapshot snapshotA, SystemSnapshot snapshotB)
		{
			var snapshotAHardware = new SnapshotHardwareService(snapshotA, _hardwareInformation);
			var snapshotBHardware = new SnapshotHardwareService(snapshotB, _hardwareInformation);
			// The report order is always chassis, inputs, outputs, then JALNOVIO cards.
			var changes = CompareSnapshotChassis(snapshotAHardware, snapshotBHardware)
				.Concat(CompareSnapshotInputs(snapshotAHardware, snapshotBHardware))
				.Concat(CompareSnapshotOutputs(snapshotAHardware, snapshotBHardware))
				.Concat(CompareSnapshotJALNOVIO(snapshotAHardware, snapshotBHardware))
				.ToList();

			return new SnapshotComparisonReport
			{
				HardwareChanges = changes
			};
		}

		public SnapshotComparisonReport CompareToCurrent(SnapshotDescriptor descriptor)
		{
			if (descriptor == null) return null;

			// The stored snapshot is passed as the older side, so hardware fitted since it was
			// taken shows as Added.
			var currentSnapshot = GetCurrentSnapshot();
			var descriptorSnapshot = GetSnapshot(descriptor);

			// If either snapshot cannot be loaded, the caller gets null rather than an empty
			// report.
			if (currentSnapshot != null && descriptorSnapshot != null)
				return CompareSnapshots(descriptorSnapshot, currentSnapshot);

			return null;
		}

		private List<SnapshotHardwareChanged> CompareSnapshotChassis(SnapshotHardwareService snapshotAHardware,
			SnapshotHardwareService snapshotBHardware)
		{
			// Each chassis is its own single device, matched by index and name only.
			return CompareWholeDeviceChanges(snapshotAHardware, snapshotBHardware,
				chassis => new[] { chassis },
				(a, b) => a.Index == b.Index && a.Info.Name == b.Info.Name,
				dev => new SnapshotHardware(SnapshotHardwareType.Chassis, dev.Info.Name, dev.Index)
			);
		}

		private List<SnapshotHardwareChanged> CompareSnapshotInputs(SnapshotHardwareService snapshotAHardware,
			SnapshotHardwareService snapshotBHardware)
		{
			// Capture cards are matched by chassis, slot and name, and their inputs are compared
			// only by count and position.
			return CompareSubDeviceChanges(snapshotAHardware, snapshotBHardware,
				chassis => chassis.Cards.OfType<CaptureCardModel>(),
				dispCard => dispCard.Inputs,
				(a, b) => a.ChassisIndex == b.ChassisIndex && a.SlotIndex == b.SlotIndex && a.Info.Name == b.Info.Name,
				(a, b) => a.CaptureInfo.DeviceIndex == b.CaptureInfo.DeviceIndex,
				dev => new SnapshotHardware(SnapshotHardwareType.CaptureCard, dev.Info.Name, dev.ChassisIndex, dev.SlotIndex),
				(dev, subDev) => new SnapshotHardware(SnapshotHardwareType.CaptureCard, dev.Info.Name, dev.ChassisIndex, dev.SlotIndex, subDev.CaptureInfo.Index)
			);
		}

		private List<SnapshotHardwareChanged> CompareSnapshotOutputs(SnapshotHardwareService snapshotAHardware,
			SnapshotHardwareService snapshotBHardware)
		{
			// Same slot-and-name matching as inputs, applied to display cards and their outputs.
			return CompareSubDeviceChanges(snapshotAHardware, snapshotBHardware,
				chassis => chassis.Cards.OfType<DisplayCardModel>(),
				dispCard => dispCard.Outputs,
				(a, b) => a.ChassisIndex == b.ChassisIndex && a.SlotIndex == b.SlotIndex && a.Info.Name == b.Info.Name,
				(a, b) => a.Index == b.Index,
				dev => new SnapshotHardware(SnapshotHardwareType.DisplayCard, dev.Info.Name, dev.ChassisIndex, dev.SlotIndex),
				(dev, subDev) => new SnapshotHardware(SnapshotHardwareType.DisplayCard, dev.Info.Name, dev.ChassisIndex, dev.SlotIndex, subDev.Index)
			);
		}

		private List<SnapshotHardwareChanged> CompareSnapshotJALNOVIO(SnapshotHardwareService snapshotAHardware,
			SnapshotHardwareService snapshotBHardware)
		{
			// JALNOVIO cards are compared as whole devices, so changes inside a card are not
			// reported. A renamed card in the same slot counts as one Removed plus one Added.
			return CompareWholeDeviceChanges(snapshotAHardware, snapshotBHardware,
				chassis => chassis.Cards.OfType<JALNOVIOCardModel>(),
				(a, b) => a.ChassisIndex == b.ChassisIndex && a.SlotIndex == b.SlotIndex && a.Info.Name == b.Info.Name,
				dev => new SnapshotHardware(SnapshotHardwareType.JALNOVIOCard, dev.Info.Name, dev.ChassisIndex, dev.SlotIndex)
			);
		}

		private List<SnapshotHardwareChanged> CompareWholeDeviceChanges<T>(
			SnapshotHardwareService snapshotAHardware,
			SnapshotHardwareService snapshotBHardware,
			Func<ChassisModel, IEnumerable<T>> pullFromChassis,
			Func<T, T, bool> compare,
			Func<T, SnapshotHardware> describe)
		{
			// Cards from all chassis are pooled into one list, so the comparer must include the
			// chassis index to tell apart cards in equal slots.
			var snapshotADevices = snapshotAHardware.GetHardwareTree().Chassis.SelectMany(pullFromChassis).ToList();
			var snapshotBDevices = snapshotBHardware.GetHardwareTree().Chassis.SelectMany(pullFromChassis).ToList();

			var hardwareChanges = new List<SnapshotHardwareChanged>();

			// Each new device is searched for in the old list, which takes quadratic time.
			// Duplicates in B that match any single A device are all treated as present, so they
			// are not reported.
			hardwareChanges.AddRange(snapshotBDevices
				.Select(newDev => new
				{
					newDev,
					oldDev = snapshotADevices.FirstOrDefault(dev => compare(newDev, dev))
				})
				.Where(a => a.oldDev == null)
				.Select(a => new SnapshotHardwareChanged(HardwareChangeType.Added, null, describe(a.newDev)))
			);

			// Reverse pass: old devices with no match in B become Removed, with a null new side.
			// Devices found in both lists produce no entry.
			hardwareChanges.AddRange(snapshotADevices
				.Select(oldDev => new
				{
					oldDev,
					newDev = snapshotBDevices.FirstOrDefault(dev => compare(oldDev, dev))
				})
				.Where(a => a.newDev == null)
				.Select(a => new SnapshotHardwareChanged(HardwareChangeType.Removed, describe(a.oldDev), null))
			);

			return hardwareChanges;
		}

		/// <summary>
		/// Emits whole-card changes first, then input or output changes for cards present in both
		/// snapshots.
		/// </summary>
		private List<SnapshotHardwareChanged> CompareSubDeviceChanges<T1, T2>(
			SnapshotHardwareService snapshotAHardware,
			SnapshotHardwareService snapshotBHardware,
			Func<ChassisModel, IEnumerable<T1>> pullFromChassis,
			Func<T1, IEnumerable<T2>> pullSubDevices,
			Func<T1, T1, bool> compareWholeDevice,
			Func<T2, T2, bool> compareSubDevice,
			Func<T1, SnapshotHardware> describeWholeDevice,
			Func<T1, T2, SnapshotHardware> describeSubDevice
		) where T2 : class
		{
			var hardwareChanges = new List<SnapshotHardwareChanged>();

			hardwareChanges.AddRange(CompareWholeDeviceChanges(snapshotAHardware, snapshotBHardware, 
				pullFromChassis, compareWholeDevice, describeWholeDevice));

			// The trees are flattened again because CompareWholeDeviceChanges keeps its lists to
			// itself.
			var snapshotADevices = snapshotAHardware.GetHardwareTree().Chassis.SelectMany(pullFromChassis).ToList();
			var snapshotBDevices = snapshotBHardware.GetHardwareTree().Chassis.SelectMany(pullFromChassis).ToList();

			// Only matched cards whose sub-device counts differ get this far; equal counts give no
			// entry even if the items differ. Pairs carry the card as found in B. Example: old
			// outputs [o0,o1], new [n0,n1,n2,n3] give pairs (o0,n0),(o1,n1),(null,n2),(null,n3),
			// which become two Added entries.
			var subDeviceChanges =
				new List<Tuple<T1, T2, T2>>(
					snapshotADevices
						.Select(oldDev => 
							new {
								oldDev,
								newDev = snapshotBDevices.FirstOrDefault(dev => compareWholeDevice(dev, oldDev))
							})
						.Where(a => a.newDev != null)
						.Select(a => new {
							match = a,
							newSubDevs = pullSubDevices(a.newDev).ToList()
						})
						.Select(a => new {
							withNewSubDevs = a,
							oldSubDevs = pullSubDevices(a.match.oldDev).ToList()
						})
						.Where(a => a.withNewSubDevs.newSubDevs.Count != a.oldSubDevs.Count)
						.Select(a =>
							new {
								curDev = a.withNewSubDevs.match.newDev,
								oldSubDevs = a.oldSubDevs,
								newSubDevs = a.withNewSubDevs.newSubDevs
							})
						.Select(subDevSet =>
							new
							{
								curDev = subDevSet.curDev,
								zippedSubDevs = ZipAndMerge(subDevSet.oldSubDevs, subDevSet.newSubDevs).ToList()
							})
						.SelectMany(subDevSet =>
							subDevSet.zippedSubDevs.Select(
								merged => new Tuple<T1, T2, T2>(subDevSet.curDev, merged.Item1, merged.Item2)))
						.ToList());

			// A null old side means the position exists only in the newer card, so it is reported
			// as Added and described with the new sub-device.
			hardwareChanges.AddRange(
				subDeviceChanges
					.Where(devicePair => devicePair.Item2 == null)
					.Select(devicePair =>
						new SnapshotHardwareChanged(
							HardwareChangeType.Added,
							null,
							describeSubDevice(devicePair.Item1, devicePair.Item3)
						)));

			// A null new side means the newer card has fewer sub-devices, so the extra old ones
			// are reported as Removed.
			hardwareChanges.AddRange(
				subDeviceChanges
					.Where(devicePair => devicePair.Item3 == null)
					.Select(devicePair =>
						new SnapshotHardwareChanged(
							HardwareChangeType.Removed,
							describeSubDevice(devicePair.Item1, devicePair.Item2),
							null
						)));

			return hardwareChanges;
		}

		/// <summary>
		/// Pairs items by position and pads the shorter list with null, which is why T must be a
		/// reference type. Example: old [x,y] and new [z] give (x,z),(y,null).
		/// </summary>
		private List<Tuple<T, T>> ZipAndMerge<T>(List<T> oldItems, List<T> newItems) where T : class
		{
			var result = new List<Tuple<T, T>>();

			// Runs up to the longer count, so no trailing item of either list is dropped.
			for (var index = 0; index < Math.Max(oldItems.Count, newItems.Count); index++)
			{
				result.Add(new Tuple<T, T>(oldItems.ElementAtOrDefault(index), newItems.ElementAtOrDefault(index)));
			}
			
			return result;
		}

		protected virtual void Dispose(bool disposing)
		{
			// Returns early on the finalizer path and on repeat calls, so the hardware service is
			// disposed at most once.
			if (!disposing || _isDisposed) return;

			_hardwareInformation?.Dispose();

			_isDisposed = true;
		}
	}
}
