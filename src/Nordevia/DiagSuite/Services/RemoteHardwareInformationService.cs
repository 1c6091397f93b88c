using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation.Config;
using SDK.HWMonitorManaged;
using System.Collections.Generic;

namespace Nordevia.DiagSuite.Services
{
    public class RemoteHardwareInformationService : RemoteServiceBase<IHardwareInformationService>, IHardwareInformationService
    {
        /// <summary>
        /// The service name "HardwareInformation" becomes part of the endpoint path, giving
        /// DiagnosticSuite/HardwareInformation/HardwareInformation on the given host and port. The
        /// base class also hands this object to the channel as its duplex callback target.
        /// </summary>
        public RemoteHardwareInformationService(string host, int port)
            : base(host, port, "HardwareInformation")
        {
        }

        /// <summary>
        /// Forwards registration to the remote service; nothing is fetched or cached locally first.
        /// </summary>
        public void Register()
        {
            var remoteService = RemoteService;

            remoteService.DoRemoteOperation(service => service.Register());
        }

        /// <summary>
        /// Because param is typed as ChassisParameter inside the lambda, the remote call resolves
        /// to the chassis overload. Changing this parameter's type would route the lookup to a
        /// different remote overload.
        /// </summary>
        public HardwareMonitorRangeConfig FindParameterRange(ChassisParameter param, string name)
        {
            var remoteService = RemoteService;

            return remoteService.DoRemoteOperation(service =>
            {
                return service.FindParameterRange(param, name);
            });
        }

        public HardwareMonitorRangeConfig FindParameterRange(ChassisPsuParameter param, string name)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service =>
            {
                return service.FindParameterRange(param, name);
            });
        }

        public HardwareMonitorRangeConfig FindParameterRange(CpuParameter param, string name)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service =>
            {
                return service.FindParameterRange(param, name);
            });
        }

        public HardwareMonitorRangeConfig FindParameterRange(GpuParameter param, string name)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service =>
            {
                return service.FindParameterRange(param, name);
            });
        }

        public HardwareMonitorRangeConfig FindParameterRange(VisionParameter param, string name)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service =>
            {
                return service.FindParameterRange(param, name);
            });
        }

        public HardwareMonitorRangeConfig FindParameterRange(JalnovioParameter param, string name)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service =>
            {
                return service.FindParameterRange(param, name);
            });
        }

        /// <summary>
        /// Fetches a fresh model from the remote side on every call.
        /// </summary>
        public HardwareInformationModel GetHardwareInformation()
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service => { return service.GetHardwareInformation(); });
        }

        /// <summary>
        /// Both arguments are forwarded unchanged; this client does no checking of deviceId or
        /// slotCount.
        /// </summary>
        public BackplaneInformationModel GetBackplaneByDeviceId(int deviceId, int slotCount)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service => { return service.GetBackplaneByDeviceId(deviceId, slotCount); });
        }

        public CaptureCardInformationModel GetCaptureCardByDeviceIds(IEnumerable<int> deviceIds)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service => { return service.GetCaptureCardByDeviceIds(deviceIds); });
        }

        public DisplayCardInformationModel GetDisplayCardByDeviceIds(IEnumerable<int> deviceIds)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service => { return service.GetDisplayCardByDeviceIds(deviceIds); });
        }

        public JALNOVIOCardInformationModel GetJALNOVIOCardBySubsystemDeviceIds(IEnumerable<int> subSystemDeviceIds)
        {
            var remoteService = RemoteService;
            return remoteService.DoRemoteOperation(service => { return service.GetJALNOVIOCardBySubsystemDeviceIds(subSystemDeviceIds); });
        }
    }
}
