using System;
using System.Runtime.InteropServices;

namespace SDK.Shared
{
    /// <summary>
    /// Holds one native handle. The native object is closed by the layer that opened it (the
    /// subclasses' Dispose); releasing here only forgets the pointer, so it may run more than once.
    /// </summary>
    public class SdkSafeHandle : SafeHandle
    {
        public SdkSafeHandle()
            : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid => handle == IntPtr.Zero || handle == new IntPtr(-1);

        public void SetSafeHandle(IntPtr nativeHandle)
        {
            SetHandle(nativeHandle);
        }

        protected override bool ReleaseHandle()
        {
            handle = IntPtr.Zero;
            return true;
        }
    }
}
