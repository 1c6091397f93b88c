namespace SDK.ManagedJalnovio.Native
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds the callback signature that the native library invokes when an error happens.
    /// </summary>
    public class Delegates
    {
        /// <summary>
        /// Error callback function signature.
        /// </summary>
        /// <param name="jalnovioOpenCaptureHandle">Capture handle.</param>
        /// <param name="jalnovioErrorCode">Error code.</param>
        /// <param name="userData">User supplied data.</param>
        public delegate void JalnovioErrorCallback(IntPtr jalnovioOpenCaptureHandle, JalnovioErrorCode jalnovioErrorCode, IntPtr userData);
    }

    /// <summary>
    /// Declares the entry points of sqxeasy.dll. Every call returns a JalnovioErrorCode, where zero
    /// means success.
    /// </summary>
    internal class NativeJalnovioWrapper
    {
        #region Constants and Fields

        /// <summary>
        /// This name is resolved through the normal DLL search order when the first call is made,
        /// which is why Load can throw DllNotFoundException.
        /// </summary>
        private const string DllLocation = "sqxeasy.dll";

        #endregion

        #region Methods

        /// <summary>
        /// Loads a Jalnovio Library.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOLoad(out IntPtr jalnovioLibraryHandle);

        /// <summary>
        /// Frees or Unloads a Jalnovio Library.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOFree(IntPtr jalnovioLibraryHandle);

        /// <summary>
        /// Returns the supported device types.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetDeviceTypes(out JalnovioDeviceTypes deviceTypes);

        /// <summary>
        /// Create an JALNOVIO capture instance.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Unicode)]
        internal static extern JalnovioErrorCode JALNOVIOOpen(JalnovioDeviceTypes deviceType, string url, out IntPtr jalnovioOpenCaptureHandle);

        /// <summary>
        /// Deletes an JALNOVIO capture instance.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOClose(IntPtr jalnovioOpenCaptureHandle);

        /// <summary>
        /// Starts data streaming.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOStart(IntPtr jalnovioOpenCaptureHandle);

        /// <summary>
        /// Pauses data streaming.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOStop(IntPtr jalnovioOpenCaptureHandle);

        /// <summary>
        /// Provides the resolution of the current video clip.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetResolution(IntPtr jalnovioOpenCaptureHandle, out uint width, out uint height);

        /// <summary>
        /// Sets the error callback which will be passed any runtime errors that may occur.
        /// </summary>
        /// <remarks>
        /// This allows the developer to specify a custom callback for error reporting.
        /// Provide the name of a function that takes three parameters.
        /// 1. A handle to the Jalnovio instance, this is the same handle you passed to JALNOVIOOpen.
        /// 2. The error code.
        /// 3. The user data.
        /// </remarks>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOSetErrorFn(IntPtr jalnovioOpenCaptureHandle, Delegates.JalnovioErrorCallback jalnovioErrorCallback, IntPtr userData);

        /// <summary>
        /// Set the HWND to display the video on.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOSetWindow(IntPtr jalnovioOpenCaptureHandle, IntPtr windowHandle);

        /// <summary>
        /// Provides the frame rendering rate of the current video clip.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetRenderRate(IntPtr jalnovioOpenCaptureHandle, out uint renderRate);

        /// <summary>
        /// Provides the minimum cache level of the Jalnovio instance.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetCachingMinimum(IntPtr jalnovioOpenCaptureHandle, out uint cachingMinimum);

        /// <summary>
        /// Provides the maximum cache level of the Jalnovio instance.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetCachingMaximum(IntPtr jalnovioOpenCaptureHandle, out uint cachingMaximum);

        /// <summary>
        /// Provides the default cache level of the Jalnovio instance.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetCachingDefault(IntPtr jalnovioOpenCaptureHandle, out uint cachingDefault);

        /// <summary>
        /// Provides the cache level currently set on the Jalnovio instance.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOGetCaching(IntPtr jalnovioOpenCaptureHandle, out uint caching);

        /// <summary>
        /// Changes the cache level of the Jalnovio instance to the specified value.
        /// </summary>
        [DllImport(NativeJalnovioWrapper.DllLocation, CharSet = CharSet.Auto)]
        internal static extern JalnovioErrorCode JALNOVIOSetCaching(IntPtr jalnovioOpenCaptureHandle, uint caching);

        #endregion
    }
}
