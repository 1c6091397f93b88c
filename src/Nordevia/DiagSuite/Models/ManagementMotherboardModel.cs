using System;
using System.Management;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// The motherboard as WMI lists it (Win32_BaseBoard).
    /// </summary>
    [Serializable]
    public class ManagementMotherboardModel
    {
        public ManagementMotherboardModel(ManagementObject managementObject)
        {
            Product = managementObject.GetPropertyValue("Product") as string;
        }

        public string Product { get; private set; }
    }
}
