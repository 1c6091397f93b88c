/*
 * Holds one PCI function's configuration header as a mutable, serializable record. An abstract
 * base carries the fields common to every header type, and three subclasses cover ordinary
 * devices, bridges and Cardbus bridges. Two entries are equal when their location, vendor and
 * device names and IDs, revision, and interrupt pin and line all match, and the hash is built from
 * those same values. The base class decodes the six base address registers into I/O or memory
 * ranges, asking the inspector for each region's size. The bridge subclass decodes its I/O,
 * prefetchable and memory windows from raw base and limit register values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nordevia.PCIConfig
{
    /// <summary>
    /// The KnownType attributes let a data contract serializer accept any of the three subclasses
    /// wherever a PCIEntry is declared.
    /// </summary>
    [Serializable]
    [KnownType(typeof(PCICardbusEntry))]
    [KnownType(typeof(PCIBridgeEntry))]
    [KnownType(typeof(PCINonBridgeEntry))]
    public abstract class PCIEntry : IEquatable<PCIEntry>
    {
        public UInt32 HeaderType {get; set;}
        public UInt32 Device { get; set; }
        public UInt32 Bus { get; set; }
        public UInt32 Function { get; set; }
        /// <summary>
        /// The constructor builds Location from device, bus and function. These are independent
        /// auto-properties, so changing Bus, Device or Function afterwards does not update
        /// Location.
        /// </summary>
        public PCILocation Location { get; set; }
        public String VendorName { get; set; }
        public UInt32 VendorId { get; set; }
        public String DeviceName { get; set; }
        public UInt32 DeviceId { get; set; }
        public UInt32 DeviceRevisionId { get; set; }
        public UInt32 ProgramIF { get; set; }
        public PCICommandRegister CommandRegister { get; set; }
        public PCIStatusRegister StatusRegister { get; set; }
        public UInt32 InterruptLine { get; set; }
        public UInt32 InterruptPin { get; set; }
        public PCITiming Timing { get; set; }
        public PCIClassInfo ClassInfo { get; set; }
        public UInt32 CachelineSize { get; set; }
        public UInt32 Latency { get; set; }
        public UInt32 BIST { get; set; }
        public UInt32[] DeviceSpecificData { get; set; }
        public List<PCIEntryCapability> Capabilities { get; set; }

        #region IEquatable

        /// <summary>
        /// Performs nested checks: location first, then vendor name and ID, then device name, ID,
        /// revision, interrupt pin and interrupt line. This entry's Location, VendorName and
        /// DeviceName are dereferenced, as is other, so all of them must be non-null.
        /// </summary>
        public virtual bool Equals(PCIEntry other)
        {
            bool result = false;
            PCILocation otherlocation = other.Location;

            if (this.Location.Equals(otherlocation))
            {
                String thisvendorname = this.VendorName;
                String othervendorname = other.VendorName;
                if (thisvendorname.Equals(othervendorname) && this.VendorId == other.VendorId)
                {
                    String thisdevicename = this.DeviceName;
                    String otherdevicename = other.DeviceName;
                    if (thisdevicename.Equals(otherdevicename) && this.DeviceId == other.DeviceId && this.DeviceRevisionId == other.DeviceRevisionId && this.InterruptPin == other.InterruptPin && this.InterruptLine == other.InterruptLine)
                        result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Null or a non-PCIEntry gives false; anything else is passed to the virtual typed
        /// overload, which a subclass may override.
        /// </summary>
        public override bool Equals(Object other)
        {
            PCIEntry otherpci = other as PCIEntry;
            if (otherpci != null)
            {
                return this.Equals(otherpci);
            }
            else
                return false;
        }

        /// <summary>
        /// Sums the hashes of location and both names with the five numeric fields, drawing on the
        /// same fields Equals compares. Location, VendorName and DeviceName must therefore be
        /// non-null.
        /// </summary>
        public override int GetHashCode()
        {
            PCILocation location = this.Location;
            int namesHash;
            UInt32 vendorId = this.VendorId;
            String vendorName = this.VendorName;
            UInt32 deviceId = this.DeviceId;
            String deviceName = this.DeviceName;
            UInt32 revisionId = this.DeviceRevisionId;
            UInt32 interruptLine = this.InterruptLine;
            UInt32 interruptPin = this.InterruptPin;

            namesHash = (deviceName.GetHashCode() + vendorName.GetHashCode());

            return location.GetHashCode() + namesHash + (int)interruptPin + (int)interruptLine + (int)revisionId + (int)deviceId + (int)vendorId;
        }

        #endregion
        #region Constructors/Destructors
        /// <summary>
        /// The constructor is internal, so only this assembly creates entries. Location is built
        /// from the same three values stored in the separate properties.
        /// </summary>
        internal PCIEntry(UInt32 device, UInt32 bus, UInt32 function)
        {
            Device = device;
            Bus = bus;
            Function = function;
            Location = new PCILocation(device, bus, function);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Decodes BARs 0 through 5 in order, passing each one the following register so that a
        /// 64-bit memory BAR can use it as its upper 32 bits. When a BAR reports 64-bit, the next
        /// register is either skipped or zeroed so it is not decoded again as a region of its own.
        /// Zero registers produce no range, and all six zero returns an empty list. Example: base0
        /// 0xFE00000C is a 64-bit BAR, so base1 becomes its upper half and decoding resumes at BAR
        /// 2.
        /// </summary>
        internal List<MemoryRange<UInt64>> ReadAddresses(PCIInspector inspector, UInt32 base0, UInt32 base1, UInt32 base2, UInt32 base3, UInt32 base4, UInt32 base5)
        {
            List<MemoryRange<UInt64>> ranges = new List<MemoryRange<UInt64>>();

            if (base0 == 0 && base1 == 0 && base2 == 0 && base3 == 0 && base4 == 0 && base5 == 0)
                return ranges;

            Tuple<MemoryRange<UInt64>, Boolean> region = ReadAddress(inspector, base0, 0, base1);
            if (region.Item1 != null)
                ranges.Add(region.Item1);
            // When BAR 0 was 64-bit, base1 was its upper half, so BAR 1 is not decoded.
            if (!region.Item2)
            {
                region = ReadAddress(inspector, base1, 1, base2);
                if (region.Item1 != null)
                    ranges.Add(region.Item1);
                // A 64-bit BAR 1 took base2 as its upper half, so BAR 2 decodes as empty.
                if (region.Item2)
                    base2 = 0;
            }
            // BAR 2 is always read at this point. If BAR 1 consumed it, base2 is now zero and
            // ReadAddress returns no range with a false flag, so BAR 3 is still read.
            region = ReadAddress(inspector, base2, 2, base3);
            if (region.Item1 != null)
                ranges.Add(region.Item1);

            if (!region.Item2)
            {
                // The same pairing as BARs 1 and 2: a 64-bit BAR 3 zeroes base4 so that BAR 4
                // yields nothing.
                region = ReadAddress(inspector, base3, 3, base4);
                if (region.Item1 != null)
                    ranges.Add(region.Item1);
                if (region.Item2)
                    base4 = 0;
            }
            region = ReadAddress(inspector, base4, 4, base5);
            if (region.Item1 != null)
                ranges.Add(region.Item1);
            if (!region.Item2)
            {
                // BAR 5 has no following register, so it is passed 0 and a 64-bit BAR 5 gets zero
                // upper bits.
                region = ReadAddress(inspector, base5, 5, 0);
                if (region.Item1 != null)
                    ranges.Add(region.Item1);
            }

            return ranges;
        }
        /// <summary>
        /// A zero register returns (null, false) without asking for a size. Otherwise the Boolean
        /// reports whether the BAR is a 64-bit memory BAR, which tells ReadAddresses that nextBase
        /// has been consumed.
        /// </summary>
        internal Tuple<MemoryRange<UInt64>, Boolean> ReadAddress(PCIInspector inspector, UInt32 @base, UInt32 number, UInt32 nextBase)
        {
            UInt64 address;
            if (@base == 0)
                return new Tuple<MemoryRange<UInt64>, Boolean>(null, false);

            UInt32 bus = Bus;
            UInt32 device = Device;
            UInt32 func = Function;

            // (number + 4) * 4 is the BAR's byte offset in configuration space: BAR 0 sits at 0x10
            // and BAR 5 at 0x24. The size is requested before the type is known, so both I/O and
            // memory BARs are queried.
            UInt64 size = inspector.DetermineRegionSize(bus, device, func, (number + 0x4) * 4 );

            // Bit 0 set marks an I/O BAR, and the low two bits are masked off to get the port
            // base. For example, 0xE001 with size 0x20 gives a range from 0xE000 to 0xE020.
            if ((@base & 1) != 0)
            {
                UInt64 address32 = @base & 0x0FFFFFFFCu;
                return new Tuple<MemoryRange<UInt64>, Boolean>(new MemoryRange<UInt64>(MemoryRangeType.IORange, address32, address32 + size), false);
            }
            else
            {
                // Bits 2:1 select the memory type. Type 0 masks off the low four flag bits, type 1
                // keeps only bits 4 through 23, type 2 is 64-bit, and type 3 falls to address 0.
                UInt32 type = (@base >> 0x01) & 0x3;
                Boolean is64BitAddress = false;
                switch (type)
                {
                    case 0:
                        address = @base & 0xFFFFFFF0;
                        break;
                    case 1:
                        address = @base & 0xFFFFF0;
                        break;
                    case 2:
                        // Example: base 0xFE00000C with nextBase 0x1 gives 0xFE000000 | (1 << 32)
                        // = 0x1FE000000, and the true flag is returned to the caller.
                        address = (@base & 0xFFFFFFF0) | (ulong)nextBase << 32;
                        is64BitAddress = true;
                        break;
                    default:
                        // Even with address 0, a range from 0 to size is still returned.
                        address = 0;
                        break;
                }
                return new Tuple<MemoryRange<UInt64>, Boolean>(new MemoryRange<UInt64>(MemoryRangeType.AddressRange, address, address + size), is64BitAddress);
            }
        }
        #endregion
    }
    /// <summary>
    /// Fields of an ordinary device header; the constructor sets only the location.
    /// </summary>
    [Serializable]
    public class PCINonBridgeEntry : PCIEntry
    {
        public UInt32 SubsystemVendorId { get; set; }
        public String SubsystemVendorName {get;set;}
        public UInt32 SubsystemDeviceId { get; set; }
        public String SubsystemDeviceName { get; set; }
        public UInt32 CardbusCIS { get; set; }
        public UInt32 ExpansionROM { get; set; }
        public UInt64 ROMSize { get; set; }
        public UInt32 MinGrant { get; set; }
        public UInt32 MaxLatency { get; set; }
        public List<MemoryRange<UInt64>> MemoryRanges { get; set; }

        internal PCINonBridgeEntry(UInt32 device, UInt32 bus, UInt32 function) : base(device, bus, function)
        {
        }
    }
    /// <summary>
    /// Fields of a bridge header. IORange, PrefetchRange and MemoryRange are filled by the Read
    /// methods below.
    /// </summary>
    [Serializable]
    public class PCIBridgeEntry : PCIEntry
    {
        public UInt32 PrimaryBus { get; set; }
        public UInt32 SecondaryBus { get; set; }
        public UInt32 SubordinateBus { get; set; }
        public UInt32 SecondaryLatency { get; set; }
        public UInt32 ExpansionROM { get; set; }
        public UInt64 ROMSize { get; set; }
        public PCIStatusRegister SecondaryStatus { get; set; }
        public PCITiming BridgeTiming { get; set; }
        public PCIBusControlRegister BridgeControl { get; set; }
        public MemoryRange<UInt32> IORange { get; set; }
        public MemoryRange<UInt64> PrefetchRange { get; set; }
        public List<MemoryRange<UInt64>> MemoryRanges {get;set;}
        public MemoryRange<UInt32> MemoryRange { get; set; }

        internal PCIBridgeEntry(UInt32 device, UInt32 bus, UInt32 function)
            : base(device, bus, function)
        {
        }

        #region Methods
        /// <summary>
        /// The low nibble of each register gives the I/O addressing width. Base and limit must
        /// match, both registers zero raises NotImplementedException, and a nibble other than 0 or
        /// 1 raises InvalidOperationException, with the checks running in that order.
        /// </summary>
        internal void ReadIORange(UInt32 @base, UInt32 baseUpper16, UInt32 limit, UInt32 limitUpper16)
        {
            UInt32 baseAddressWidth = @base & 0xF;
            UInt32 limitAddressWidth = limit & 0xF;
            if (baseAddressWidth != limitAddressWidth)
                throw new InvalidOperationException("Incompatible IO base address widths");

            if (@base == 0 && limit == 0)
                throw new NotImplementedException("Cannot handle IO base and limit equal to zero");

            switch (baseAddressWidth)
            {
                case 0x00:
                case 0x01:
                    switch (limitAddressWidth)
                    {
                        case 0x00:
                        case 0x01:
                            break;
                        default:
                            throw new InvalidOperationException("Invalid base or limit size");
                    }
                    break;
                default:
                    throw new InvalidOperationException("Invalid base or limit size");
            }

            // Bits 7:4 of the register become address bits 15:12, and the upper-16 register fills
            // bits 31:16. Example: base 0x21 with upper 0 gives 0x2000, and limit 0x31 gives
            // 0x3000.
            UInt32 baseAddress32 = ((@base & 0xF0) | (baseUpper16 << 0x08)) << 0x08;
            UInt32 limitAddress32 = ((limit & 0xF0) | (limitUpper16 << 8)) << 0x08;

            // The limit names the last 4 KB block, so adding 0xFFF reaches its final port; in the
            // example above the range ends at 0x3FFF.
            IORange = new MemoryRange<UInt32>(MemoryRangeType.IORange, baseAddress32, limitAddress32 + 0xFFF);
        }
        /// <summary>
        /// Runs the same width and zero checks as ReadIORange. A width of 1 marks a 64-bit window
        /// whose upper halves come from the two separate registers.
        /// </summary>
        internal void ReadPrefetchRange(UInt32 @base, UInt32 baseUpper32, UInt32 limit, UInt32 limitUpper32)
        {
            UInt32 baseAddressWidth = @base & 0xF;
            UInt32 limitAddressWidth = limit & 0xF;
            if (baseAddressWidth != limitAddressWidth)
                throw new InvalidOperationException("Incompatible IO base address widths");

            if (@base == 0 && limit == 0)
                throw new NotImplementedException("Cannot handle IO base and limit equal to zero");

            // Register bits 15:4 become address bits 31:20. Example: base 0xE001 gives 0xE0000000,
            // and limit 0xE0F1 gives 0xE0F10000 | 0xFFFFF = 0xE0FFFFFF, because the OR covers the
            // limit's width nibble in bits 19:16.
            UInt32 baseAddress32 = (@base & 0xFFFFFFF0) << 0x10;
            UInt64 baseAddress64;
            UInt32 limitAddress32 = (limit << 0x10) | 0x000FFFFF;
            UInt64 limitAddress64;

            switch (baseAddressWidth)
            {
                case 0x00:
                case 0x01:
                    switch (limitAddressWidth)
                    {
                        case 0x00:
                        case 0x01:
                            break;
                        default:
                            throw new InvalidOperationException("Invalid base or limit size");
                    }
                    break;
                default:
                    throw new InvalidOperationException("Invalid base or limit size");
            }

            // Width 0 keeps the 32-bit values, and width 1 places the upper registers in bits
            // 63:32.
            if (baseAddressWidth == 0)
                baseAddress64 = baseAddress32;
            else
                baseAddress64 = ((UInt64)baseUpper32 << 32) | baseAddress32;

            if (limitAddressWidth == 0)
                limitAddress64 = limitAddress32;
            else
                limitAddress64 = ((UInt64)limitUpper32 << 32) | limitAddress32;

            PrefetchRange = new MemoryRange<UInt64>(MemoryRangeType.AddressRange, baseAddress64, limitAddress64);
        }
        /// <summary>
        /// Builds the non-prefetchable memory window from the 16-bit memory base and limit
        /// registers.
        /// </summary>
        internal void ReadMemory(UInt32 @base, UInt32 limit)
        {
            // Uses the same bit placement as the prefetchable window but with no width or zero
            // checks. Example: base 0xF000 and limit 0xF7F0 give 0xF0000000 through 0xF7FFFFFF.
            UInt32 baseAddress = (@base & 0xFFFFFFF0) << 0x10;
            UInt32 limitAddress = (limit << 0x10) | 0x000FFFFF;

            MemoryRange = new MemoryRange<UInt32>(MemoryRangeType.AddressRange, baseAddress, limitAddress);
        }
        #endregion
    }
    /// <summary>
    /// Fields of a Cardbus bridge header; the constructor sets only the location.
    /// </summary>
    [Serializable]
    public class PCICardbusEntry : PCIEntry
    {
        public UInt32 SubsystemVendorId { get; set; }
        public String SubsystemVendorName { get; set; }
        public UInt32 SubsystemDeviceId { get; set; }
        public String SubsystemDeviceName { get; set; }
        public UInt32 ExCaBase { get; set; }
        public UInt32 PCIBus { get; set; }
        public UInt32 CardbusBus { get; set; }
        public UInt32 SubordinateBus { get; set; }
        public UInt32 LatencyTimer { get; set; }
        public PCIStatusRegister SecondaryStatus { get; set; }
        public PCIBusControlRegister BridgeControl { get; set; }
        public MemoryRange<UInt32> MemoryRange0 { get; set; }
        public MemoryRange<UInt32> MemoryRange1 { get; set; }
        public MemoryRange<UInt32> IORange0 { get; set; }
        public MemoryRange<UInt32> IORange1 { get; set; }
        public UInt32 LegacyModeBaseAddress { get; set; }

        internal PCICardbusEntry(UInt32 device, UInt32 bus, UInt32 function)
            : base(device, bus, function)
        {
        }
    }
}
