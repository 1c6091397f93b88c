/*
 * Mirrors hardware monitor components as serializable objects whose sensors are nullable ints.
 * Each subclass constructor calls Follow once per sensor parameter of the component and assigns
 * the value it returns. Follow hooks a handler that writes each new value through the matching
 * property setter, and appends an undo step to the shared _unsubscribe delegate. Setters go
 * through SetValue, which stores a changed value and raises PropertyChanged. Dispose runs the
 * combined _unsubscribe once, detaching every handler Follow added, so the mirror stops updating.
 */
using System;
using System.ComponentModel;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Serializable mirror of a hardware monitor component, in the manner of ProxyRgbInput: each
    /// sensor is an int? (null where the component has no such sensor) that follows the sensor's
    /// current value while the component is live. A deserialized copy has no component and keeps
    /// the values it was sent, which can still be set.
    /// </summary>
    [Serializable]
    public abstract class ProxyHardwareMonitorComponent : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the first Dispose call on either path; later calls return at once, so Dispose
        /// never invokes _unsubscribe twice.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Removes the handlers from the component's parameters; not serialized, like the
        /// component itself.
        /// </summary>
        [NonSerialized]
        private Action _unsubscribe;

        /// <summary>
        /// The field: target puts NonSerialized on the delegate field behind the event, so
        /// subscribers are not serialized with the values and a deserialized copy starts with none.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs only when Dispose was never called; it passes false, so the handlers stay on the
        /// parameters and only the flag is set.
        /// </summary>
        ~ProxyHardwareMonitorComponent()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Suppressing first means that if Dispose(true) throws, for example from an
            // unsubscribe step, the finalizer will not run the disposal again.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// An override that skips this base call leaves the Follow handlers attached, and the
        /// mirror keeps updating.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Null when no Follow call found a parameter, or on a deserialized copy; in either
                // case nothing is detached.
                _unsubscribe?.Invoke();
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Returns the parameter's current value and passes each later change to update; a null
        /// parameter gives null.
        /// </summary>
        protected int? Follow<ParamT>(IHardwareMonitorParameter<ParamT> parameter, Action<int?> update)
        {
            // No handler is added and nothing goes into _unsubscribe, so the property stays null
            // unless it is set directly.
            if (parameter == null)
            {
                return null;
            }

            // The handler ignores the event's property name and reads Current again on each
            // notice, so any change reported by the parameter is pushed through update.
            PropertyChangedEventHandler handler = (sender, e) => update(parameter.Current);
            parameter.PropertyChanged += handler;
            // Capturing this handler instance lets the removal find it. Each call appends one
            // step, so Dispose detaches all followed parameters in the order they were followed.
            _unsubscribe += () => parameter.PropertyChanged -= handler;

            // Read after subscribing, so a change raised between the two steps still arrives
            // through the handler instead of being missed.
            return parameter.Current;
        }

        /// <summary>
        /// Example: with field 45, value 45 returns with no event; value 47 stores 47 and raises
        /// PropertyChanged for propertyName; null to null also raises nothing.
        /// </summary>
        protected void SetValue(ref int? field, int? value, string propertyName)
        {
            if (field == value)
            {
                return;
            }

            // The field is written before the event, so a handler that reads the property sees the
            // new value.
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Serializable]
    public class ProxyHardwareMonitorCPU : ProxyHardwareMonitorComponent
    {
        private int? _temperature;

        /// <summary>
        /// Gives a mirror with Temperature null that follows nothing.
        /// </summary>
        public ProxyHardwareMonitorCPU()
        {
        }

        public ProxyHardwareMonitorCPU(IHardwareMonitorCPU cpu)
        {
            // cpu is dereferenced directly, so it must not be null. The lambda is the update
            // Follow calls on each later change; it writes through the setter so listeners are
            // told. The first assignment reaches no listener, since none can have subscribed
            // during construction.
            Temperature = Follow(cpu.Temperature, value => Temperature = value);
        }

        /// <summary>
        /// Each setter names itself with nameof, so the event name always matches the property a
        /// subscriber reads.
        /// </summary>
        public int? Temperature
        {
            get { return _temperature; }
            set { SetValue(ref _temperature, value, nameof(Temperature)); }
        }
    }

    [Serializable]
    public class ProxyHardwareMonitorGPU : ProxyHardwareMonitorComponent
    {
        private int? _temperature;
        private int? _fanSpeed;
        private int? _coreVoltage;

        public ProxyHardwareMonitorGPU()
        {
        }

        public ProxyHardwareMonitorGPU(IHardwareMonitorGPU gpu)
        {
            // Each sensor is followed on its own. A component without a fan speed parameter gives
            // FanSpeed null while Temperature and CoreVoltage still update.
            Temperature = Follow(gpu.Temperature, value => Temperature = value);
            FanSpeed = Follow(gpu.FanSpeed, value => FanSpeed = value);
            CoreVoltage = Follow(gpu.CoreVoltage, value => CoreVoltage = value);
        }

        public int? Temperature
        {
            get { return _temperature; }
            set { SetValue(ref _temperature, value, nameof(Temperature)); }
        }

        public int? FanSpeed
        {
            get { return _fanSpeed; }
            set { SetValue(ref _fanSpeed, value, nameof(FanSpeed)); }
        }

        public int? CoreVoltage
        {
            get { return _coreVoltage; }
            set { SetValue(ref _coreVoltage, value, nameof(CoreVoltage)); }
        }
    }

    [Serializable]
    public class ProxyHardwareMonitorVision : ProxyHardwareMonitorComponent
    {
        private int? _temperature;

        public ProxyHardwareMonitorVision()
        {
        }

        /// <summary>
        /// Same pattern as the CPU mirror: one parameter is followed, and Temperature is null when
        /// the component has none.
        /// </summary>
        public ProxyHardwareMonitorVision(IHardwareMonitorVision vision)
        {
            Temperature = Follow(vision.Temperature, value => Temperature = value);
        }

        public int? Temperature
        {
            get { return _temperature; }
            set { SetValue(ref _temperature, value, nameof(Temperature)); }
        }
    }

    [Serializable]
    public class ProxyHardwareMonitorJALNOVIO : ProxyHardwareMonitorComponent
    {
        private int? _boardTemperature;
        private int? _cpu1Temperature;
        private int? _cpu2Temperature;
        private int? _cpu3Temperature;
        private int? _cpu4Temperature;

        public ProxyHardwareMonitorJALNOVIO()
        {
        }

        public ProxyHardwareMonitorJALNOVIO(IHardwareMonitorJALNOVIO jalnovio)
        {
            // Five parameters are followed, each adding its own step to _unsubscribe, so one
            // Dispose detaches all five.
            BoardTemperature = Follow(jalnovio.BoardTemperature, value => BoardTemperature = value);
            CPU1Temperature = Follow(jalnovio.CPU1Temperature, value => CPU1Temperature = value);
            CPU2Temperature = Follow(jalnovio.CPU2Temperature, value => CPU2Temperature = value);
            CPU3Temperature = Follow(jalnovio.CPU3Temperature, value => CPU3Temperature = value);
            CPU4Temperature = Follow(jalnovio.CPU4Temperature, value => CPU4Temperature = value);
        }

        public int? BoardTemperature
        {
            get { return _boardTemperature; }
            set { SetValue(ref _boardTemperature, value, nameof(BoardTemperature)); }
        }

        public int? CPU1Temperature
        {
            get { return _cpu1Temperature; }
            set { SetValue(ref _cpu1Temperature, value, nameof(CPU1Temperature)); }
        }

        public int? CPU2Temperature
        {
            get { return _cpu2Temperature; }
            set { SetValue(ref _cpu2Temperature, value, nameof(CPU2Temperature)); }
        }

        public int? CPU3Temperature
        {
            get { return _cpu3Temperature; }
            set { SetValue(ref _cpu3Temperature, value, nameof(CPU3Temperature)); }
        }

        public int? CPU4Temperature
        {
            get { return _cpu4Temperature; }
            set { SetValue(ref _cpu4Temperature, value, nameof(CPU4Temperature)); }
        }
    }

    /// <summary>
    /// The PSU and EPROM information is read once, as the component holds it.
    /// </summary>
    [Serializable]
    public class ProxyHardwareMonitorChassis : ProxyHardwareMonitorComponent
    {
        /// <summary>
        /// One backing field per sensor; these fields are the state that serialization carries.
        /// </summary>
        private int? _fanspeedLeft;
        private int? _fanspeedMiddle;
        private int? _fanspeedRight;
        private int? _temperatureLeft;
        private int? _temperatureMiddle;
        private int? _temperatureRight;
        private int? _sbcTemperature;
        private int? _voltage3VSB;
        private int? _voltageAVCC;
        private int? _voltageBattery;
        private int? _voltageCore1;
        private int? _voltageCore2;
        private int? _voltageMinus12;
        private int? _voltageMinus5;
        private int? _voltagePlus12;
        private int? _voltagePlus3_3;
        private int? _voltagePlus5;
        private int? _voltageVTT;

        /// <summary>
        /// Leaves both information objects and all sensors null.
        /// </summary>
        public ProxyHardwareMonitorChassis()
        {
        }

        public ProxyHardwareMonitorChassis(IHardwareMonitorChassis chassis)
        {
            PSUInformation = chassis.PSUInformation;
            EPROMInformation = chassis.EPROMInformation;
            // Eighteen sensors are followed the same way; their order only sets the order of the
            // unsubscribe steps.
            FanspeedLeft = Follow(chassis.FanspeedLeft, value => FanspeedLeft = value);
            FanspeedMiddle = Follow(chassis.FanspeedMiddle, value => FanspeedMiddle = value);
            FanspeedRight = Follow(chassis.FanspeedRight, value => FanspeedRight = value);
            TemperatureLeft = Follow(chassis.TemperatureLeft, value => TemperatureLeft = value);
            TemperatureMiddle = Follow(chassis.TemperatureMiddle, value => TemperatureMiddle = value);
            TemperatureRight = Follow(chassis.TemperatureRight, value => TemperatureRight = value);
            SBCTemperature = Follow(chassis.SBCTemperature, value => SBCTemperature = value);
            Voltage3VSB = Follow(chassis.Voltage3VSB, value => Voltage3VSB = value);
            VoltageAVCC = Follow(chassis.VoltageAVCC, value => VoltageAVCC = value);
            VoltageBattery = Follow(chassis.VoltageBattery, value => VoltageBattery = value);
            VoltageCore1 = Follow(chassis.VoltageCore1, value => VoltageCore1 = value);
            VoltageCore2 = Follow(chassis.VoltageCore2, value => VoltageCore2 = value);
            VoltageMinus12 = Follow(chassis.VoltageMinus12, value => VoltageMinus12 = value);
            VoltageMinus5 = Follow(chassis.VoltageMinus5, value => VoltageMinus5 = value);
            VoltagePlus12 = Follow(chassis.VoltagePlus12, value => VoltagePlus12 = value);
            VoltagePlus3_3 = Follow(chassis.VoltagePlus3_3, value => VoltagePlus3_3 = value);
            VoltagePlus5 = Follow(chassis.VoltagePlus5, value => VoltagePlus5 = value);
            VoltageVTT = Follow(chassis.VoltageVTT, value => VoltageVTT = value);
        }

        /// <summary>
        /// A plain auto-property: setting it bypasses SetValue, so no PropertyChanged is raised for
        /// this or EPROMInformation.
        /// </summary>
        public ChassisPsuInformation PSUInformation { get; set; }

        public ChassisEPROMInformation EPROMInformation { get; set; }

        public int? FanspeedLeft
        {
            get { return _fanspeedLeft; }
            set { SetValue(ref _fanspeedLeft, value, nameof(FanspeedLeft)); }
        }

        public int? FanspeedMiddle
        {
            get { return _fanspeedMiddle; }
            set { SetValue(ref _fanspeedMiddle, value, nameof(FanspeedMiddle)); }
        }

        public int? FanspeedRight
        {
            get { return _fanspeedRight; }
            set { SetValue(ref _fanspeedRight, value, nameof(FanspeedRight)); }
        }

        public int? TemperatureLeft
        {
            get { return _temperatureLeft; }
            set { SetValue(ref _temperatureLeft, value, nameof(TemperatureLeft)); }
        }

        public int? TemperatureMiddle
        {
            get { return _temperatureMiddle; }
            set { SetValue(ref _temperatureMiddle, value, nameof(TemperatureMiddle)); }
        }

        public int? TemperatureRight
        {
            get { return _temperatureRight; }
            set { SetValue(ref _temperatureRight, value, nameof(TemperatureRight)); }
        }

        public int? SBCTemperature
        {
            get { return _sbcTemperature; }
            set { SetValue(ref _sbcTemperature, value, nameof(SBCTemperature)); }
        }

        public int? Voltage3VSB
        {
            get { return _voltage3VSB; }
            set { SetValue(ref _voltage3VSB, value, nameof(Voltage3VSB)); }
        }

        public int? VoltageAVCC
        {
            get { return _voltageAVCC; }
            set { SetValue(ref _voltageAVCC, value, nameof(VoltageAVCC)); }
        }

        public int? VoltageBattery
        {
            get { return _voltageBattery; }
            set { SetValue(ref _voltageBattery, value, nameof(VoltageBattery)); }
        }

        public int? VoltageCore1
        {
            get { return _voltageCore1; }
            set { SetValue(ref _voltageCore1, value, nameof(VoltageCore1)); }
        }

        public int? VoltageCore2
        {
            get { return _voltageCore2; }
            set { SetValue(ref _voltageCore2, value, nameof(VoltageCore2)); }
        }

        public int? VoltageMinus12
        {
            get { return _voltageMinus12; }
            set { SetValue(ref _voltageMinus12, value, nameof(VoltageMinus12)); }
        }

        public int? VoltageMinus5
        {
            get { return _voltageMinus5; }
            set { SetValue(ref _voltageMinus5, value, nameof(VoltageMinus5)); }
        }

        public int? VoltagePlus12
        {
            get { return _voltagePlus12; }
            set { SetValue(ref _voltagePlus12, value, nameof(VoltagePlus12)); }
        }

        public int? VoltagePlus3_3
        {
            get { return _voltagePlus3_3; }
            set { SetValue(ref _voltagePlus3_3, value, nameof(VoltagePlus3_3)); }
        }

        public int? VoltagePlus5
        {
            get { return _voltagePlus5; }
            set { SetValue(ref _voltagePlus5, value, nameof(VoltagePlus5)); }
        }

        /// <summary>
        /// Like every sensor here, it stays null after construction when the chassis reports no
        /// such parameter.
        /// </summary>
        public int? VoltageVTT
        {
            get { return _voltageVTT; }
            set { SetValue(ref _voltageVTT, value, nameof(VoltageVTT)); }
        }
    }
}
