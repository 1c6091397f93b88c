// Stand-in for the desktop capture SDK's native factory (DeskCapt, shipped with the wall display
// driver). On a machine without that driver the library is absent: Initialise and
// CreateDesktopCapture throw DllNotFoundException, which ServiceBundle and LocalVideoWallService
// catch.
using System;
using System.Drawing;

namespace SDK.DesktopCaptureEasy
{
    public class DesktopCaptureFactory : IDisposable
    {
        public void Initialise()
        {
            throw new DllNotFoundException("DeskCapt: the display driver's native library is not installed.");
        }

        public DesktopCapture CreateDesktopCapture(Bitmap target, Rectangle area)
        {
            throw new DllNotFoundException("DeskCapt: the display driver's native library is not installed.");
        }

        public void Dispose()
        {
        }
    }
}
