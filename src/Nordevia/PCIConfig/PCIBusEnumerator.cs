using System;
using System.Collections.Generic;

namespace Nordevia.PCIConfig
{
    public partial class PCIBusEnumerable
    {
        private partial class PCIBusEnumerator
        {
            #region Private Fields
            /// <summary>
            /// Set only while probing function 0. It decides whether functions 1-7 of that device
            /// are probed, and it carries over between calls.
            /// </summary>
            private Boolean _isMultiFunction;
            #endregion
            #region Methods
            #region IEnumerator

            /// <summary>
            /// Probes bus 0-255, device 0-31, function 0-7 from where the last call stopped and
            /// stops at the next present function (vendor id other than 0xFFFF). Functions 1-7
            /// are probed only when function 0 is present and multi-function.
            /// </summary>
            public virtual Boolean MoveNext()
            {
                // The position advances past the probed function before an entry is returned, so
                // the next call resumes after it. Once _bus reaches 256, every later call returns
                // false at once.
                while (_bus < 256)
                {
                    // Keep the probed position, because the fields below move on before the entry
                    // is built.
                    UInt32 bus = _bus;
                    UInt32 device = _device;
                    UInt32 func = _func;
                    // CreateEntry reads up to offset 0xFF, so this must return the full 256-byte
                    // space.
                    Byte[] cfg = DriverHelpers.ReadConfiguration(bus, device, func);
                    // An absent function reads all ones, so its vendor id is 0xFFFF.
                    Boolean isPresent = BitConverter.ToUInt16(cfg, 0x00) != 0xFFFF;

                    // Bit 7 of the header type byte marks a multi-function device.
                    if (func == 0)
                        _isMultiFunction = isPresent && (cfg[0x0E] & 0x80) != 0;

                    // An absent or single-function device goes straight to the next device. For
                    // example, bus 0, device 31, function 0 moves on to bus 1, device 0.
                    if (_isMultiFunction && _func < 7)
                    {
                        _func++;
                    }
                    else
                    {
                        _func = 0;
                        if (++_device == 32)
                        {
                            _device = 0;
                            _bus++;
                        }
                    }

                    // Absent functions and unknown header types are passed over without returning.
                    if (isPresent)
                    {
                        _current = CreateEntry(bus, device, func, cfg);
                        if (_current != null)
                            return true;
                    }
                }
                // When the scan ends, Current is null.
                _current = null;
                return false;
            }

            #endregion

            /// <summary>
            /// Builds the entry for the header type (0 device, 1 PCI-to-PCI bridge, 2 CardBus
            /// bridge) from the 256-byte configuration space; another header type gives null.
            /// </summary>
            private PCIEntry CreateEntry(UInt32 bus, UInt32 device, UInt32 func, Byte[] cfg)
            {
                DeviceDatabase.VendorConfiguration names = _inspector.NameDatabase;
                PCIEntry entry;
                UInt32 capabilityPointer;

                // Bit 7 is the multi-function flag, so it is masked off to get the layout. For
                // example, 0x81 gives 1, a bridge.
                switch (cfg[0x0E] & 0x7F)
                {
                    case 0:
                        PCINonBridgeEntry nonBridge = new PCINonBridgeEntry(device, bus, func);
                        // A type 0 header has six base address registers, at 0x10 to 0x24.
                        nonBridge.MemoryRanges = nonBridge.ReadAddresses(_inspector, Dword(cfg, 0x10), Dword(cfg, 0x14), Dword(cfg, 0x18), Dword(cfg, 0x1C), Dword(cfg, 0x20), Dword(cfg, 0x24));
                        nonBridge.CardbusCIS = Dword(cfg, 0x28);
                        nonBridge.SubsystemVendorId = Word(cfg, 0x2C);
                        nonBridge.SubsystemDeviceId = Word(cfg, 0x2E);
                        nonBridge.SubsystemVendorName = names.GetVendorName(nonBridge.SubsystemVendorId);
                        nonBridge.SubsystemDeviceName = names.GetDeviceName(nonBridge.SubsystemVendorId, nonBridge.SubsystemDeviceId);
                        nonBridge.ExpansionROM = Dword(cfg, 0x30);
                        // The ROM size is probed only when the ROM base register is non-zero.
                        // Otherwise ROMSize keeps its default.
                        if (nonBridge.ExpansionROM != 0)
                            nonBridge.ROMSize = _inspector.DetermineRegionSize(bus, device, func, 0x30);
                        nonBridge.MinGrant = cfg[0x3E];
                        nonBridge.MaxLatency = cfg[0x3F];
                        capabilityPointer = 0x34;
                        entry = nonBridge;
                        break;
                    case 1:
                        PCIBridgeEntry bridge = new PCIBridgeEntry(device, bus, func);
                        // A bridge has only two base address registers; the other four are passed
                        // as zero.
                        bridge.MemoryRanges = bridge.ReadAddresses(_inspector, Dword(cfg, 0x10), Dword(cfg, 0x14), 0, 0, 0, 0);
                        bridge.PrimaryBus = cfg[0x18];
                        bridge.SecondaryBus = cfg[0x19];
                        bridge.SubordinateBus = cfg[0x1A];
                        bridge.SecondaryLatency = cfg[0x1B];
                        bridge.SecondaryStatus = (PCIStatusRegister)Word(cfg, 0x1E);
                        // Bits 9-10 of the secondary status word. For example, 0x0400 gives 2.
                        bridge.BridgeTiming = (PCITiming)((Word(cfg, 0x1E) >> 9) & 0x3);
                        // A window whose base and limit both read zero is not implemented.
                        if (cfg[0x1C] != 0 || cfg[0x1D] != 0)
                            bridge.ReadIORange(cfg[0x1C], Word(cfg, 0x30), cfg[0x1D], Word(cfg, 0x32));
                        // The memory window is read every time, unlike the I/O and prefetchable
                        // windows.
                        bridge.ReadMemory(Word(cfg, 0x20), Word(cfg, 0x22));
                        if (Word(cfg, 0x24) != 0 || Word(cfg, 0x26) != 0)
                            bridge.ReadPrefetchRange(Word(cfg, 0x24), Dword(cfg, 0x28), Word(cfg, 0x26), Dword(cfg, 0x2C));
                        // In this layout the ROM register sits at 0x38, because 0x30-0x33 hold the
                        // I/O upper words.
                        bridge.ExpansionROM = Dword(cfg, 0x38);
                        if (bridge.ExpansionROM != 0)
                            bridge.ROMSize = _inspector.DetermineRegionSize(bus, device, func, 0x38);
                        bridge.BridgeControl = (PCIBusControlRegister)Word(cfg, 0x3E);
                        capabilityPointer = 0x34;
                        entry = bridge;
                        break;
                    case 2:
                        PCICardbusEntry cardbus = new PCICardbusEntry(device, bus, func);
                        cardbus.ExCaBase = Dword(cfg, 0x10);
                        cardbus.SecondaryStatus = (PCIStatusRegister)Word(cfg, 0x16);
                        cardbus.PCIBus = cfg[0x18];
                        cardbus.CardbusBus = cfg[0x19];
                        cardbus.SubordinateBus = cfg[0x1A];
                        cardbus.LatencyTimer = cfg[0x1B];
                        // Memory windows are 4 KB granular and I/O windows 4 bytes, so the limit
                        // registers give the last granule.
                        cardbus.MemoryRange0 = new MemoryRange<UInt32>(MemoryRangeType.AddressRange, Dword(cfg, 0x1C), Dword(cfg, 0x20) | 0xFFF);
                        cardbus.MemoryRange1 = new MemoryRange<UInt32>(MemoryRangeType.AddressRange, Dword(cfg, 0x24), Dword(cfg, 0x28) | 0xFFF);
                        // The low two bits of an I/O base are flags, so they are cleared. For
                        // example, 0x1001 becomes 0x1000, and a limit of 0x10FC becomes 0x10FF.
                        cardbus.IORange0 = new MemoryRange<UInt32>(MemoryRangeType.IORange, Dword(cfg, 0x2C) & 0xFFFFFFFC, Dword(cfg, 0x30) | 0x3);
                        cardbus.IORange1 = new MemoryRange<UInt32>(MemoryRangeType.IORange, Dword(cfg, 0x34) & 0xFFFFFFFC, Dword(cfg, 0x38) | 0x3);
                        cardbus.BridgeControl = (PCIBusControlRegister)Word(cfg, 0x3E);
                        cardbus.SubsystemVendorId = Word(cfg, 0x40);
                        cardbus.SubsystemDeviceId = Word(cfg, 0x42);
                        cardbus.SubsystemVendorName = names.GetVendorName(cardbus.SubsystemVendorId);
                        cardbus.SubsystemDeviceName = names.GetDeviceName(cardbus.SubsystemVendorId, cardbus.SubsystemDeviceId);
                        cardbus.LegacyModeBaseAddress = Dword(cfg, 0x44);
                        // In a CardBus header the capabilities pointer is at 0x14, not 0x34.
                        capabilityPointer = 0x14;
                        entry = cardbus;
                        break;
                    default:
                        // The caller skips a null entry and keeps scanning.
                        return null;
                }

                // Stored without the multi-function bit.
                entry.HeaderType = cfg[0x0E] & 0x7Fu;
                entry.VendorId = Word(cfg, 0x00);
                entry.DeviceId = Word(cfg, 0x02);
                entry.VendorName = names.GetVendorName(entry.VendorId);
                entry.DeviceName = names.GetDeviceName(entry.VendorId, entry.DeviceId);
                entry.CommandRegister = (PCICommandRegister)Word(cfg, 0x04);
                entry.StatusRegister = (PCIStatusRegister)Word(cfg, 0x06);
                entry.Timing = (PCITiming)((Word(cfg, 0x06) >> 9) & 0x3);
                entry.DeviceRevisionId = cfg[0x08];
                entry.ProgramIF = cfg[0x09];
                // The class code byte is at 0x0B and the subclass at 0x0A.
                entry.ClassInfo = PCIClassInfo.FromClassCode(cfg[0x0B], cfg[0x0A]);
                entry.CachelineSize = cfg[0x0C];
                entry.Latency = cfg[0x0D];
                entry.BIST = cfg[0x0F];
                entry.InterruptLine = cfg[0x3C];
                entry.InterruptPin = cfg[0x3D];

                // Everything after the 64-byte header, as 48 words.
                entry.DeviceSpecificData = new UInt32[48];
                // Copies bytes 0x40-0xFF. A cfg shorter than 256 bytes makes BlockCopy throw
                // ArgumentException.
                Buffer.BlockCopy(cfg, 0x40, entry.DeviceSpecificData, 0, 48 * 4);

                Boolean hasCapabilities = (entry.StatusRegister & PCIStatusRegister.HasCapabilitiesList) != 0;
                // With no capabilities list the start offset is 0. That is below 0x40, so the walk
                // returns an empty list.
                entry.Capabilities = ReadCapabilities(cfg, hasCapabilities ? cfg[capabilityPointer] : 0u);
                return entry;
            }

            /// <summary>
            /// Walks the capability list from its first offset; each item holds its id and the
            /// offset of the next. Ids without a reader are passed over. The count bound stops a
            /// list that loops back on itself.
            /// </summary>
            private static unsafe List<PCIEntryCapability> ReadCapabilities(Byte[] cfg, UInt32 offset)
            {
                List<PCIEntryCapability> capabilities = new List<PCIEntryCapability>();
                fixed (Byte* config = cfg)
                {
                    // The low two bits of a pointer are masked off. An offset below 0x40 points
                    // into the header and ends the list, so 0 ends it. There can be no more than
                    // 48 items, one per dword after the header.
                    for (Int32 count = 0; (offset &= 0xFC) >= 0x40 && count < 48; count++)
                    {
                        // cfg is pinned here, and the readers get a raw pointer into it.
                        PCIEntryCapability capability = ReadCapability(cfg[offset], offset, config);
                        if (capability != null)
                            capabilities.Add(capability);
                        // The byte after the id holds the offset of the next item.
                        offset = cfg[offset + 1];
                    }
                }
                return capabilities;
            }

            /// <summary>
            /// Maps a capability id to its reader. An unknown id gives null, and the walk still
            /// follows its next pointer.
            /// </summary>
            private static unsafe PCIEntryCapability ReadCapability(Byte id, UInt32 offset, Byte* cfg)
            {
                switch (id)
                {
                    case 0x03:
                        return PCIVitalProductDataCapability.ReadCapability(offset, cfg);
                    case 0x06:
                        return PCICompactHotSwapCapability.ReadCapability(offset, cfg);
                    case 0x08:
                        return PCIHyperTransportCapability.ReadCapability(offset, cfg);
                    case 0x0B:
                        return PCICompactCentralResourceControlCapability.ReadCapability(offset, cfg);
                    case 0x0C:
                        return PCIHotPlugCapability.ReadCapability(offset, cfg);
                    case 0x0D:
                        return PCISystemIdCapability.ReadCapability(offset, cfg);
                    case 0x0E:
                        return PCIAGPTargetBridgeCapability.ReadCapability(offset, cfg);
                    case 0x0F:
                        return PCISecureDeviceCapability.ReadCapability(offset, cfg);
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Reads in the machine's byte order, as BitConverter does.
            /// </summary>
            private static UInt32 Word(Byte[] cfg, Int32 offset)
            {
                return BitConverter.ToUInt16(cfg, offset);
            }

            private static UInt32 Dword(Byte[] cfg, Int32 offset)
            {
                return BitConverter.ToUInt32(cfg, offset);
            }
            #endregion
        }
    }
}
