/*
 * Supplies the local machine's hardware data to the shared base class, passing most dependencies
 * straight through. It keeps a one-time copy of the PCI device list, which GetDevices returns as
 * the same instance on every call.
 */
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.PCIConfig;
using Nordevia.RGBCounts;
using SDK.RGBEasy;
using System.Collections.Generic;
using System.Linq;
using SDK.HWMonitorEasy;

namespace Nordevia.DiagSuite.Services
{
    public class LocalHardwareService : BaseHardwareService
    {
        private readonly List<PCIEntry> _devices;

        public LocalHardwareService(ISystemService systemService, 
            IVideoWallService videoWallService, 
            IHardwareInformationService hardwareInfoService,
            IPCIInspector inspector,
            ICardInspector cardInspector,
            IRgbCounters rgbCounters,
            IRgbSystem rgbSystem,
            IHardwareMonitor hardwareMonitor) 
            : base(systemService, videoWallService, hardwareInfoService, cardInspector, rgbCounters, rgbSystem?.Inputs, hardwareMonitor)
        {
            // The list is filled before Initialise runs, so it is already in place during that
            // call. When rgbSystem is null, the base receives null inputs.
            _devices = inspector.Devices.ToList();
            Initialise();
        }

        #region Overrides of BaseHardwareService

        public override ServiceMode ServiceMode => ServiceMode.Local;

        public override List<PCIEntry> GetDevices()
        {
            return _devices;
        }

        #endregion
    }
}
