/*
 * Publishes desktop capture, screen listing and region highlighting through a hosted endpoint
 * named "VideoWall", backed by a LocalVideoWallService built from the given capture factory and
 * desktop object. Most methods forward each call live through DoHostedOperation. The screen list
 * is the exception: it is handled once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Models;
using SDK.DesktopCaptureEasy;
using SDK.DgcDesktopEasy;


namespace Nordevia.DiagSuite.Services
{
    [ServiceBehavior(InstanceContextMode  = InstanceContextMode.Single,
                     ConcurrencyMode      = ConcurrencyMode.Multiple,
                     UseSynchronizationContext = false,
                     IncludeExceptionDetailInFaults = true)]
    public class HostedVideoWallService : HostedServiceBase<IVideoWallService>,
                                                            IVideoWallService
    {
        public HostedVideoWallService(string host, int port, DesktopCaptureFactory desktopCaptureFactory, DgcDesktop dgcDesktop) : base(host, port, "VideoWall")
        {
            LocalVideoWallService videoWallService = new LocalVideoWallService(desktopCaptureFactory, dgcDesktop);

            BeginHosting(this, videoWallService);

            // This runs after BeginHosting, once the local service is registered. It queries the
            // screen list once and stores the result under the key "Screens", which GetScreens
            // must use with exactly the same spelling.
            AddProxiedObject("Screens", DoHostedOperation((instance) => { return instance.GetScreens();}));
        }

        public Bitmap CaptureDesktop(Size size)
        {
            return DoHostedOperation((instance) => { return instance.CaptureDesktop(size); });
        }

        public Bitmap CreateBrokenDesktopBitmap(Size size)
        {
            return DoHostedOperation((instance) => { return instance.CreateBrokenDesktopBitmap(size); });
        }

        public Rectangle GetDesktopRegion()
        {
            return DoHostedOperation((instance) => { return instance.GetDesktopRegion(); });
        }

        /// <summary>
        /// Unlike the other methods, this never calls the local service. It returns whatever was
        /// stored under "Screens" in the constructor.
        /// </summary>
        public List<VideoWallScreenModel> GetScreens()
        {
            return GetProxiedObject<List<VideoWallScreenModel>>("Screens");
        }

        public void HighlightDesktopRegion(Rectangle region, string cardName, int chassisIdx, int slotIdx)
        {
            // This uses DoHostedOperation with a lambda that returns nothing, because highlighting
            // produces no result. The region, card name, chassis index and slot index are passed
            // through unchecked.
            DoHostedOperation((instance) => { instance.HighlightDesktopRegion(region, cardName, chassisIdx, slotIdx); });
        }
    }
}
