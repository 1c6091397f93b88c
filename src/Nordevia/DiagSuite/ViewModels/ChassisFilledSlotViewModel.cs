/*
 * Serves as the base for occupied slot view models. It summarises the card's loaded drivers into a
 * found flag, an error code and a status text that derived validators read.
 */
using Nordevia.DiagSuite.Models;
using System.Linq;

namespace Nordevia.DiagSuite.ViewModels
{
    public abstract class ChassisFilledSlotViewModel : ChassisSlotViewModel
    {
        protected ChassisFilledSlotViewModel(int chassisIdx, int slotIdx, ChassisViewModel chassis, CardModel card) : base(chassisIdx, slotIdx, chassis)
        {
            // Picks the driver with the highest error code, so a failing driver is the one
            // reported. For example, codes 0 and 22 give a status ending in "(22)". With no
            // drivers, the code defaults to 0 and the text reads "Could not locate driver".
            var driver = card.LoadedDrivers.OrderByDescending(driver => driver.ConfigManagerErrorCode).FirstOrDefault();
            DriverStatusFound = driver != null;
            DriverStatusCode = driver?.ConfigManagerErrorCode ?? 0;
            DriverStatus = driver != null ? $"{driver.ConfigManagerErrorDescription} ({driver.ConfigManagerErrorCode})" : "Could not locate driver";
        }

        public override bool IsFilledSlot => true;
        public bool DriverStatusFound { get; set; }
        /// <summary>
        /// Checks Found as well, since a missing driver also leaves the code at 0.
        /// </summary>
        public bool DriverStatusOk => DriverStatusFound && DriverStatusCode == 0;
        public string DriverStatus { get; set; }
        public int DriverStatusCode { get; set; }
    }
}
