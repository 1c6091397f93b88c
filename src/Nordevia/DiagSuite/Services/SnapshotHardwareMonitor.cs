/*
 * Builds a serializable, read-only copy of a live hardware monitor. The copy constructor walks
 * each device list of another IHardwareMonitor and wraps every device in a snapshot class, which
 * in turn wraps each non-null sensor parameter in SnapshotHardwareMonitorParameter. All the
 * snapshot device classes derive from SnapshotHardwareMonitorParameterSource, whose live query
 * methods throw, so a snapshot can only report the values captured when it was built.
 * Parameterless constructors give empty objects with default values. The KnownType attributes let
 * a data contract serializer resolve the concrete snapshot types behind the interface-typed lists
 * and properties.
 */
using System;
using SDK.HWMonitorManaged;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using SDK.HWMonitorEasy;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Stands in for a live IHardwareMonitor once its state has been captured; nothing here talks
    /// to hardware, and the device lists are filled only by the constructors in this class.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotHardwareMonitorCPU))]
    [KnownType(typeof(SnapshotHardwareMonitorGPU))]
    [KnownType(typeof(SnapshotHardwareMonitorJALNOVIO))]
    [KnownType(typeof(SnapshotHardwareMonitorVision))]
    [KnownType(typeof(SnapshotHardwareMonitorChassis))]
    public class SnapshotHardwareMonitor : IHardwareMonitor
    {
        /// <summary>
        /// Empty snapshot: IsInitialised stays false, the platform is None and every device list is
        /// empty but non-null, so callers can enumerate without null checks.
        /// </summary>
        public SnapshotHardwareMonitor()
        {
            Platform = SupportedPlatform.None;
            Settings = new HardwareMonitorSettings();

            //We do not serialize the HardwareMonitor instance, instead flatting it into a list
            CPUs = new List<IHardwareMonitorCPU>();
            GPUs = new List<IHardwareMonitorGPU>();
            JALNOVIO = new List<IHardwareMonitorJALNOVIO>();
            Vision = new List<IHardwareMonitorVision>();
            Chassis = new List<IHardwareMonitorChassis>();
        }

        /// <summary>
        /// Captures other at this moment: the flags are read once and each device is wrapped into
        /// new lists, so later changes to the live monitor's lists do not reach the snapshot.
        /// Throws if other, or any of its five lists, is null.
        /// </summary>
        public SnapshotHardwareMonitor(IHardwareMonitor other)
        {
            IsInitialised = other.IsInitialised;
            Platform = other.Platform;
            // Settings are not copied from other; the snapshot starts with default settings, and
            // the public setter lets a caller replace them.
            Settings = new HardwareMonitorSettings();

            //We do not serialize the HardwareMonitor instance, instead flatting it into a list
            CPUs = other.CPUs.Select(cpu => (IHardwareMonitorCPU)new SnapshotHardwareMonitorCPU(cpu)).ToList();
            // As with CPUs above, the cast makes Select yield the interface type, so ToList
            // produces the List of interfaces the property needs; each device kind follows the
            // same pattern.
            GPUs = other.GPUs.Select(gpu => (IHardwareMonitorGPU)new SnapshotHardwareMonitorGPU(gpu)).ToList();
            JALNOVIO = other.JALNOVIO.Select(jalnovio => (IHardwareMonitorJALNOVIO)new SnapshotHardwareMonitorJALNOVIO(jalnovio)).ToList();
            Vision = other.Vision.Select(vision => (IHardwareMonitorVision)new SnapshotHardwareMonitorVision(vision)).ToList();
            Chassis = other.Chassis.Select(chassis => (IHardwareMonitorChassis)new SnapshotHardwareMonitorChassis(chassis)).ToList();
        }

        /// <summary>
        /// Get-only, so both are fixed at construction: false and None for an empty snapshot.
        /// </summary>
        public bool IsInitialised { get; }
        public SupportedPlatform Platform { get; }
        public HardwareMonitorSettings Settings { get; set; }

        /// <summary>
        /// The lists are never replaced after construction, but they are ordinary mutable List
        /// instances.
        /// </summary>
        public List<IHardwareMonitorCPU> CPUs { get; }
        public List<IHardwareMonitorGPU> GPUs { get; }
        public List<IHardwareMonitorJALNOVIO> JALNOVIO { get; }
        public List<IHardwareMonitorVision> Vision { get; }
        public List<IHardwareMonitorChassis> Chassis { get; }

        /// <summary>
        /// A snapshot cannot initialise hardware, so this only writes a trace message and leaves
        /// IsInitialised unchanged; unlike the parameter queries, it does not throw.
        /// </summary>
        public void Initialize()
        {
            Trace.WriteLine("SnapshotHardwareMonitor::Initialize accessed - cannot be performed in a snapshot");
        }

        /// <summary>
        /// Releases nothing; the Dispose methods of the device snapshots are not called from here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Snapshot of one chassis monitor: index, PSU and EPROM information and eighteen sensor
    /// parameters, each null when the source had none.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotHardwareMonitorParameter<ChassisParameter>))]
    public class SnapshotHardwareMonitorChassis : SnapshotHardwareMonitorParameterSource<ChassisParameter>, IHardwareMonitorChassis
    {
        /// <summary>
        /// Leaves Index at 0 and every other property at its default value.
        /// </summary>
        public SnapshotHardwareMonitorChassis()
        {
        }

        /// <summary>
        /// Null parameters on the source stay null rather than being wrapped, so consumers must
        /// null-check each sensor; non-null ones become SnapshotHardwareMonitorParameter instances
        /// built from the source parameter.
        /// </summary>
        public SnapshotHardwareMonitorChassis(IHardwareMonitorChassis other)
        {
            Index = other.Index;
            // PSU and EPROM information are assigned as the source returns them, not wrapped in a
            // snapshot type.
            PSUInformation = other.PSUInformation;
            EPROMInformation = other.EPROMInformation;
            FanspeedLeft = other.FanspeedLeft == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.FanspeedLeft);
            FanspeedMiddle = other.FanspeedMiddle == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.FanspeedMiddle);
            FanspeedRight = other.FanspeedRight == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.FanspeedRight);
            TemperatureLeft = other.TemperatureLeft == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.TemperatureLeft);
            TemperatureMiddle = other.TemperatureMiddle == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.TemperatureMiddle);
            TemperatureRight = other.TemperatureRight == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.TemperatureRight);
            SBCTemperature = other.SBCTemperature == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.SBCTemperature);
            Voltage3VSB = other.Voltage3VSB == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.Voltage3VSB);
            VoltageAVCC = other.VoltageAVCC == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageAVCC);
            VoltageBattery = other.VoltageBattery == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageBattery);
            VoltageCore1 = other.VoltageCore1 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageCore1);
            VoltageCore2 = other.VoltageCore2 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageCore2);
            VoltageMinus12 = other.VoltageMinus12 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageMinus12);
            VoltageMinus5 = other.VoltageMinus5 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageMinus5);
            VoltagePlus12 = other.VoltagePlus12 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltagePlus12);
            VoltagePlus3_3 = other.VoltagePlus3_3 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltagePlus3_3);
            VoltagePlus5 = other.VoltagePlus5 == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltagePlus5);
            VoltageVTT = other.VoltageVTT == null ? null : new SnapshotHardwareMonitorParameter<ChassisParameter>(other.VoltageVTT);
        }

        public int Index { get; }
        public ChassisPsuInformation PSUInformation { get; }
        public ChassisEPROMInformation EPROMInformation { get; }
        public IHardwareMonitorParameter<ChassisParameter> FanspeedLeft { get; }
        public IHardwareMonitorParameter<ChassisParameter> FanspeedMiddle { get; }
        public IHardwareMonitorParameter<ChassisParameter> FanspeedRight { get; }
        public IHardwareMonitorParameter<ChassisParameter> TemperatureLeft { get; }
        public IHardwareMonitorParameter<ChassisParameter> TemperatureMiddle { get; }
        public IHardwareMonitorParameter<ChassisParameter> TemperatureRight { get; }
        public IHardwareMonitorParameter<ChassisParameter> SBCTemperature { get; }
        public IHardwareMonitorParameter<ChassisParameter> Voltage3VSB { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageAVCC { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageBattery { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageCore1 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageCore2 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageMinus12 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageMinus5 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltagePlus12 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltagePlus3_3 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltagePlus5 { get; }
        public IHardwareMonitorParameter<ChassisParameter> VoltageVTT { get; }
    }

    /// <summary>
    /// Snapshot of one CPU monitor with three sensor parameters, each null if the source had none.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotHardwareMonitorParameter<CpuParameter>))]
    public class SnapshotHardwareMonitorCPU : SnapshotHardwareMonitorParameterSource<CpuParameter>, IHardwareMonitorCPU
    {
        public SnapshotHardwareMonitorCPU()
        {
        }

        /// <summary>
        /// Example: a source whose FanSpeed is null but whose Temperature and CoreVoltage are set
        /// yields a snapshot with FanSpeed null and the other two wrapped.
        /// </summary>
        public SnapshotHardwareMonitorCPU(IHardwareMonitorCPU other)
        {
            Index = other.Index;
            Temperature = other.Temperature == null ? null : new SnapshotHardwareMonitorParameter<CpuParameter>(other.Temperature);
            FanSpeed = other.FanSpeed == null ? null : new SnapshotHardwareMonitorParameter<CpuParameter>(other.FanSpeed);
            CoreVoltage = other.CoreVoltage == null ? null : new SnapshotHardwareMonitorParameter<CpuParameter>(other.CoreVoltage);
        }

        public int Index { get; }
        public IHardwareMonitorParameter<CpuParameter> Temperature { get; }
        public IHardwareMonitorParameter<CpuParameter> FanSpeed { get; }
        public IHardwareMonitorParameter<CpuParameter> CoreVoltage { get; }
    }

    /// <summary>
    /// Snapshot of one GPU monitor; besides the sensors, it keeps the card index, handle and model
    /// as parameters, along with the PCI location.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotHardwareMonitorParameter<GpuParameter>))]
    public class SnapshotHardwareMonitorGPU : SnapshotHardwareMonitorParameterSource<GpuParameter>, IHardwareMonitorGPU
    {
        public SnapshotHardwareMonitorGPU()
        {
        }

        public SnapshotHardwareMonitorGPU(IHardwareMonitorGPU other)
        {
            Index = other.Index;
            Temperature = other.Temperature == null ? null : new SnapshotHardwareMonitorParameter<GpuParameter>(other.Temperature);
            FanSpeed = other.FanSpeed == null ? null : new SnapshotHardwareMonitorParameter<GpuParameter>(other.FanSpeed);
            CoreVoltage = other.CoreVoltage == null ? null : new SnapshotHardwareMonitorParameter<GpuParameter>(other.CoreVoltage);
            CardIndex = other.CardIndex == null ? null : new SnapshotHardwareMonitorParameter<GpuParameter>(other.CardIndex);
            CardHandle = other.CardHandle == null ? null : new SnapshotHardwareMonitorParameter<GpuParameter>(other.CardHandle);
            CardModel = other.CardModel == null ? null : new SnapshotHardwareMonitorParameter<GpuParameter>(other.CardModel);
            // Location is read from the source's GetLocation once, here; GetLocation below returns
            // this stored value and does not query hardware.
            Location = other.GetLocation();
        }

        public int Index { get; }
        public IHardwareMonitorParameter<GpuParameter> Temperature { get; }
        public IHardwareMonitorParameter<GpuParameter> FanSpeed { get; }
        public IHardwareMonitorParameter<GpuParameter> CoreVoltage { get; }
        public IHardwareMonitorParameter<GpuParameter> CardIndex { get; }
        public IHardwareMonitorParameter<GpuParameter> CardHandle { get; }
        public IHardwareMonitorParameter<GpuParameter> CardModel { get; }
        public HardwareMonitorPCILocation Location { get; }

        public HardwareMonitorPCILocation GetLocation()
        {
            return Location;
        }
    }

    /// <summary>
    /// Shared base for the snapshot device classes: it satisfies IHardwareMonitorParameterSource
    /// but has no live source, so every query method throws NotImplementedException.
    /// </summary>
    [Serializable()]
    public class SnapshotHardwareMonitorParameterSource<ParamT> : IHardwareMonitorParameterSource<ParamT>
    {
        /// <summary>
        /// The event's backing field is excluded from serialization, so subscribers are not
        /// serialized with the snapshot; nothing in this class raises the event.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<HardwareMonitorParameterChangedEventArgs<ParamT>> ParameterChanged;

        /// <summary>
        /// Callers holding only the interface must not call these queries on a snapshot; they read
        /// the captured parameter properties instead.
        /// </summary>
        public bool IsParameterSupported(ParamT param)
        {
            // Throws for every param value, including parameters the captured device does expose.
            throw new NotImplementedException("Cannot determine if a parameter is supported from a snapshot");
        }

        public int GetParameterValue(ParamT param)
        {
            throw new NotImplementedException("Cannot get current parameter value from a snapshot");
        }

        public int GetParameterMaxValue(ParamT param)
        {
            throw new NotImplementedException("Cannot get current parameter maximum value from a snapshot");
        }

        public int GetParameterMinValue(ParamT param)
        {
            throw new NotImplementedException("Cannot get current parameter minimum value from a snapshot");
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Snapshot of one JALNOVIO monitor: index, name, board temperature and four CPU temperature
    /// parameters, a PCIBus parameter and the PCI location.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotHardwareMonitorParameter<JalnovioParameter>))]
    public class SnapshotHardwareMonitorJALNOVIO : SnapshotHardwareMonitorParameterSource<JalnovioParameter>, IHardwareMonitorJALNOVIO
    {
        public SnapshotHardwareMonitorJALNOVIO()
        {
        }

        public SnapshotHardwareMonitorJALNOVIO(IHardwareMonitorJALNOVIO other)
        {
            Index = other.Index;
            Name = other.Name;
            BoardTemperature = other.BoardTemperature == null ? null : new SnapshotHardwareMonitorParameter<JalnovioParameter>(other.BoardTemperature);
            CPU1Temperature = other.CPU1Temperature == null ? null : new SnapshotHardwareMonitorParameter<JalnovioParameter>(other.CPU1Temperature);
            CPU2Temperature = other.CPU2Temperature == null ? null : new SnapshotHardwareMonitorParameter<JalnovioParameter>(other.CPU2Temperature);
            CPU3Temperature = other.CPU3Temperature == null ? null : new SnapshotHardwareMonitorParameter<JalnovioParameter>(other.CPU3Temperature);
            CPU4Temperature = other.CPU4Temperature == null ? null : new SnapshotHardwareMonitorParameter<JalnovioParameter>(other.CPU4Temperature);
            PCIBus = other.PCIBus == null ? null : new SnapshotHardwareMonitorParameter<JalnovioParameter>(other.PCIBus);
            // As for GPUs, the location is read once from the source and later returned by
            // GetLocation.
            Location = other.GetLocation();
        }

        public int Index { get; }
        public string Name { get; }
        public IHardwareMonitorParameter<JalnovioParameter> BoardTemperature { get; }
        public IHardwareMonitorParameter<JalnovioParameter> CPU1Temperature { get; }
        public IHardwareMonitorParameter<JalnovioParameter> CPU2Temperature { get; }
        public IHardwareMonitorParameter<JalnovioParameter> CPU3Temperature { get; }
        public IHardwareMonitorParameter<JalnovioParameter> CPU4Temperature { get; }
        public IHardwareMonitorParameter<JalnovioParameter> PCIBus { get; }
        public HardwareMonitorPCILocation Location { get; }

        public HardwareMonitorPCILocation GetLocation()
        {
            return Location;
        }
    }

    /// <summary>
    /// Snapshot of one Vision monitor: index, name, temperature, type, PCI bus and PCI info
    /// parameters, and the PCI location.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(SnapshotHardwareMonitorParameter<VisionParameter>))]
    public class SnapshotHardwareMonitorVision : SnapshotHardwareMonitorParameterSource<VisionParameter>, IHardwareMonitorVision
    {
        public SnapshotHardwareMonitorVision()
        {
        }

        /// <summary>
        /// Same capture rules as the other device snapshots: null parameters stay null, and the
        /// location is read once through GetLocation.
        /// </summary>
        public SnapshotHardwareMonitorVision(IHardwareMonitorVision other)
        {
            Index = other.Index;
            Name = other.Name;
            Temperature = other.Temperature == null
                ? null
                : new SnapshotHardwareMonitorParameter<VisionParameter>(other.Temperature);
            Type = other.Type == null
                ? null
                : new SnapshotHardwareMonitorParameter<VisionParameter>(other.Type);
            PCIBus = other.PCIBus == null
                ? null
                : new SnapshotHardwareMonitorParameter<VisionParameter>(other.PCIBus);
            PCIInfo = other.PCIInfo == null
                ? null
                : new SnapshotHardwareMonitorParameter<VisionParameter>(other.PCIInfo);
            Location = other.GetLocation();
        }

        public int Index { get; }
        public string Name { get; }
        public IHardwareMonitorParameter<VisionParameter> Temperature { get; }
        public IHardwareMonitorParameter<VisionParameter> Type { get; }
        public IHardwareMonitorParameter<VisionParameter> PCIBus { get; }
        public IHardwareMonitorParameter<VisionParameter> PCIInfo { get; }
        public HardwareMonitorPCILocation Location { get; }

        /// <summary>
        /// Returns the location stored at construction, or its default value for an instance made
        /// with the parameterless constructor.
        /// </summary>
        public HardwareMonitorPCILocation GetLocation()
        {
            return Location;
        }
    }
}
