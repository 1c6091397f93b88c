/*
 * Reads hardware monitor threshold defaults from a document rooted at "defaults". It keeps one
 * list per device category, and each named device holds child elements whose names identify a
 * monitored quantity and whose attributes give its limits. The static GetNodeName overloads map
 * SDK parameter enums to those element names and return null for unmapped values. IsSbcParameter
 * marks which chassis parameters count as SBC ones. HardwareMonitorDeviceConfig keeps the raw
 * child nodes and turns them into HardwareMonitorRangeConfig objects each time Parameters is read.
 */
using SDK.HWMonitorManaged;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Validation.Config
{
    [Serializable, XmlRoot(ElementName = "defaults")]
    public class HardwareMonitorConfig
    {
        /// <summary>
        /// All seven lists start empty, so a category missing from the XML is an empty list, not
        /// null.
        /// </summary>
        public HardwareMonitorConfig()
        {
            CpuDevices = new List<HardwareMonitorDeviceConfig>();
            SbcDevices = new List<HardwareMonitorDeviceConfig>();
            BackplaneDevices = new List<HardwareMonitorDeviceConfig>();
            ChassisPsuDevices = new List<HardwareMonitorDeviceConfig>();
            GraphicsCardDevices = new List<HardwareMonitorDeviceConfig>();
            CaptureCardDevices = new List<HardwareMonitorDeviceConfig>();
            JalnovioCardDevices = new List<HardwareMonitorDeviceConfig>();
        }

        /// <summary>
        /// There is no wrapper element, so each cpu element directly under defaults adds one device
        /// entry; the other lists work the same way with their own element names.
        /// </summary>
        [XmlElement(ElementName = "cpu")]
        public List<HardwareMonitorDeviceConfig> CpuDevices { get; set; }

        [XmlElement(ElementName = "sbc")]
        public List<HardwareMonitorDeviceConfig> SbcDevices { get; set; }

        [XmlElement(ElementName = "backplane")]
        public List<HardwareMonitorDeviceConfig> BackplaneDevices { get; set; }

        [XmlElement(ElementName = "psu")]
        public List<HardwareMonitorDeviceConfig> ChassisPsuDevices { get; set; }
        
        [XmlElement(ElementName = "graphicsCard")]
        public List<HardwareMonitorDeviceConfig> GraphicsCardDevices { get; set; }

        [XmlElement(ElementName = "captureCard")]
        public List<HardwareMonitorDeviceConfig> CaptureCardDevices { get; set; }

        [XmlElement(ElementName = "jalnovioCard")]
        public List<HardwareMonitorDeviceConfig> JalnovioCardDevices { get; set; }

        public static bool IsSbcParameter(ChassisParameter param)
        {
            // Twelve values return true: the SBC temperature and all eleven voltages. Fan speeds
            // and the left, middle and right temperatures return false.
            return param == ChassisParameter.TemperatureSBC
                || param == ChassisParameter.VoltagePlus12
                || param == ChassisParameter.VoltagePlus5
                || param == ChassisParameter.VoltagePlus3_3
                || param == ChassisParameter.VoltageMinus12
                || param == ChassisParameter.VoltageMinus5
                || param == ChassisParameter.VoltageCore1
                || param == ChassisParameter.VoltageCore2
                || param == ChassisParameter.VoltageVTT
                || param == ChassisParameter.VoltageAVCC
                || param == ChassisParameter.Voltage3VSB
                || param == ChassisParameter.VoltageBattery;
        }

        public static string GetNodeName(ChassisParameter param)
        {
            // Several parameters share one name: the three fan speeds all give "fanSpeed", and the
            // four temperatures, SBC included, all give "temperature". Any value not listed gives
            // null, which callers must handle.
            switch (param)
            {
                case ChassisParameter.FanSpeedLeft:
                case ChassisParameter.FanSpeedMiddle:
                case ChassisParameter.FanSpeedRight:
                    return "fanSpeed";

                case ChassisParameter.TemperatureLeft:
                case ChassisParameter.TemperatureMiddle:
                case ChassisParameter.TemperatureRight:
                case ChassisParameter.TemperatureSBC:
                    return "temperature";

                // The voltage names write the decimal point as an underscore, so VoltagePlus3_3
                // gives "voltsPlus3_3".
                case ChassisParameter.VoltagePlus12:
                    return "voltsPlus12_0";
                case ChassisParameter.VoltagePlus5:
                    return "voltsPlus5_0";
                case ChassisParameter.VoltagePlus3_3:
                    return "voltsPlus3_3";
                case ChassisParameter.VoltageMinus12:
                    return "voltsMinus12_0";
                case ChassisParameter.VoltageMinus5:
                    return "voltsMinus5_0";
                case ChassisParameter.VoltageCore1:
                    return "voltsCpuCore";
                case ChassisParameter.VoltageCore2:
                    return "voltsCpuCore2";
                case ChassisParameter.VoltageVTT:
                    return "voltsVtt";
                case ChassisParameter.VoltageAVCC:
                    return "voltsAVCC";
                case ChassisParameter.Voltage3VSB:
                    return "volts3VSB";
                case ChassisParameter.VoltageBattery:
                    return "voltsBatt";
                default:
                    return null;
            }
        }

        public static string GetNodeName(ChassisPsuParameter param)
        {
            // The PSU rails that the chassis also has use the same names as the chassis mapping,
            // so PSU VoltagePlus12 also gives "voltsPlus12_0".
            switch (param)
            {
                case ChassisPsuParameter.Temperature:
                    return "temperature";
                case ChassisPsuParameter.VoltagePlus12:
                    return "voltsPlus12_0";
                case ChassisPsuParameter.VoltagePlus5:
                    return "voltsPlus5_0";
                case ChassisPsuParameter.VoltagePlus3_3:
                    return "voltsPlus3_3";
                case ChassisPsuParameter.VoltagePlus1_8:
                    return "voltsPlus1_8";
                case ChassisPsuParameter.Voltage5VSB:
                    return "volts5VSB";
                default:
                    return null;
            }
        }

        public static string GetNodeName(CpuParameter param)
        {
            // Only Temperature is mapped; every other CPU parameter gives null.
            switch (param)
            {
                case CpuParameter.Temperature:
                    return "temperature";
                default:
                    return null;
            }
        }

        public static string GetNodeName(GpuParameter param)
        {
            // Only Temperature is mapped; every other GPU parameter gives null.
            switch (param)
            {
                case GpuParameter.Temperature:
                    return "temperature";
                default:
                    return null;
            }
        }

        public static string GetNodeName(VisionParameter param)
        {
            // Only Temperature is mapped; every other vision parameter gives null.
            switch (param)
            {
                case VisionParameter.Temperature:
                    return "temperature";
                default:
                    return null;
            }
        }

        /// <summary>
        /// All CPU temperature sensors share the "cputemperature" range, separate from the board
        /// "temperature" range.
        /// </summary>
        public static string GetNodeName(JalnovioParameter param)
        {
            switch (param)
            {
                case JalnovioParameter.BoardTemperature:
                    return "temperature";
                case JalnovioParameter.CPU1Temperature:
                case JalnovioParameter.CPU2Temperature:
                case JalnovioParameter.CPU3Temperature:
                case JalnovioParameter.CPU4Temperature:
                    return "cputemperature";
                // Any other JALNOVIO parameter gives null.
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// One named device entry within a category, with its parameter nodes held as raw XML.
    /// </summary>
    [Serializable]
    public class HardwareMonitorDeviceConfig
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// XmlAnyElement captures every child element whatever its name, so a new parameter element
        /// needs no code change to be read.
        /// </summary>
        [XmlAnyElement]
        public List<XmlNode> ParamNodes { get; set; }

        [XmlIgnore]
        public List<HardwareMonitorRangeConfig> Parameters
        {
            get
            {
                // Every node becomes a new range object on each read, so the whole read throws if
                // any node lacks a required attribute, and edits to the returned list are not
                // kept.
                return ParamNodes.Select(node => new HardwareMonitorRangeConfig(node)).ToList();
            }
        }
    }

    [Serializable]
    public class HardwareMonitorRangeConfig
    {
        /// <summary>
        /// Builds a range from one parameter element. All five attributes must be present, because
        /// a missing one makes the indexer give null and .Value then throws.
        /// </summary>
        public HardwareMonitorRangeConfig(XmlNode node)
        {
            // NodeName is the element name, the same kind of string that GetNodeName returns, such
            // as "temperature" or "voltsPlus5_0".
            NodeName = node.Name;
            Median = ReadAttributeFloat(node.Attributes["median"].Value);
            FixedMax = ReadAttributeFloat(node.Attributes["fixedMax"].Value);
            FixedMin = ReadAttributeFloat(node.Attributes["fixedMin"].Value);
            UserMax = ReadAttributeFloat(node.Attributes["userMax"].Value);
            UserMin = ReadAttributeFloat(node.Attributes["userMin"].Value);
        }

        public string NodeName { get; set; }
        public float Median { get; set; }
        public float FixedMax { get; set; }
        public float FixedMin { get; set; }
        public float UserMax { get; set; }
        public float UserMin { get; set; }

        private float ReadAttributeFloat(string value)
        {
            // Keeps the text only up to a second dot: "12.5.3" splits into three parts, the first
            // two are joined back to "12.5", and that parses as 12.5. Text with one dot or none is
            // unchanged. The invariant culture makes '.' the decimal separator on any machine
            // locale.
            return float.Parse(string.Join(".", value.Split('.').Take(2)), CultureInfo.InvariantCulture);
        }
    }
}
