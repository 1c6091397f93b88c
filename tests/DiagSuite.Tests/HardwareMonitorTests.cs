/*
 * Tests the hardware monitor's parameters, polling, settings and locations using components whose
 * readings the test sets. FakeCpu derives from the shared component base, runs its protected
 * PollUpdate loop on a pool task, and ends it by setting the base's _endPollTasks flag. The
 * factory builds parameters from a component, and the monitor's Settings supply each parameter's
 * refresh rate. Rates are set to 10 ms before a component is made so the loops turn over quickly.
 * Every wait has a five-second bound so that a stalled loop fails the fact instead of hanging it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;
using Xunit;

namespace DiagSuite.Tests
{
    public class HardwareMonitorTests
    {
        /// <summary>A CPU-like source whose readings the test sets, or fails; only Temperature is supported.</summary>
        private class FakeCpu : BaseHardwareMonitorComponent<CpuParameter>
        {
            /// <summary>
            /// The fields are volatile because the poll loop reads them on a pool thread while the
            /// test thread writes them.
            /// </summary>
            public volatile int Value = 40;
            public volatile bool Fail;
            /// <summary>
            /// Reads counts every call, failed ones included, so a fact can see the loop carry on
            /// after an exception.
            /// </summary>
            public volatile int Reads;

            public FakeCpu(IHardwareMonitor monitor) : base(monitor) { }

            public override bool IsParameterSupported(CpuParameter param) => param == CpuParameter.Temperature;
            public override int GetParameterValue(CpuParameter param)
            {
                Reads++;
                // Reads is incremented before the check, so a read that throws
                // HardwareMonitorException is still counted.
                return Fail ? throw new HardwareMonitorException(1, "HWMonitor") : Value;
            }
            /// <summary>
            /// The factory copies these limits, 90 and 5, into the parameter's Maximum and Minimum,
            /// as the first fact asserts.
            /// </summary>
            public override int GetParameterMaxValue(CpuParameter param) => 90;
            public override int GetParameterMinValue(CpuParameter param) => 5;

            // As the components start their loops.
            public Task StartPolling(IHardwareMonitorParameter<CpuParameter> param) => Task.Run(() => PollUpdate(param));
            /// <summary>
            /// Sets the base class flag that ends the loop, which lets the polling task complete.
            /// </summary>
            public void StopPolling() => _endPollTasks = true;
        }

        /// <summary>A Vision card whose readings (m°C) are set here instead of read from HWMonitor.</summary>
        private class VisionCard : HardwareMonitorVision
        {
            public VisionCard(IHardwareMonitor monitor) : base(monitor, new HardwareMonitorManaged(), 0, new HardwareMonitorParameterFactory()) { }

            /// <summary>
            /// Readings are in thousandths of a degree: 40000 current, 85000 limit and 95000
            /// critical. Any other parameter reads 0.
            /// </summary>
            public override int GetParameterValue(VisionParameter param) =>
                param == VisionParameter.Temperature ? 40000 : param == VisionParameter.Limit ? 85000 : param == VisionParameter.Critical ? 95000 : 0;
        }

        [Fact]
        public void ParameterFollowsItsSourceAtTheSettingsRefreshRate()
        {
            var monitor = new HardwareMonitor();
            monitor.Settings.SetRefreshRate(CpuParameter.Temperature, TimeSpan.FromMilliseconds(10));
            var cpu = new FakeCpu(monitor);
            var factory = new HardwareMonitorParameterFactory();

            // Only a supported parameter gets an object. FanSpeed is unsupported here, so the
            // factory returns null for it.
            IHardwareMonitorParameter<CpuParameter> temperature = factory.CreateParameter(cpu, CpuParameter.Temperature);
            Assert.Null(factory.CreateParameter(cpu, CpuParameter.FanSpeed));
            // At creation the new parameter reads its current value (40) and its range (5 to 90)
            // from the component.
            Assert.Equal((CpuParameter.Temperature, 40, 5, 90), (temperature.Parameter, temperature.Current, temperature.Minimum, temperature.Maximum));

            int reported = 0;
            string changedProperty = null;
            temperature.PropertyChanged += (sender, e) => changedProperty = e.PropertyName;
            using (var changed = new ManualResetEventSlim())
            {
                // The parameter subscribed to the source when it was made, so it has updated by the time this runs.
                cpu.ParameterChanged += (sender, e) => { reported = e.NewValue; changed.Set(); };
                // Polling starts while Value is still 40. The switch to 55 is picked up on a later
                // pass, which raises ParameterChanged.
                cpu.StartPolling(temperature);
                cpu.Value = 55;
                try
                {
                    Assert.True(changed.Wait(TimeSpan.FromSeconds(5)));
                }
                finally
                {
                    // The loop is stopped in finally so that it does not keep polling on the pool
                    // if the wait fails.
                    cpu.StopPolling();
                }
            }

            Assert.Equal(55, reported);
            Assert.Equal(55, temperature.Current);
            // The parameter raises PropertyChanged for Current when its value moves.
            Assert.Equal("Current", changedProperty);
        }

        [Fact]
        public void PollingGoesOnPastAFailedReadUntilStopped()
        {
            var monitor = new HardwareMonitor();
            monitor.Settings.SetRefreshRate(CpuParameter.Temperature, TimeSpan.FromMilliseconds(10));
            var cpu = new FakeCpu(monitor);
            var temperature = new HardwareMonitorParameterFactory().CreateParameter(cpu, CpuParameter.Temperature);

            using (var changed = new ManualResetEventSlim())
            {
                cpu.ParameterChanged += (sender, e) => changed.Set();
                cpu.Fail = true;
                // Reads is sampled before polling starts. The spin then waits for at least three
                // further reads, all of which throw, proving the loop survives each failure.
                var reads = cpu.Reads;
                var polling = cpu.StartPolling(temperature);
                Assert.True(SpinWait.SpinUntil(() => cpu.Reads > reads + 2, TimeSpan.FromSeconds(5)));
                // Dispose waits on this task before it frees the handle, so it lasts as long as the loop.
                Assert.False(polling.IsCompleted);

                // Once Fail is cleared the next read returns 60, and that value must reach the
                // parameter.
                cpu.Fail = false;
                cpu.Value = 60;
                Assert.True(changed.Wait(TimeSpan.FromSeconds(5)));
                cpu.StopPolling();
                // After the stop flag is set, the task must finish within the timeout.
                Assert.True(polling.Wait(TimeSpan.FromSeconds(5)));
            }
            Assert.Equal(60, temperature.Current);
        }

        [Theory]
        [InlineData(typeof(HardwareMonitorCPU))]
        [InlineData(typeof(HardwareMonitorGPU))]
        [InlineData(typeof(HardwareMonitorChassis))]
        public void FinalizerOfAComponentWhoseConstructorThrewReleasesNothing(Type component)
        {
            // A constructor that throws before it opens the handle (a null API, a refused open)
            // leaves every field unset, and the finalizer still runs.
            var halfBuilt = FormatterServices.GetUninitializedObject(component);

            // Finalize is protected, so it is invoked by reflection on an object whose constructor
            // never ran. Any exception would come out wrapped in TargetInvocationException and
            // fail the fact.
            component.GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(halfBuilt, null);
        }

        [Fact]
        public void VisionTemperatureRangesUpToItsLimit()
        {
            var monitor = new HardwareMonitor();
            // The refresh rate is set before the card is built.
            monitor.Settings.SetRefreshRate(VisionParameter.Temperature, TimeSpan.FromMilliseconds(10));

            using (var vision = new VisionCard(monitor))
            {
                // Maximum comes from the Limit reading (85000), not the Critical one (95000). The
                // minimum stays below the 40000 current reading.
                Assert.Equal(85000, vision.Temperature.Maximum);
                Assert.True(vision.Temperature.Minimum < vision.Temperature.Current);
            }
        }

        [Fact]
        public void SettingsKeepOneRefreshRatePerParameter()
        {
            var settings = new HardwareMonitorSettings();
            settings.SetRefreshRate(CpuParameter.Temperature, TimeSpan.FromMilliseconds(250));
            // The two parameters belong to different enum types and get different rates; each must
            // come back unchanged.
            settings.SetRefreshRate(JalnovioParameter.CPU2Temperature, TimeSpan.FromSeconds(3));

            Assert.Equal(TimeSpan.FromMilliseconds(250), settings.GetRefreshRate(CpuParameter.Temperature));
            Assert.Equal(TimeSpan.FromSeconds(3), settings.GetRefreshRate(JalnovioParameter.CPU2Temperature));
            // Unset parameters, also those of another device with the same enum value, keep the default.
            Assert.Equal(TimeSpan.FromSeconds(1), settings.GetRefreshRate(CpuParameter.FanSpeed));
            Assert.Equal(TimeSpan.FromSeconds(1), settings.GetRefreshRate(ChassisParameter.FanSpeedLeft));
            Assert.Equal(TimeSpan.FromSeconds(1), settings.GetRefreshRate(GpuParameter.Temperature));
        }

        [Fact]
        public void LocationFromPciEntryMatchesTheComponentsLocation()
        {
            // The card models build locations from PCI entries (uint), the components from readings (int).
            uint bus = 10, device = 3;
            Assert.Equal(new HardwareMonitorPCILocation(10, 3, null), new HardwareMonitorPCILocation(bus, device, null));
            // A third argument of null is not equal to 0, so these two locations differ.
            Assert.NotEqual(new HardwareMonitorPCILocation(10, 3, null), new HardwareMonitorPCILocation(bus, device, 0));
        }

        [Fact]
        public void InitializeWithoutMonitoredHardwareGivesAnEmptyMonitor()
        {
            using (var monitor = new HardwareMonitor())
            {
                // Initialize must succeed on a machine with none of the monitored hardware. It
                // marks the monitor initialised and leaves every list empty; Assert.Empty would
                // fail on null.
                monitor.Initialize();

                Assert.True(monitor.IsInitialised);
                Assert.Empty(monitor.CPUs);
                Assert.Empty(monitor.GPUs);
                Assert.Empty(monitor.Chassis);
                Assert.Empty(monitor.JALNOVIO);
                Assert.Empty(monitor.Vision);
            }
        }
    }
}
