using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using Nordevia.DiagSuite.Models;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// Desktop capture and screen layout of the video wall served. Clients receive change notices
    /// through the IServiceUpdated callback, so they connect with a duplex channel.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IServiceUpdated))]
    public interface IVideoWallService : IService, IDisposable
    {
        [OperationContract]
        void Register();

        /// <summary>
        /// A copy of the desktop scaled to fit the size, keeping its aspect ratio.
        /// </summary>
        [OperationContract]
        Bitmap CaptureDesktop(Size size);

        [OperationContract]
        Bitmap CreateBrokenDesktopBitmap(Size size);

        [OperationContract]
        Rectangle GetDesktopRegion();

        [OperationContract]
        List<VideoWallScreenModel> GetScreens();

        /// <summary>
        /// Marks the region on the desktop of the machine served, naming the card, chassis and slot.
        /// </summary>
        [OperationContract]
        void HighlightDesktopRegion(Rectangle region, string cardName, int chassisIdx, int slotIdx);
    }
}
