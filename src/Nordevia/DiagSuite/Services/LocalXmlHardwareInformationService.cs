/*
 * Loads a hardware description and a set of monitor ranges from two XML files once, at
 * construction, then answers every query from those in-memory copies without reading the files
 * again. Each FindParameterRange overload picks the device list for its parameter kind. It takes
 * the first device whose Name equals the given name, then returns the first range in it whose
 * NodeName matches the parameter's node name.
 */
using System.Linq;

using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Validation.Config;

using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.Services
{
    public class LocalXmlHardwareInformationService : BaseHardwareInformationService
    {
        private readonly HardwareInformationModel _hardwareInfo;
        private readonly HardwareMonitorConfig _hardwareMonitorConfig;

        public LocalXmlHardwareInformationService(string infoFileName, string rangesFileName)
        {
            // Any exception while reading or deserializing, including a missing file, is swallowed
            // and replaced by an empty model, so construction does not throw and later calls see
            // empty data instead of an error.
            try
            {
                _hardwareInfo = XmlSerializationUtilities.FromFile<HardwareInformationModel>(infoFileName);
            }
            catch
            {
                _hardwareInfo = new HardwareInformationModel();
            }
            // This is a separate try so that a bad ranges file does not discard hardware info that
            // loaded fine.
            try
            {
                _hardwareMonitorConfig = XmlSerializationUtilities.FromFile<HardwareMonitorConfig>(rangesFileName);
            }
            catch
            {
                _hardwareMonitorConfig = new HardwareMonitorConfig();
            }
        }

        public override ServiceMode ServiceMode => ServiceMode.Local;

        public override HardwareMonitorRangeConfig FindParameterRange(ChassisParameter param, string name)
        {
            // SBC and backplane parameters share the ChassisParameter type, so this check sends
            // SBC ones to SbcDevices and all others to BackplaneDevices.
            if (HardwareMonitorConfig.IsSbcParameter(param))
            {
                // The null-conditional chain yields null when the list is absent, no device has
                // that exact name, or no range matches; if names repeat, only the first match
                // counts.
                return _hardwareMonitorConfig.SbcDevices?
                    .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                    .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
            }
            return _hardwareMonitorConfig.BackplaneDevices?
                .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
        }

        public override HardwareMonitorRangeConfig FindParameterRange(ChassisPsuParameter param, string name)
        {
            return _hardwareMonitorConfig.ChassisPsuDevices?
                .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
        }

        public override HardwareMonitorRangeConfig FindParameterRange(CpuParameter param, string name)
        {
            return _hardwareMonitorConfig.CpuDevices?
                .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
        }

        public override HardwareMonitorRangeConfig FindParameterRange(GpuParameter param, string name)
        {
            return _hardwareMonitorConfig.GraphicsCardDevices?
                .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
        }

        public override HardwareMonitorRangeConfig FindParameterRange(VisionParameter param, string name)
        {
            return _hardwareMonitorConfig.CaptureCardDevices?
                .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
        }

        public override HardwareMonitorRangeConfig FindParameterRange(JalnovioParameter param, string name)
        {
            return _hardwareMonitorConfig.JalnovioCardDevices?
                .FirstOrDefault(dev => (dev.Name == name))?.Parameters?
                .FirstOrDefault(p => (p.NodeName == HardwareMonitorConfig.GetNodeName(param)));
        }

        /// <summary>
        /// Returns the stored model, which is an empty one if the info file could not be read.
        /// </summary>
        public override HardwareInformationModel GetHardwareInformation() => _hardwareInfo;
    }
}
