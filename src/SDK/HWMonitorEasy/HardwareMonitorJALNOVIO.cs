using SDK.HWMonitorManaged;
using SDK.Shared;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace SDK.HWMonitorEasy
{
	/// <summary>
	/// This class encapsulates physical JALNOVIO card parameters.
	/// </summary>
	/// <seealso cref="SDK.HWMonitorEasy.BaseHardwareMonitorComponent{SDK.HWMonitorManaged.JalnovioParameter}" />
	/// <seealso cref="SDK.HWMonitorEasy.IHardwareMonitorJALNOVIO" />
	public class HardwareMonitorJALNOVIO
        : BaseHardwareMonitorComponent<JalnovioParameter>, IHardwareMonitorJALNOVIO
    {
        #region Fields

        private bool disposed;
        private readonly int jalnovioId;
        private readonly Task updateBoardTempTask;
        private readonly Task updateCpu1TempTask;
        private readonly Task updateCpu2TempTask;
        private readonly Task updateCpu3TempTask;
        private readonly Task updateCpu4TempTask;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the HardwareMonitorApi instance.
        /// </summary>
        public HardwareMonitorManaged HWMonitorAPI { get; }

        /// <summary>
        /// Gets the physical jalnovio identifier.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the JALNOVIO card name.
        /// </summary>
        public string Name { get; }

        #endregion

        #region Jalnovio Parameters

        /// <summary>
        /// Gets the Board temperature.
        /// </summary>
        public IHardwareMonitorParameter<JalnovioParameter> BoardTemperature { get; }

        /// <summary>
        /// Gets the CPU1 temperature.
        /// </summary>
        public IHardwareMonitorParameter<JalnovioParameter> CPU1Temperature { get; }

        /// <summary>
        /// Gets the CPU2 temperature.
        /// </summary>
        public IHardwareMonitorParameter<JalnovioParameter> CPU2Temperature { get; }

        /// <summary>
        /// Gets the CPU3 temperature.
        /// </summary>
        public IHardwareMonitorParameter<JalnovioParameter> CPU3Temperature { get; }

        /// <summary>
        /// Gets the CPU4 temperature.
        /// </summary>
        public IHardwareMonitorParameter<JalnovioParameter> CPU4Temperature { get; }

        /// <summary>
        /// Gets the PCI bus.
        /// </summary>
        public IHardwareMonitorParameter<JalnovioParameter> PCIBus { get; }
        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareMonitorJALNOVIO"/> class.
        /// </summary>
        /// <param name="hardwareMonitor">The hardware monitor.</param>
        /// <param name="hwmonitorApi">The HWMonitor API.</param>
        /// <param name="jalnovioCardId">The JALNOVIO card identifier.</param>
        /// <param name="factory">The factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// hwmonitorApi or factory cannot be null.
        /// </exception>
        public HardwareMonitorJALNOVIO(
            IHardwareMonitor hardwareMonitor,
            HardwareMonitorManaged hwmonitorApi,
            int jalnovioCardId,
            IHardwareMonitorParameterFactory factory)
        : base(hardwareMonitor)
        {
            ValueGuards.ThrowIfNull(hwmonitorApi, nameof(hwmonitorApi));
            ValueGuards.ThrowIfNull(factory, nameof(factory));

            HWMonitorAPI = hwmonitorApi;
            jalnovioId = jalnovioCardId;
            Index = jalnovioCardId;
            Name = hwmonitorApi.GetJalnovioName(jalnovioCardId);

            BoardTemperature = factory.CreateParameter<JalnovioParameter>(this, JalnovioParameter.BoardTemperature);
            CPU1Temperature = factory.CreateParameter<JalnovioParameter>(this, JalnovioParameter.CPU1Temperature);
            CPU2Temperature = factory.CreateParameter<JalnovioParameter>(this, JalnovioParameter.CPU2Temperature);
            CPU3Temperature = factory.CreateParameter<JalnovioParameter>(this, JalnovioParameter.CPU3Temperature);
            CPU4Temperature = factory.CreateParameter<JalnovioParameter>(this, JalnovioParameter.CPU4Temperature);
            PCIBus = factory.CreateParameter<JalnovioParameter>(this, JalnovioParameter.PCIBus);

            updateBoardTempTask = Task.Run(() => PollUpdate(BoardTemperature));
            updateCpu1TempTask = Task.Run(() => PollUpdate(CPU1Temperature));
            updateCpu2TempTask = Task.Run(() => PollUpdate(CPU2Temperature));
            updateCpu3TempTask = Task.Run(() => PollUpdate(CPU3Temperature));
            updateCpu4TempTask = Task.Run(() => PollUpdate(CPU4Temperature));
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="HardwareMonitorJALNOVIO"/> class.
        /// </summary>
        ~HardwareMonitorJALNOVIO()
        {
            Dispose(false);
        }


        /// <summary>
        /// Disposes all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes all resources used by this object.
        /// </summary>
        /// <param name="disposing">
        /// A flag indicating whether or not we are disposing all resources. This can be
        /// used to ignore resources that are being managed by a garbage collector.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                // Already Disposed.
                return;
            }

            _endPollTasks = true;

            // Wait for the polling tasks to terminate.
            updateBoardTempTask?.Wait();
            updateCpu1TempTask?.Wait();
            updateCpu2TempTask?.Wait();
            updateCpu3TempTask?.Wait();
            updateCpu4TempTask?.Wait();

            disposed = true;
        }
        #endregion

        #region App API

        /// <summary>
        /// Gets the HardwareMonitorJalnovioLocation object.
        /// </summary>
        /// <returns>
        /// A <see cref="HardwareMonitorPCILocation"/> object containing the parameter's
        /// respective value.
        /// </returns>
        public HardwareMonitorPCILocation GetLocation()
        {
            return new HardwareMonitorPCILocation(PCIBus.Current, null, null);
        }

        #endregion

        #region Abstract Overrides

        public override bool IsParameterSupported(JalnovioParameter param)
        {
            try
            {
                return GetParameterValue(param) != 0;
            }
            catch (HardwareMonitorException e)
            {
                Trace.WriteLine($"HardwareMonitorJALNOVIO::GetParameterValue - HWMonitor returned error: {e.ErrorCode}");
                return false;
            }
        }

        public override int GetParameterValue(JalnovioParameter param)
        {
            try
            {
                return HWMonitorAPI.GetJalnovioParameter(jalnovioId, param);
            }
            catch (HardwareMonitorException e)
            {
                Trace.WriteLine($"HardwareMonitorJALNOVIO::GetParameterValue - HWMonitor returned error: {e.ErrorCode}");
                throw;
            }
        }

        public override int GetParameterMaxValue(JalnovioParameter param)
        {
            switch (param)
            {
                case JalnovioParameter.BoardTemperature:
                    return GetParameterValue(JalnovioParameter.BoardTempHardLimit);
                case JalnovioParameter.CPU1Temperature:
                case JalnovioParameter.CPU2Temperature:
                case JalnovioParameter.CPU3Temperature:
                case JalnovioParameter.CPU4Temperature:
                    return GetParameterValue(JalnovioParameter.CPUHardLimit);
                case JalnovioParameter.PCIBus:
                    return 255;
                default:
                    return int.MaxValue;
            }
        }

        public override int GetParameterMinValue(JalnovioParameter param)
        {
            switch (param)
            {
                case JalnovioParameter.BoardTemperature:
                    return GetParameterValue(JalnovioParameter.BoardTempSoftLimit);
                case JalnovioParameter.CPU1Temperature:
                case JalnovioParameter.CPU2Temperature:
                case JalnovioParameter.CPU3Temperature:
                case JalnovioParameter.CPU4Temperature:
                    return GetParameterValue(JalnovioParameter.CPUSoftLimit);
                case JalnovioParameter.PCIBus:
                    return 0;
                default:
                    return int.MinValue;
            }
        }
        #endregion
    }
}
