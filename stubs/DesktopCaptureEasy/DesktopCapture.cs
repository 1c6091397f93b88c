// Stand-in for one native desktop capture (DeskCapt), which copies a desktop area into the bitmap
// given at creation. The stand-in factory never creates one, as on a machine without the driver.
using System;

namespace SDK.DesktopCaptureEasy
{
    public class DesktopCapture : IDisposable
    {
        public void UpdateBitmap()
        {
            throw new DllNotFoundException("DeskCapt: the display driver's native library is not installed.");
        }

        public void Dispose()
        {
        }
    }
}
