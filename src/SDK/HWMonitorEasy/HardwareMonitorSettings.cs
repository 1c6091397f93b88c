/*
 * Stores the polling interval of each parameter in five tables, one per parameter enum, and
 * answers a lookup with a one-second fallback. Each public overload forwards to one generic
 * helper, which locks the table it is given, so calls on the same table never overlap while
 * different tables stay independent.
 */
using System;
using System.Collections.Generic;
using SDK.HWMonitorManaged;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// How often each parameter is polled; a parameter that was never set is polled once a second.
	/// The components pick the overload at run time from the parameter's type.
	/// </summary>
	[Serializable]
	public class HardwareMonitorSettings
	{
		/// <summary>
		/// Returned for any parameter not in its table. After
		/// SetRefreshRate(CpuParameter.Temperature, 5 s), CPU temperature reads 5 s while CPU fan
		/// speed still reads 1 s.
		/// </summary>
		private static readonly TimeSpan DefaultRefreshRate = TimeSpan.FromSeconds(1);

		/// <summary>
		/// Separate tables keep different enums apart: ChassisParameter.FanSpeedLeft and
		/// CpuParameter.Temperature both have the underlying value 0 but never share an entry.
		/// </summary>
		private readonly Dictionary<ChassisParameter, TimeSpan> chassisRates = new Dictionary<ChassisParameter, TimeSpan>();
		private readonly Dictionary<CpuParameter, TimeSpan> cpuRates = new Dictionary<CpuParameter, TimeSpan>();
		private readonly Dictionary<GpuParameter, TimeSpan> gpuRates = new Dictionary<GpuParameter, TimeSpan>();
		private readonly Dictionary<VisionParameter, TimeSpan> visionRates = new Dictionary<VisionParameter, TimeSpan>();
		private readonly Dictionary<JalnovioParameter, TimeSpan> jalnovioRates = new Dictionary<JalnovioParameter, TimeSpan>();

		public TimeSpan GetRefreshRate(ChassisParameter parameter) => Get(chassisRates, parameter);
		public TimeSpan GetRefreshRate(CpuParameter parameter) => Get(cpuRates, parameter);
		public TimeSpan GetRefreshRate(GpuParameter parameter) => Get(gpuRates, parameter);
		public TimeSpan GetRefreshRate(VisionParameter parameter) => Get(visionRates, parameter);
		public TimeSpan GetRefreshRate(JalnovioParameter parameter) => Get(jalnovioRates, parameter);

		public void SetRefreshRate(ChassisParameter parameter, TimeSpan refreshRate) => Set(chassisRates, parameter, refreshRate);
		public void SetRefreshRate(CpuParameter parameter, TimeSpan refreshRate) => Set(cpuRates, parameter, refreshRate);
		public void SetRefreshRate(GpuParameter parameter, TimeSpan refreshRate) => Set(gpuRates, parameter, refreshRate);
		public void SetRefreshRate(VisionParameter parameter, TimeSpan refreshRate) => Set(visionRates, parameter, refreshRate);
		public void SetRefreshRate(JalnovioParameter parameter, TimeSpan refreshRate) => Set(jalnovioRates, parameter, refreshRate);

		// The polling tasks read while the services write, so each table is locked.
		private static TimeSpan Get<ParamT>(Dictionary<ParamT, TimeSpan> rates, ParamT parameter)
		{
			lock (rates)
			{
				// A read never adds an entry, so the default stays in force until Set is called.
				return rates.TryGetValue(parameter, out TimeSpan rate) ? rate : DefaultRefreshRate;
			}
		}

		private static void Set<ParamT>(Dictionary<ParamT, TimeSpan> rates, ParamT parameter, TimeSpan refreshRate)
		{
			lock (rates)
			{
				// The indexer adds or replaces the entry, so the last rate set wins. The span is
				// stored as given.
				rates[parameter] = refreshRate;
			}
		}
	}
}
