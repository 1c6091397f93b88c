using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.PCIConfig;

namespace Nordevia.DiagSuite.Models.Snapshots
{
    /// <summary>
    /// Encapsulates all retrieved system information in a snapshot file.
    /// </summary>
    /// <remarks>
    /// For customer use - contains no private data.
    /// </remarks>
    [Serializable]
    public class SystemSnapshot : IDisposable
    {
        #region Fields

        private bool _isDisposed;

        #endregion

        #region Constructors

        ~SystemSnapshot()
        {
            Dispose(false);
        }

        #endregion

        #region Properties

        #region Driver

        /// <summary>Driver loaded?</summary>
        public bool IsDriverLoaded { get; set; }

        /// <summary>Running in safe mode?</summary>
        public bool IsInSafeMode { get; set; }

        #endregion

        #region General

        /// <summary>All hardware params.</summary>
        public string HardwareParams { get; set; }

        /// <summary>Creation time.</summary>
        public DateTime CreationTime { get; set; }

        /// <summary>Version of generating utility.</summary>
        /// <remarks>
        /// Defaults to first release.
        /// </remarks>
        public Version DiagSuiteVersion { get; set; }

        #endregion

        #region Hardware

        /// <summary>List of PCI devices.</summary>
        public List<PCIEntry> Devices { get; set; }

        /// <summary>List of RGB inputs.</summary>
        public List<SnapshotRgbInput> RgbInputs { get; set; }

        /// <summary>Card inspector.</summary>
        public SnapshotCardInspector CardInspector { get; set; }

        /// <summary>RGB counter state.</summary>
        public SnapshotRgbCounters RgbCounters { get; set; }

        /// <summary>List of signed drivers.</summary>
        public List<ManagementSignedDriverModel> SignedDriverDevices { get; set; }

        #endregion

        #region System

        /// <summary>System information.</summary>
        public SystemInformationModel SystemInformation { get; set; }

        /// <summary>Control card registry information.</summary>
        public RegistryVideoDeviceModel ControlCardRegistryInfo { get; set; }

        /// <summary>List of registry entries.</summary>
        public List<RegistryVideoDeviceModel> RegistryInfo { get; set; }

        /// <summary>Driver registry entries.</summary>
        public DriverInformationModel DriverInfo { get; set; }

        /// <summary>Hardware monitor.</summary>
        public SnapshotHardwareMonitor HardwareMonitor { get; set; }

        #endregion

        #region Video wall

        /// <summary>Captured desktop, or null if failed.</summary>
        public Bitmap DesktopCapture { get; set; }

        /// <summary>Desktop region.</summary>
        public Rectangle DesktopRegion { get; set; }

        /// <summary>List of screens, or null if failed.</summary>
        public List<VideoWallScreenModel> Screens { get; set; }

        /// <summary>Motherboard information.</summary>
        public ManagementMotherboardModel Motherboard { get; set; }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Generates a snapshot, save to file and returns a new <see cref="SystemSnapshot"/>.
        /// </summary>
        /// <param name="filePath">Path to save to.</param>
        /// <param name="systemService">System service to use.</param>
        /// <param name="videoWallService">Video wall service to use.</param>
        /// <param name="hardwareService">Hardware service to use.</param>
        /// <param name="hardwareInformationService">Hardware information service to use.</param>
        /// <returns>A new system snapshot.</returns>
        public static SystemSnapshot CreateAndSaveSnapshot(string filePath,
                                                           ISystemService systemService,
                                                           IVideoWallService videoWallService,
                                                           IHardwareService hardwareService,
                                                           IHardwareInformationService hardwareInformationService)
        {
            var result = CreateSnapshot(systemService, videoWallService, hardwareService,
                hardwareInformationService);

            SaveSnapshot(filePath, result);
            
            return result;
        }

        /// <summary>
        /// Generates a snapshot.
        /// </summary>
        /// <param name="systemService">System service to use.</param>
        /// <param name="videoWallService">Video wall service to use.</param>
        /// <param name="hardwareService">Hardware service to use.</param>
        /// <param name="hardwareInformationService">Hardware information service to use.</param>
        /// <returns>A new system snapshot.</returns>
        public static SystemSnapshot CreateSnapshot(ISystemService systemService,
                                                    IVideoWallService videoWallService,
                                                    IHardwareService hardwareService,
                                                    IHardwareInformationService hardwareInformationService)
        {
            return new SystemSnapshot
            {
                //
                // Driver
                //

                IsDriverLoaded = systemService.IsDriverLoaded(),
                IsInSafeMode = systemService.IsInSafeMode(),

                //
                // General
                //

                HardwareParams = File.Exists(Resources.FilePaths.HardwareParamsFile)
                    ? File.ReadAllText(Resources.FilePaths.HardwareParamsFile) : Resources.Files.HardwareParams,
                CreationTime = DateTime.Now,
                DiagSuiteVersion = Version.Parse("1.2.0.6750"),

                //
                // Hardware
                //

                Devices = hardwareService.GetDevices().ToList(),
                RgbInputs =
                    hardwareService.RgbInputs
                       .Select(input => new SnapshotRgbInput(input)).ToList(),          // Can't store RgbInputs because
                                                                                        // DllImports
                CardInspector =
                    hardwareService.CardInspector == null           // Ensure reference, rather than new instance
                        ? null : new SnapshotCardInspector(hardwareService.CardInspector),
                RgbCounters =
                    hardwareService.RgbCounters == null             // Ensure reference, rather than new instance
                        ? null : new SnapshotRgbCounters(hardwareService.RgbCounters),
                SignedDriverDevices =
                    systemService.GetSignedDriverDevices().ToList(),    // Ensure list-copy

                //
                // System
                //

                SystemInformation = systemService.GetSystemInformation(),
                ControlCardRegistryInfo = systemService.GetControlCardRegistryInfo(),
                RegistryInfo = systemService.GetRegistryInfo(),
                DriverInfo = systemService.GetDriverInformation(),
                HardwareMonitor =
                    hardwareService.HardwareMonitor == null         // Ensure reference, rather than new instance
                        ? null : new SnapshotHardwareMonitor(hardwareService.HardwareMonitor),

                //
                // Video wall
                //

                DesktopCapture = videoWallService.CaptureDesktop(videoWallService.GetDesktopRegion().Size),
                DesktopRegion = videoWallService.GetDesktopRegion(),
                Screens = videoWallService.GetScreens(),

                //
                // Motherboard
                //

                Motherboard = systemService.GetMotherboard()
            };
        }

        /// <summary>
        /// Save the given snapshot to file.
        /// </summary>
        /// <param name="filePath">Path to save to.</param>
        /// <param name="snapshot">Snapshot to save.</param>
        public static void SaveSnapshot(string filePath, SystemSnapshot snapshot)
        {
            IFormatter formatter = new BinaryFormatter();

            using (Stream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                formatter.Serialize(stream, snapshot);

                stream.Flush();
            }
        }

        /// <summary>
        /// Read in a snapshot from file and return as a new <see cref="SystemSnapshot"/>.
        /// </summary>
        /// <param name="filePath">File to read from.</param>
        /// <returns>A new system snapshot.</returns>
        public static SystemSnapshot ReadSnapshot(string filePath)
        {
            // A snapshot file may come from elsewhere, so it may name only the types a snapshot is
            // made of.
            IFormatter formatter = new BinaryFormatter { Binder = new SnapshotBinder() };

            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                stream.Position = 0;

                var result = (SystemSnapshot) formatter.Deserialize(stream);

                // Deal with missing tags

                if (result.DiagSuiteVersion == null)
                {
                    result.DiagSuiteVersion = new Version(1, 0, 0, 0);
                }

                return result;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(disposing: true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (!_isDisposed))
            {
                DesktopCapture?.Dispose();
                _isDisposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Binds the types a snapshot is made of: this program's own, the framework's plain values,
        /// lists and dictionaries of them, and the desktop capture's bitmap and geometry. Any other
        /// type stops the read.
        /// </summary>
        private sealed class SnapshotBinder : SerializationBinder
        {
            private static readonly HashSet<Type> ValueTypes = new HashSet<Type>
            {
                typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(Version),
                typeof(Bitmap), typeof(Rectangle), typeof(Size), typeof(SizeF), typeof(Point), typeof(Color),
            };

            private static readonly HashSet<string> Generics = new HashSet<string>
            {
                "System.Nullable`1", "System.Collections.Generic.List`1", "System.Collections.Generic.Dictionary`2",
                "System.Collections.Generic.KeyValuePair`2", "System.Collections.ObjectModel.ObservableCollection`1",
                "System.Collections.ObjectModel.ObservableCollection`1+SimpleMonitor",
                "System.Collections.Generic.GenericEqualityComparer`1", "System.Collections.Generic.ObjectEqualityComparer`1",
                "System.Collections.Generic.EnumEqualityComparer`1",
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType($"{typeName}, {assemblyName}");
                if (type == null || !IsSnapshotType(type))
                {
                    throw new SerializationException($"A snapshot cannot hold the type {typeName}.");
                }

                return type;
            }

            private static bool IsSnapshotType(Type type)
            {
                if (type.IsArray)
                {
                    return IsSnapshotType(type.GetElementType());
                }

                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    return IsSnapshotType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsSnapshotType);
                }

                return type.Assembly == typeof(SystemSnapshot).Assembly || type.IsPrimitive || type.IsEnum
                    || ValueTypes.Contains(type) || Generics.Contains(type.FullName);
            }
        }
    }
}
