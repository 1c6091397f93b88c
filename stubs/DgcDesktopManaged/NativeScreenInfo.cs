// Stand-in for the wall desktop SDK's native screen record (DGCDesktop), as the native API fills
// it for one wall screen: flags (bit 0 = master screen), rates, boot and screen order, and the
// offsets and sizes of the whole and of the visible screen.
using System.Runtime.InteropServices;

namespace SDK.DgcDesktopManaged.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct NativeScreenInfo
    {
        public uint Flags;
        public short RefreshRate;
        public short BitsPerPixel;
        public short BootOrder;
        public short ScreenOrder;
        public uint OffsetX;
        public uint OffsetY;
        public uint ResolutionX;
        public uint ResolutionY;
        public uint VisibleOffsetX;
        public uint VisibleOffsetY;
        public uint VisibleResolutionX;
        public uint VisibleResolutionY;
    }
}
