// Stand-in for the wall desktop SDK's native API (DGCDesktop, shipped with the wall display
// driver), which tells which Windows screens are wall outputs and describes the screens of each.
// On a machine without that driver the library is absent: every call throws
// DllNotFoundException, so DgcDesktop.Initialise fails at Load and ServiceBundle catches it.
using System;
using SDK.DgcDesktopManaged.Native;

namespace SDK.DgcDesktopManaged
{
    public class DgcDesktopManaged
    {
        public void Load() => throw Absent();

        public bool IsNordeviaDisplay(string deviceName) => throw Absent();

        public void SetActiveWall(string deviceName) => throw Absent();

        public int GetNumberOfNordeviaScreens() => throw Absent();

        public NativeScreenInfo GetNordeviaScreenInformation(uint screenIndex) => throw Absent();

        private static Exception Absent() => new DllNotFoundException("DGCDesktop: the display driver's native library is not installed.");
    }
}
