using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SDK.HWMonitorManaged;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// The hardware monitor of this machine: after <see cref="Initialize"/> it holds one component per
	/// CPU, GPU, chassis, JALNOVIO and Vision card that HWMonitor reports, each polling its sensors at
	/// the rates in <see cref="Settings"/>.
	/// </summary>
	public class HardwareMonitor : IHardwareMonitor
	{
		private readonly HardwareMonitorManaged hwmonitorApi = new HardwareMonitorManaged();
		private readonly IHardwareMonitorParameterFactory factory = new HardwareMonitorParameterFactory();

		public HardwareMonitorSettings Settings { get; set; } = new HardwareMonitorSettings();

		public bool IsInitialised { get; private set; }

		/// <summary>
		/// The chassis are opened for this platform. It stays None: HWMonitor offers no call that tells it.
		/// </summary>
		public SupportedPlatform Platform { get; } = SupportedPlatform.None;

		public List<IHardwareMonitorCPU> CPUs { get; } = new List<IHardwareMonitorCPU>();
		public List<IHardwareMonitorGPU> GPUs { get; } = new List<IHardwareMonitorGPU>();
		public List<IHardwareMonitorJALNOVIO> JALNOVIO { get; } = new List<IHardwareMonitorJALNOVIO>();
		public List<IHardwareMonitorVision> Vision { get; } = new List<IHardwareMonitorVision>();
		public List<IHardwareMonitorChassis> Chassis { get; } = new List<IHardwareMonitorChassis>();

		/// <summary>
		/// HWMonitor has no device count, so each kind of device is opened by index from 0 until
		/// HWMonitor refuses one; a machine without a kind gets an empty list. A missing library
		/// (DllNotFoundException, EntryPointNotFoundException) propagates.
		/// </summary>
		public void Initialize()
		{
			OpenAll(CPUs, "CPU", id => new HardwareMonitorCPU(this, hwmonitorApi, id, factory));
			OpenAll(GPUs, "GPU", id => new HardwareMonitorGPU(this, hwmonitorApi, id, factory));
			OpenAll(Chassis, "chassis", id => new HardwareMonitorChassis(this, hwmonitorApi, Platform, id, factory));
			OpenAll(JALNOVIO, "JALNOVIO", id => new HardwareMonitorJALNOVIO(this, hwmonitorApi, id, factory));
			// The Vision component carries on without a name, so the name is asked first to learn
			// whether the card exists.
			OpenAll(Vision, "Vision", id =>
			{
				hwmonitorApi.GetVisionName(id);
				return new HardwareMonitorVision(this, hwmonitorApi, id, factory);
			});

			IsInitialised = true;
		}

		public void Dispose()
		{
			foreach (IDisposable component in CPUs.Concat<IDisposable>(GPUs).Concat(Chassis).Concat(JALNOVIO).Concat(Vision))
			{
				component.Dispose();
			}
		}

		private static void OpenAll<T>(List<T> components, string kind, Func<int, T> open)
		{
			try
			{
				while (true)
				{
					components.Add(open(components.Count));
				}
			}
			catch (HardwareMonitorException exc)
			{
				Trace.WriteLine($"HardwareMonitor::Initialize - {components.Count} {kind} found; HWMonitor returned error: {exc.ErrorCode}");
			}
		}
	}
}
