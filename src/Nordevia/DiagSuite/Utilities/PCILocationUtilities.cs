namespace Nordevia.DiagSuite.Utilities
{
    /// <summary>
    /// PCI locations as text, in the form WMI gives Win32_PnPSignedDriver.Location:
    /// "PCI bus 1, device 0, function 0".
    /// </summary>
    public static class PCILocationUtilities
    {
        public static string CreateString(uint bus, uint device, uint function)
        {
            return $"PCI bus {bus}, device {device}, function {function}";
        }

        public static bool IsSameLocation(this string location, uint bus, uint device, uint function)
        {
            return location == CreateString(bus, device, function);
        }
    }
}
