/*
 * Builds the set of six services the app runs on, choosing local, hosted-server, remote-client,
 * snapshot or setup wiring from the command-line arguments. CreateServiceBundle reads the
 * arguments and returns a deferred factory, so the expensive work runs only when the caller
 * invokes it. Each factory builds its services in dependency order: system and video wall first,
 * then hardware, then snapshots, which take the others. The local and server variants first load
 * the native hardware libraries through CreateLibraryInterfaces, which turns failures into null
 * objects and startup flags. Embedded resource texts are written to temp files so services can
 * open them by path.
 */
using System;
using System.IO;
using System.Linq;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.CardQuery;
using Nordevia.PCIConfig;
using Nordevia.RGBCounts;
using Nordevia.RGBCounts.Native;
using SDK.DesktopCaptureManaged;
using SDK.DgcDesktopManaged;
using SDK.HWMonitorManaged;
using SDK.RGBEasy;
using SDK.DesktopCaptureEasy;
using SDK.DgcDesktopEasy;
using SDK.HWMonitorEasy;
using SDK.RgbManaged;
using SDK.Shared;
using System.Windows.Forms;

namespace Nordevia.DiagSuite
{
    /// <summary>
    /// Immutable holder of the six services; outside code gets one only through the static
    /// factories below, since the constructor is protected.
    /// </summary>
    public class ServiceBundle
    {
		/// <summary>
		/// Stores the given services as they are, with no null checks.
		/// </summary>
		protected ServiceBundle(ISettingsService settingsService, ISystemService systemService, IHardwareInformationService hardwareInformationService, IHardwareService hardwareService, IVideoWallService videoWallService, ISnapshotsService snapshotsService)
		{
		    SettingsService = settingsService;
		    SystemService = systemService;
		    HardwareInformation = hardwareInformationService;
		    HardwareService = hardwareService;
		    VideoWallService = videoWallService;
		    SnapshotsService = snapshotsService;
		}

		public ISettingsService SettingsService { get; }

		public ISystemService SystemService { get; }

		public IHardwareInformationService HardwareInformation { get; }

		public IHardwareService HardwareService { get; }

		public IVideoWallService VideoWallService { get; }

		public ISnapshotsService SnapshotsService { get; }

		/// <summary>
		/// Argument precedence is -server/-client first, then -setup, then an existing snapshot
		/// file path, and otherwise a local bundle. The returned delegate defers library loading
		/// and file reads until it is invoked.
		/// </summary>
		public static Func<ServiceBundle> CreateServiceBundle(string[] arguments)
		{

			// Is safe mode on and valid?
		    var safeModeArgSet = arguments.Any(arg => arg == "-safemode");

            // When both -server and -client are passed, the server branch wins because of the
            // check at the return below.
            if (arguments.Any(arg => arg == "-server") || arguments.Any(arg => arg == "-client"))
			{
				var host = (arguments.FirstOrDefault(arg => arg.StartsWith("-host:")))?.Substring(6) ?? "localhost";
				// Same prefix stripping for "-port:"; the default is 8000. A non-numeric value
				// such as "-port:abc" makes int.Parse throw here, before any delegate is returned.
				var port = int.Parse((arguments.FirstOrDefault(arg => arg.StartsWith("-port:")))?.Substring(6) ?? "8000");

				// The cast gives the conditional expression a delegate type, which two bare
				// lambdas alone would not have.
				return arguments.Any(arg => arg == "-server") ? 
					() => CreateServerServiceBundle(safeModeArgSet, host, port) : 
					(Func<ServiceBundle>) (() => CreateClientServiceBundle(host, port));
			}
			

			// Generate the setup file with the argument from the setup project
			if (arguments.Any(arg => arg == "-setup"))
			{
			    // has to return null to prevent the app from starting
				return CreateSetupServiceBundle;
			}


            // Snapshot file passed?
            // Load in the app
            var joinedArgs = string.Join(" ", arguments).Trim('"');

		    // The arguments are rejoined with spaces and outer quotes trimmed, so an unquoted path
		    // split at spaces, such as ["C:\My", "capture.dat"], becomes "C:\My capture.dat". Any
		    // extra argument, including -safemode, is joined in too and makes this check fail.
		    if (File.Exists(joinedArgs))
		    {
				// The snapshot file is read only when the delegate runs, not while the arguments
				// are parsed.
				return () => CreateSnapshotServiceBundle(SystemSnapshot.ReadSnapshot(joinedArgs));
		    }

			// Fallback when no mode argument matched and the joined arguments are not an existing
			// file.
			return () => CreateLocalServiceBundle(safeModeArgSet);
		}

		/// <summary>
		/// Loads the native libraries like the local bundle but hosts each service on its own
		/// consecutive port. With the default base 8000 that is 8000 system, 8001 hardware
		/// information, 8002 video wall, 8003 hardware and 8004 snapshots; a client must use the
		/// same base port.
		/// </summary>
		public static ServiceBundle CreateServerServiceBundle(bool safeModeArgumentSet, string host, int port)
		{
			// Load the interfaces
			StartupFlags startupFlags;
			PCIInspector pciInspector;
			CardInspector cardInspector;
			RgbSystem rgbSystem;
			RgbCounters rgbCounts;
			DesktopCaptureFactory deskCapFact;
			DgcDesktop dgcDesktop;
			HardwareMonitor hardwareMonitor;

			// Any library object except pciInspector may come back null, and the hosted services
			// receive it as is.
			CreateLibraryInterfaces(safeModeArgumentSet, out startupFlags, out pciInspector, out cardInspector, out rgbSystem, out rgbCounts, out deskCapFact, out dgcDesktop, out hardwareMonitor);

			var hardwareInfoPath = GetHardwareInfoPath();
			// Snapshots are stored under the roaming application data folder; the snapshot and
			// local bundles use the same root.
			var diskSnapshotRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"diagsuite\snapshots\");

			// Create the service
			var settingsService = new LocalSettingsService(GetSettingsBlockPath());

			// The two flags from CreateLibraryInterfaces are passed on as separate booleans.
			var systemService = new HostedSystemService(host, port, startupFlags.HasFlag(StartupFlags.DriverLoaded), startupFlags.HasFlag(StartupFlags.SafeMode), FilePaths.RegistryUninstallLocation);
			// A null snapshot means the params come from the installed file or the embedded
			// default.
			var hardwareInformation = new HostedXmlHardwareInformationService(host, port + 1, hardwareInfoPath, GetHardwareParamsPath(null));
			var videoWallService = new HostedVideoWallService(host, port + 2, deskCapFact, dgcDesktop);
			var hardwareService = new HostedHardwareService(host, port + 3, systemService, videoWallService, hardwareInformation, pciInspector, cardInspector, rgbCounts, rgbSystem, hardwareMonitor);
			// Built last because it takes the system, video wall, hardware and hardware
			// information services.
			var snapshotsService = new HostedDiskSnapshotsService(host, port + 4, diskSnapshotRootPath, systemService, videoWallService, hardwareService, hardwareInformation);

			return new ServiceBundle(settingsService, systemService, hardwareInformation, hardwareService, videoWallService, snapshotsService);
		}

		/// <summary>
		/// Loads no native libraries; each remote service talks to the server port with the same
		/// offset the server used, so base 8000 reaches the hardware service at 8003. Settings stay
		/// local to this machine.
		/// </summary>
		public static ServiceBundle CreateClientServiceBundle(string host, int port)
		{
			var settingsService = new LocalSettingsService(GetSettingsBlockPath());
			var systemService = new RemoteSystemService(host, port);
			var hardwareInformation = new RemoteHardwareInformationService(host, port + 1);
			var videoWallService = new RemoteVideoWallService(host, port + 2);
			var hardwareService = new RemoteHardwareService(host, port + 3);
			var snapshotsService = new RemoteSnapshotsService(host, port + 4);

			return new ServiceBundle(settingsService, systemService, hardwareInformation, hardwareService, videoWallService, snapshotsService);
		}

		/// <summary>
		/// System, hardware and video wall data are answered from the loaded snapshot rather than
		/// live hardware. The hardware information service still reads local XML and prefers the
		/// snapshot's hardware params when no installed params file exists.
		/// </summary>
		public static ServiceBundle CreateSnapshotServiceBundle(SystemSnapshot snapshot)
		{
			var hardwareInfoPath = GetHardwareInfoPath();
			var diskSnapshotRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"diagsuite\snapshots\");

			var settingsService = new LocalSettingsService(GetSettingsBlockPath());
			var systemService = new SnapshotSystemService(snapshot);
			var hardwareInformation = new LocalXmlHardwareInformationService(hardwareInfoPath, GetHardwareParamsPath(snapshot));
			var hardwareService = new SnapshotHardwareService(snapshot, hardwareInformation);
			var videoWallService = new SnapshotVideoWallService(snapshot);
			var snapshotsService = new LocalDiskSnapshotsService(diskSnapshotRootPath, systemService, videoWallService,	hardwareService, hardwareInformation);

			return new ServiceBundle(settingsService, systemService, hardwareInformation, hardwareService, videoWallService, snapshotsService);
		}

	    /// <summary>
	    /// Same library loading and dependency order as the server bundle, but every service runs
	    /// in process with no ports.
	    /// </summary>
	    public static ServiceBundle CreateLocalServiceBundle(bool safeModeArgumentSet)
		{
			// Load the interfaces
			StartupFlags startupFlags;
			PCIInspector pciInspector;
			CardInspector cardInspector;
			RgbSystem rgbSystem;
			RgbCounters rgbCounts;
			DesktopCaptureFactory deskCapFact;
			DgcDesktop dgcDesktop;
			HardwareMonitor hardwareMonitor;

			CreateLibraryInterfaces(safeModeArgumentSet, out startupFlags, out pciInspector, out cardInspector, out rgbSystem, out rgbCounts, out deskCapFact, out dgcDesktop, out hardwareMonitor);

			var hardwareInfoPath = GetHardwareInfoPath();
			var diskSnapshotRootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"diagsuite\snapshots\");

			// Create the service
		    var settingsService = new LocalSettingsService(GetSettingsBlockPath());
		    var systemService = new LocalSystemService(startupFlags.HasFlag(StartupFlags.DriverLoaded), startupFlags.HasFlag(StartupFlags.SafeMode), FilePaths.RegistryUninstallLocation);
		    var hardwareInformation = new LocalXmlHardwareInformationService(hardwareInfoPath, GetHardwareParamsPath(null));
		    var videoWallService = new LocalVideoWallService(deskCapFact, dgcDesktop);
		    // Receives the library objects even when loading left some of them null.
		    var hardwareService = new LocalHardwareService(systemService, videoWallService, hardwareInformation, pciInspector, cardInspector, rgbCounts, rgbSystem, hardwareMonitor);
		    var snapshotsService = new LocalDiskSnapshotsService(diskSnapshotRootPath, systemService, videoWallService, hardwareService, hardwareInformation);
		    
            return new ServiceBundle(settingsService, systemService, hardwareInformation, hardwareService, videoWallService, snapshotsService);
        }

		/// <summary>
		/// Only writes the vendor config and initialises a PCI inspector, then returns null, which
		/// the caller treats as the signal not to start the app.
		/// </summary>
		public static ServiceBundle CreateSetupServiceBundle()
		{
			var pciInspector = new PCIInspector(GetVendorConfigPath());
			pciInspector.Initialise();
			

            // No ServiceBundle for Setup
            return null;
		}
		
		/// <summary>
		/// The PCI inspector is always created, and the card inspector whenever safe mode is off;
		/// neither is inside a try, so their exceptions propagate to the caller. Each of the other
		/// five libraries catches its own component exception, DllNotFoundException and
		/// EntryPointNotFoundException; any other exception type still propagates.
		/// </summary>
		private static void CreateLibraryInterfaces(bool safeModeArgumentSet, out StartupFlags startupFlags, out PCIInspector pciInspector, out CardInspector cardInspector, out RgbSystem rgbSystem, out RgbCounters rgbCounts, out DesktopCaptureFactory deskCapFact, out DgcDesktop dgcDesktop, out HardwareMonitor hardwareMonitor)
		{
			var vendorConfigPath = GetVendorConfigPath();
			
			// Create instance and initialize
			pciInspector = new PCIInspector(vendorConfigPath);
			pciInspector.Initialise();

			// Every out parameter must be assigned before return, and in safe mode none of these
			// is loaded, so they start as null.
			cardInspector = null;
			rgbSystem = null;
			rgbCounts = null;
			deskCapFact = null;
			dgcDesktop = null;
			hardwareMonitor = null;
			
			// Determine if safe mode or safe boot
			var safeMode = safeModeArgumentSet || SystemInformation.BootMode != BootMode.Normal;
			// Starts true and is cleared by any library that fails to load.
			var driverLoaded = true;

			// Load the interfaces
			if (!safeMode)
			{
				// In safe mode this is skipped too, so the card inspector stays null.
				cardInspector = new CardInspector();
				cardInspector.Initialise();

				try
				{
					rgbSystem = new RgbSystem();
					rgbSystem.Initialise();
				}
				catch (RgbComponentException rce)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load RGBSystem, Error code: {rce.ErrorCode}");
					// The constructor may have succeeded before Initialise threw, so the object is
					// reset to null and callers never receive a half-initialised library. The same
					// reset follows every catch below.
					rgbSystem = null;
					driverLoaded = false;
				}
				catch (DllNotFoundException)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load RGBSystem, The dll was not found");
					rgbSystem = null;
					driverLoaded = false;
				}
				catch (EntryPointNotFoundException eep)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load RGBSystem, Could not find entrypoint: {eep.TargetSite.Name}");
					rgbSystem = null;
					driverLoaded = false;
				}

				try
				{
					// The counters take a NativeWrapper, so a missing DLL or entry point can
					// surface here as well as in Initialise.
					rgbCounts = new RgbCounters(new NativeWrapper());
					rgbCounts.Initialise();
				}
				catch (RgbCountsException rce)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load RGBCounts, Error code: {rce.ErrorCode}");
					rgbCounts = null;
					driverLoaded = false;
				}
				catch (DllNotFoundException)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load RGBCounts, The dll was not found");
					rgbCounts = null;
					driverLoaded = false;
				}
				catch (EntryPointNotFoundException eep)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load RGBCounts, Could not find entrypoint: {eep.TargetSite.Name}");
					rgbCounts = null;
					driverLoaded = false;
				}

				try
				{
					deskCapFact = new DesktopCaptureFactory();
					deskCapFact.Initialise();
				}
				catch (DeskCaptComponentException dce)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load DeskCapt, Error code: {dce.ErrorCode}");
					deskCapFact = null;
					driverLoaded = false;
				}
				catch (DllNotFoundException)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load DeskCapt, The dll was not found");
					deskCapFact = null;
					driverLoaded = false;
				}
				catch (EntryPointNotFoundException eep)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load DeskCapt, Could not find entrypoint: {eep.TargetSite.Name}");
					deskCapFact = null;
					driverLoaded = false;
				}

				try
				{
					dgcDesktop = new DgcDesktop();
					dgcDesktop.Initialise();
				}
				catch (DgcComponentException dce)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load DGCDesktop, Error code: {dce.ErrorCode}");
					dgcDesktop = null;
					driverLoaded = false;
				}
				catch (DllNotFoundException)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load DGCDesktop, The dll was not found");
					dgcDesktop = null;
					driverLoaded = false;
				}
				catch (EntryPointNotFoundException eep)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load DGCDesktop, Could not find entrypoint: {eep.TargetSite.Name}");
					dgcDesktop = null;
					driverLoaded = false;
				}

				try
				{
					hardwareMonitor = new HardwareMonitor();
					hardwareMonitor.Initialize();
				}
				catch (HardwareMonitorException hme)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load HWMonitor, Error code: {hme.ErrorCode}");
					hardwareMonitor = null;
					driverLoaded = false;
				}
				catch (DllNotFoundException)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load HWMonitor, The dll was not found");
					hardwareMonitor = null;
					driverLoaded = false;
				}
				catch (EntryPointNotFoundException eep)
				{
					// Log here, model will continue and not exit.
					System.Diagnostics.Trace.WriteLine($"Could not load HWMonitor, Could not find entrypoint: {eep.TargetSite.Name}");
					hardwareMonitor = null;
					driverLoaded = false;
				}
			}

			// Safe mode sets SafeMode and never DriverLoaded; otherwise DriverLoaded is set only
			// if all five guarded libraries loaded. For example, a normal boot with the DgcDesktop
			// DLL missing yields no flags, while a safe boot yields SafeMode alone.
			startupFlags = StartupFlags.None | (safeMode ? StartupFlags.SafeMode : 0) | (safeMode || !driverLoaded ? 0 : StartupFlags.DriverLoaded);
		}

	    /// <summary>
	    /// Every bundle kind, including the remote client, reads settings from this fixed file in
	    /// the local application data folder.
	    /// </summary>
	    private static string GetSettingsBlockPath()
	    {
	        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"SettingsBlock.xml");
	    }

	    /// <summary>
	    /// Each call creates a new temp file, overwrites it with the embedded hardware info text
	    /// and leaves it for the caller; nothing here deletes it.
	    /// </summary>
	    private static string GetHardwareInfoPath()
		{
			var path = Path.GetTempFileName();
			File.WriteAllText(path, Nordevia.DiagSuite.Resources.Files.HardwareInfo);

			return path;
		}

		/// <summary>
		/// Called once per library load and once by setup, so each call yields a fresh temp copy of
		/// the embedded vendor config.
		/// </summary>
		private static string GetVendorConfigPath()
		{
			var path = Path.GetTempFileName();
			File.WriteAllText(path, Nordevia.DiagSuite.Resources.Files.VendorConfig);

			return path;
		}

		/// <summary>
		/// An installed params file wins; otherwise the snapshot's params are used if non-blank,
		/// and the embedded default text otherwise. A null snapshot takes the default through the
		/// null-conditional access.
		/// </summary>
		private static string GetHardwareParamsPath(SystemSnapshot systemSnapshot)
		{
			if (File.Exists(FilePaths.HardwareParamsFile))
				return FilePaths.HardwareParamsFile;

			var path = Path.GetTempFileName();

			if(!string.IsNullOrWhiteSpace(systemSnapshot?.HardwareParams))
				File.WriteAllText(path, systemSnapshot.HardwareParams);
			else
				File.WriteAllText(path, Nordevia.DiagSuite.Resources.Files.HardwareParams);

			return path;
		}
	}
}
