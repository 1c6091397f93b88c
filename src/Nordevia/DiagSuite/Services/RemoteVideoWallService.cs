/*
 * Forwards IVideoWallService calls to a remote VideoWall service at the given host and port,
 * covering desktop capture, region queries, highlighting and the screen list. The screen list goes
 * through GetProxiedObject under the key "Screens", while every other call uses
 * RemoteService.DoRemoteOperation.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nordevia.DiagSuite.Services
{
    public class RemoteVideoWallService : RemoteServiceBase<IVideoWallService>, IVideoWallService
    {
        public RemoteVideoWallService(string host, int port) : base(host, port, "VideoWall")
        {}

        /// <summary>
        /// GetScreens runs before the remote Register, and its returned list is discarded. If it
        /// throws, Register is never sent.
        /// </summary>
        public void Register()
        {
            GetScreens(); //Request and cache screens from service
            RemoteService.DoRemoteOperation(service => service.Register());
        }

        public Bitmap CaptureDesktop(Size size)
        {
            return RemoteService.DoRemoteOperation(service => service.CaptureDesktop(size));
        }

        public Bitmap CreateBrokenDesktopBitmap(Size size)
        {
            return RemoteService.DoRemoteOperation(service => service.CreateBrokenDesktopBitmap(size));
        }

        public Rectangle GetDesktopRegion()
        {
            return RemoteService.DoRemoteOperation(service => service.GetDesktopRegion());
        }

        public List<VideoWallScreenModel> GetScreens()
        {
            return GetProxiedObject("Screens",
                service => service.GetScreens());
        }

        /// <summary>
        /// The region, card name and chassis and slot indices are captured as given; no bounds
        /// check happens on this side.
        /// </summary>
        public void HighlightDesktopRegion(Rectangle region, string cardName, int chassisIdx, int slotIdx)
        {
            RemoteService.DoRemoteOperation(service => service.HighlightDesktopRegion(region, cardName, chassisIdx, slotIdx));
        }
    }
}
