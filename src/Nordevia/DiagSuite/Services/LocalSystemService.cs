/*
 * Collects driver, device, motherboard and registry information about the local machine once, in
 * the constructor; the accessors return the stored results without querying again. The constructor
 * runs three WMI queries and merges device error codes into the signed-driver list by DeviceID. It
 * then walks the present display-class devices through SetupAPI to read each device's registry
 * entry and pick out the control card. Driver information is read last, from a registry location
 * the caller gives, and is left null if that fails. Failing to open the SetupAPI device list
 * throws a Win32Exception out of the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.PCIConfig;
using Nordevia.SetupApi.Native;
using Microsoft.Win32;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Implementation of <see cref="ISystemService"/> for localhost
    /// </summary>
    public class LocalSystemService : BaseSystemService
    {
        private readonly bool _isDriverLoaded;
        private readonly bool _isInSafeMode;
        private readonly List<ManagementSignedDriverModel> _drivers;
        /// <summary>
        /// Not readonly because GetRegistryEntryFromSetupApi sets it. It stays null when no display
        /// device reports a TwinStatus.
        /// </summary>
        private RegistryVideoDeviceModel _controlRegInfo;
        private readonly List<RegistryVideoDeviceModel> _regInfo;
        private readonly SystemInformationModel _systemInformation;
        private readonly DriverInformationModel _driverInformation;
        private readonly ManagementMotherboardModel _motherboardModel;
        
        public LocalSystemService(bool isDriverLoaded, bool isSafeMode, string driverRegistryLocation)
        {
            _isDriverLoaded = isDriverLoaded;
            _isInSafeMode = isSafeMode;

            var searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_PnPSignedDriver WHERE Location IS NOT NULL");
            var searchResults = searcher.Get();

            // Only drivers with a non-null Location are kept, so the error codes below can only
            // land on those entries.
            _drivers = searchResults.Cast<ManagementObject>().Select(mo => new ManagementSignedDriverModel(mo)).ToList();

            searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode IS NOT NULL");
            searchResults = searcher.Get();

            foreach (var mo in searchResults.Cast<ManagementObject>())
            {
                var deviceId = mo.GetPropertyValue("DeviceID") as string;
                // The cast gives null when the property is not a uint, and that case is treated as
                // error code 0.
                var error = (mo.GetPropertyValue("ConfigManagerErrorCode") as uint?) ?? 0;

                // Entities with no matching driver are skipped. If several drivers share a
                // DeviceID, only the first one gets the code.
                var driver = _drivers.FirstOrDefault(other => other.DeviceID == deviceId);
                if (driver != null)
                {
                    driver.ConfigManagerErrorCode = (int)error;
                }
            }

            searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_BaseBoard");
            searchResults = searcher.Get();

            var mobo = searchResults.Cast<ManagementObject>().FirstOrDefault();
            // With no Win32_BaseBoard result, the motherboard model stays null and GetMotherboard
            // returns null.
            if (mobo != null)
            {
                _motherboardModel = new ManagementMotherboardModel(mobo);
            }
            _systemInformation = SystemInformationModel.CurrentMachine;

            _regInfo = new List<RegistryVideoDeviceModel>();
            GetRegistryEntryFromSetupApi();

            try
            {
                // Any exception here is swallowed after a trace message, leaving
                // _driverInformation null.
                _driverInformation = RegistryReaderUtilities.ReadEntry<DriverInformationModel>(driverRegistryLocation);
            }
            catch
            {
                Trace.WriteLine("Could not read driver information");
            }
        }

        #region Overrides of BaseSystemService

        public override ServiceMode ServiceMode => ServiceMode.Local;

        public override bool IsDriverLoaded()
        {
            return _isDriverLoaded;
        }

        public override bool IsInSafeMode()
        {
            return _isInSafeMode;
        }
        public override List<ManagementSignedDriverModel> GetSignedDriverDevices()
        {
            return _drivers;
        }

        public override SystemInformationModel GetSystemInformation()
        {
            return _systemInformation;
        }

        public override RegistryVideoDeviceModel GetControlCardRegistryInfo()
        {
            return _controlRegInfo;
        }

        public override List<RegistryVideoDeviceModel> GetRegistryInfo()
        {
            return _regInfo;
        }

        public override DriverInformationModel GetDriverInformation()
        {
            return _driverInformation;
        }

        public override ManagementMotherboardModel GetMotherboard()
        {
            return _motherboardModel;
        }


        #endregion

        private void GetRegistryEntryFromSetupApi()
        {
            _regInfo.Clear();

            var displayDevices = SetupApiNativeMethods.DisplayDeviceClass;
            IntPtr hDevInfo = IntPtr.Zero;
            try
            {
                hDevInfo = SetupApiNativeMethods.SetupDiGetClassDevs(ref displayDevices, null, IntPtr.Zero, GetClassFlags.Present);
                if (hDevInfo != SetupApiNativeMethods.InvalidDeviceHandle)
                {
                    int err;
                    uint memberIndex = 0;
                    // SetupAPI requires Size to hold the structure's size before
                    // SetupDiEnumDeviceInfo is called. The same instance is reused for every
                    // index.
                    var deviceInfoData = new DeviceInfoData()
                    {
                        Size = (uint)Marshal.SizeOf<DeviceInfoData>()
                    };


                    do
                    {
                        // Reset on each pass so a successful call never ends the loop with an
                        // error code left from an earlier pass.
                        err = 0;

                        // Indexes go 0, 1, 2 and so on. The loop ends only when this call fails
                        // with ErrorNoMoreItems; any other failure just moves on to the next
                        // index.
                        if (SetupApiNativeMethods.SetupDiEnumDeviceInfo(hDevInfo, memberIndex, ref deviceInfoData))
                        {
                            try
                            {
                                var pciLocation = SetupApiNativeMethods.GetDeviceLocation(hDevInfo, ref deviceInfoData);

                                using (RegistryKey regKey = SetupApiNativeMethods.OpenDeviceRegistryKey(hDevInfo, ref deviceInfoData))
                                {
                                    var videoInfo = RegistryReaderUtilities.ReadEntry<RegistryVideoDeviceModel>(regKey);
                                    videoInfo.Location = pciLocation;
                                    _regInfo.Add(videoInfo);

                                    // Chains are numbered from 1 in the order they were read,
                                    // before any trimming below.
                                    var genLockIndex = 1;
                                    foreach (var chain in videoInfo.GenLockChains)
                                    {
                                        chain.Index = genLockIndex++;
                                    }

                                    if (videoInfo.TwinStatus != null)
                                    {
                                        // videoInfo is the same object already added to _regInfo,
                                        // so the trimming below also changes that list entry. If
                                        // several devices report a TwinStatus, the last one
                                        // enumerated becomes the control card.
                                        _controlRegInfo = videoInfo;

                                        var numMonitorsRead = 0;

                                        // limit the number of chains read to get the correct number of connectors for each card
                                        // in cases where we run more than one output card
                                        _controlRegInfo.GenLockChains =
                                            _controlRegInfo.GenLockChains.TakeWhile(chain =>
                                                {
                                                    // Running total of monitors. With ScreenCount 4 and
                                                    // chains of 2, 2 and 2 monitors, the totals are 2, 4
                                                    // and 6, so the first two chains are kept and
                                                    // TakeWhile stops at the third.
                                                    numMonitorsRead += chain.Monitors.Length;
                                                    return numMonitorsRead <= _controlRegInfo.ScreenCount;
                                                })
                                                .ToList();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one device is logged, and enumeration continues
                                // with the next index.
                                Trace.WriteLine($"An exception occured while reading an output card: {ex.Message}");
                            }


                        }
                        else
                        {
                            err = Marshal.GetLastWin32Error();
                        }

                        memberIndex++;
                    }
                    while (err != SetupApiNativeMethods.ErrorNoMoreItems);

                    // Leaving through return still runs the finally block, which destroys the
                    // device list.
                    return;
                }

                // Reached only when SetupDiGetClassDevs returned the invalid handle.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            finally
            {
                SetupApiNativeMethods.SetupDiDestroyDeviceInfoList(hDevInfo);
            }
        }

    }
}
