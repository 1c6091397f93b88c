/*
 * LocalXmlHardwareInformationService reads an information file and a ranges file, and this class
 * serves it through a hosted endpoint named "HardwareInformation". The queries cover hardware
 * information, device lookups by ID and parameter-range lookups. Each one is forwarded to the
 * local instance through DoHostedOperation. This class's service behaviour does not set
 * UseSynchronizationContext to false, unlike the other hosted services here, so WCF's default
 * applies. Under that default, calls run on the synchronization context that was current when the
 * host was opened, if there was one.
 */
using System.Collections.Generic;
using System.ServiceModel;

using SDK.HWMonitorManaged;

using Nordevia.DiagSuite.Services.Interfaces;

using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Validation.Config;


namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// A wrapper around the xml hardware information.  This actually utilized the local hardware information and
    /// publishes it to upstream consumers, such as wcf aspects.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     IncludeExceptionDetailInFaults = true)]
    public class HostedXmlHardwareInformationService : HostedServiceBase<IHardwareInformationService>,
                                                                         IHardwareInformationService
    {
        /// <summary>
        /// Both file names go straight to the local service, which reads the files. Any failure in
        /// loading them shows up while this constructor is running, before BeginHosting registers
        /// the instance.
        /// </summary>
        public HostedXmlHardwareInformationService(string host, int port, string infoFileName, string rangesFileName) : base(host, port, "HardwareInformation")
        {
            LocalXmlHardwareInformationService hardwareInformationService = new LocalXmlHardwareInformationService(infoFileName, rangesFileName);

            BeginHosting(this, hardwareInformationService);
        }

        /// <summary>
        /// There are six FindParameterRange overloads, and the compiler picks one by the enum type
        /// of param. Each lambda therefore calls the matching overload on the local instance.
        /// Adding a new parameter enum means adding another forwarding overload here.
        /// </summary>
        public HardwareMonitorRangeConfig FindParameterRange(ChassisParameter param, string name)
        {
            return DoHostedOperation((instance) => { return instance.FindParameterRange(param, name); });
        }

        public HardwareMonitorRangeConfig FindParameterRange(ChassisPsuParameter param, string name)
        {
            return DoHostedOperation((instance) => { return instance.FindParameterRange(param, name); });
        }

        public HardwareMonitorRangeConfig FindParameterRange(CpuParameter param, string name)
        {
            return DoHostedOperation((instance) => { return instance.FindParameterRange(param, name); });
        }

        public HardwareMonitorRangeConfig FindParameterRange(GpuParameter param, string name)
        {
            return DoHostedOperation((instance) => { return instance.FindParameterRange(param, name); });
        }

        public HardwareMonitorRangeConfig FindParameterRange(VisionParameter param, string name)
        {
            return DoHostedOperation((instance) => { return instance.FindParameterRange(param, name); });
        }

        public HardwareMonitorRangeConfig FindParameterRange(JalnovioParameter param, string name)
        {
            return DoHostedOperation((instance) => { return instance.FindParameterRange(param, name); });
        }

        public HardwareInformationModel GetHardwareInformation()
        {
            return DoHostedOperation((instance) => { return instance.GetHardwareInformation(); });
        }

        /// <summary>
        /// deviceId and slotCount are forwarded together. The local service decides how slotCount
        /// affects the backplane it returns.
        /// </summary>
        public BackplaneInformationModel GetBackplaneByDeviceId(int deviceId, int slotCount)
        {
            return DoHostedOperation((instance) => { return instance.GetBackplaneByDeviceId(deviceId, slotCount); });
        }

        /// <summary>
        /// The deviceIds sequence is captured by the lambda and handed over without being copied or
        /// enumerated here. Its contents are read only when the local service reads them.
        /// </summary>
        public CaptureCardInformationModel GetCaptureCardByDeviceIds(IEnumerable<int> deviceIds)
        {
            return DoHostedOperation((instance) => { return instance.GetCaptureCardByDeviceIds(deviceIds); });
        }

        public DisplayCardInformationModel GetDisplayCardByDeviceIds(IEnumerable<int> deviceIds)
        {
            return DoHostedOperation((instance) => { return instance.GetDisplayCardByDeviceIds(deviceIds); });
        }

        /// <summary>
        /// The same pattern applies here, but the lookup is keyed on subsystem device IDs rather
        /// than device IDs.
        /// </summary>
        public JALNOVIOCardInformationModel GetJALNOVIOCardBySubsystemDeviceIds(IEnumerable<int> subSystemDeviceIds)
        {
            return DoHostedOperation((instance) => { return instance.GetJALNOVIOCardBySubsystemDeviceIds(subSystemDeviceIds); });
        }
    }
}
