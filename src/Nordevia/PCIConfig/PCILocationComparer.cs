using System;
using System.Collections.Generic;

namespace Nordevia.PCIConfig
{
    /// <summary>
    /// Compares entries by bus, device and function only. This lets lookups and Distinct treat two
    /// reads of the same slot as one entry, even when names or other fields differ.
    /// </summary>
    public class PCILocationComparer : IEqualityComparer<PCIEntry>
    {
        /// <summary>
        /// Checks two objects to see if they are equal, and returns a value indicating if they are or not
        /// </summary>
        /// <param name="x">The first object to compare</param>
        /// <param name="y">The second object to compare</param>
        /// <returns>True if the two are equal, false if otherwise.</returns>
        public virtual bool Equals(PCIEntry x, PCIEntry y)
        {
            if (x.Bus == y.Bus && x.Device == y.Device && x.Function == y.Function)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Forms a hash of the provided object and returns it.
        /// </summary>
        /// <param name="obj">The object to hash.</param>
        /// <returns>The hash of the object.</returns>
        public virtual int GetHashCode(PCIEntry obj)
        {
            UInt32 bus = obj.Bus;
            UInt32 device = obj.Device;
            UInt32 function = obj.Function;

            // Packs the three numbers as bus << 16 | device << 8 | function. For example, bus 1,
            // device 2, function 3 gives 0x010203. A device or function value of 256 or more
            // overlaps the next field.
            bus = bus << 0x8;
            bus = device | bus;
            bus = bus << 0x8;

            return (int)(function | bus);
        }
    }
}
