using System;
using System.Diagnostics;
using System.Threading.Tasks;
using SDK.HWMonitorManaged;
using SDK.Shared;

namespace SDK.HWMonitorEasy
{
    /// <summary>
    /// This class encapsulates physical CodecVISION card parameters.
    /// </summary>
    /// <seealso cref="SDK.HWMonitorEasy.BaseHardwareMonitorComponent{SDK.HWMonitorManaged.VisionParameter}" />
    /// <seealso cref="SDK.HWMonitorEasy.IHardwareMonitorVision" />
    public class HardwareMonitorVision
        : BaseHardwareMonitorComponent<VisionParameter>, IHardwareMonitorVision
    {
        #region Fields

        private bool disposed;
        private readonly int visionId;
        private readonly Task updateTempTask;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the HardwareMonitorApi instance.
        /// </summary>
        public HardwareMonitorManaged HWMonitorAPI { get; }

        /// <summary>
        /// Gets the physical vision card identifier.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the vision card name.
        /// </summary>
        public string Name { get; }

        #endregion

        #region Vision Parameters

        /// <summary>
        /// Gets the temperature.
        /// </summary>
        public IHardwareMonitorParameter<VisionParameter> Temperature { get; }

        /// <summary>
        /// The device type.
        /// </summary>
        public IHardwareMonitorParameter<VisionParameter> Type { get; }

        /// <summary>
        /// The device's PCIBus.
        /// </summary>
        public IHardwareMonitorParameter<VisionParameter> PCIBus { get; }

        /// <summary>
        /// Additional PCI Information.
        /// </summary>
        public IHardwareMonitorParameter<VisionParameter> PCIInfo { get; }
        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareMonitorVision"/> class.
        /// </summary>
        /// <param name="hardwareMonitor">The hardware monitor.</param>
        /// <param name="hwmonitorApi">The HWMonitor API.</param>
        /// <param name="visId">The vision card identifier.</param>
        /// <param name="factory">The factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// hwmonitorApi or factory cannot be null.
        /// </exception>
        public HardwareMonitorVision(
            IHardwareMonitor hardwareMonitor,
            HardwareMonitorManaged hwmonitorApi,
            int visId,
            IHardwareMonitorParameterFactory factory)
        : base(hardwareMonitor)
        {
            ValueGuards.ThrowIfNull(hwmonitorApi, nameof(hwmonitorApi));
            ValueGuards.ThrowIfNull(factory, nameof(factory));

            HWMonitorAPI = hwmonitorApi;
            visionId = visId;
            Index = visId;
            try
            {
                Name = hwmonitorApi.GetVisionName(visId);
            }
            catch (HardwareMonitorException e)
            {
                Trace.WriteLine($"Could not get vision name - HWMonitor returned error: {e.ErrorCode}");
            }

            Temperature = factory.CreateParameter<VisionParameter>(this, VisionParameter.Temperature);
            Type = factory.CreateParameter<VisionParameter>(this, VisionParameter.Type);
            PCIBus = factory.CreateParameter<VisionParameter>(this, VisionParameter.PCIBus);
            PCIInfo = factory.CreateParameter<VisionParameter>(this, VisionParameter.PCIInfo);

            updateTempTask = Task.Run(() => PollUpdate(Temperature));
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="HardwareMonitorVision"/> class.
        /// </summary>
        ~HardwareMonitorVision()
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

            // Wait for the polling task to terminate.
            updateTempTask?.Wait();

            disposed = true;
        }
        #endregion

        #region App API

        /// <summary>
        /// Gets the HardwareMonitorVisionLocation object.
        /// </summary>
        /// <returns>
        /// A <see cref="HardwareMonitorPCILocation"/> object containing the parameter's
        /// respective value.
        /// </returns>
        public HardwareMonitorPCILocation GetLocation()
        {
            if (PCIInfo == null)
            {
                return new HardwareMonitorPCILocation(null, null, null);
            }

            int bus = (PCIInfo.Current >> 16) & (0xFFFF);
            int slot = PCIInfo.Current & (0xFFFF);
            return new HardwareMonitorPCILocation(bus, slot, null);
        }

        #endregion

        #region Abstract Overrides

        public override bool IsParameterSupported(VisionParameter param)
        {
            try
            {
                return GetParameterValue(param) != 0;
            }
            catch (HardwareMonitorException e)
            {
                Trace.WriteLine($"HardwareMonitorVision::GetParameterValue - HWMonitor returned error: {e.ErrorCode}");
                return false;
            }
        }

        public override int GetParameterValue(VisionParameter param)
        {
            try
            {
                int val = HWMonitorAPI.GetVisionParameter(visionId, param);
                switch (param)
                {
                    case VisionParameter.Temperature:
                    case VisionParameter.Limit:
                    case VisionParameter.Critical:
                        val *= 1000;   //GetVisionParameter returns values in C, but GetParameterValue returns m C
                        break;
                    default:
                        break;
                }
                return val;
            }
            catch (HardwareMonitorException e)
            {
                Trace.WriteLine($"HardwareMonitorVision::GetParameterValue - HWMonitor returned error: {e.ErrorCode}");
                throw;
            }
        }

        public override int GetParameterMaxValue(VisionParameter param)
        {
            switch (param)
            {
                case VisionParameter.Temperature:
                    return GetParameterValue(VisionParameter.Limit);
                case VisionParameter.PCIBus:
                    return 255;
                default:
                    return int.MaxValue;
            }
        }

        public override int GetParameterMinValue(VisionParameter param)
        {
            switch (param)
            {
                case VisionParameter.Temperature:
                    // Limit and Critical are both upper thresholds; HWMonitor gives no lower one.
                    return int.MinValue;
                case VisionParameter.PCIBus:
                    return 0;
                default:
                    return int.MinValue;
            }
        }
        #endregion
    }
}
