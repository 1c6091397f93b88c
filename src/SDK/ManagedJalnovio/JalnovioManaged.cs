/*
 * Wraps the native sqxeasy.dll calls in managed methods and turns any nonzero result code into a
 * JalnovioComponentException through ThrowIfError, with this class's full name as the sender. Load
 * must succeed first: it stores the library handle in LibraryHandle, which Dispose later hands to
 * JALNOVIOFree. OpenStream returns a JalnovioSafeHandle tied to this instance. The per-stream
 * methods reject a null handle, pass its raw pointer to the library, and cast unsigned results to
 * int or, for SetCaching, the input to uint.
 */
namespace SDK.ManagedJalnovio
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Security.Policy;

    using SDK.ManagedJalnovio.Native;
    using SDK.Shared;

    /// <summary>
    /// JALNOVIO Wrapper class
    /// </summary>
    public sealed class JalnovioManaged : IDisposable
    {
        #region Properties

        public SdkSafeHandle LibraryHandle { get; set; }

        public string ComponentName
        {
            get
            {
                // The full type name is the sender given to every ThrowIfError here, so exceptions
                // report SDK.ManagedJalnovio.JalnovioManaged.
                return GetType().FullName;
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
        }

        public void Load()
        {
            try
            {
                IntPtr libraryHandle;
                // A failed load throws before any handle wrapper is made.
                NativeJalnovioWrapper.JALNOVIOLoad(out libraryHandle).ThrowIfError(ComponentName);
                LibraryHandle = new SdkSafeHandle();
                LibraryHandle.SetSafeHandle(libraryHandle);
            }
            catch (DllNotFoundException ex)
            {
                // Only a missing DLL is caught; a JalnovioComponentException from a failed load
                // passes through unchanged.
                Trace.WriteLine("JalnovioManaged::Load - sqxeasy.dll not found.");
                // The original exception is kept as the inner exception, so its details stay
                // available.
                throw new DllNotFoundException("sqxeasy.dll not found", ex);
            }
        }

        public JalnovioDeviceTypes GetDeviceTypes()
        {
            JalnovioDeviceTypes _eDeviceType;
            NativeJalnovioWrapper.JALNOVIOGetDeviceTypes(out _eDeviceType).ThrowIfError(ComponentName);
            return _eDeviceType;
        }

        /// <summary>
        /// Opens with JalnovioDeviceTypes.Auto and passes the address text to the library as a UTF-16
        /// string.
        /// </summary>
        public JalnovioSafeHandle OpenStream(Url url)
        {
            ValueGuards.ThrowIfNull(url, "url");
            IntPtr _hHandle;

            // The stream handle wrapper is created only after the open succeeds, so a failed open
            // leaves nothing to close.
            NativeJalnovioWrapper.JALNOVIOOpen(JalnovioDeviceTypes.Auto, url.Value, out _hHandle).ThrowIfError(ComponentName);
            // Passing this instance lets the handle close its stream through Close when it is
            // disposed, so this wrapper must stay usable while any handle it opened is alive.
            var handle = new JalnovioSafeHandle(this);
            handle.SetSafeHandle(_hHandle);

            return handle;
        }

        public void Close(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");
            // A JalnovioSafeHandle calls this method from its own Dispose; only the raw pointer is
            // passed, and the wrapper object itself is not released here.
            NativeJalnovioWrapper.JALNOVIOClose(handle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Starts data streaming.
        /// </summary>
        public void Play(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");
            NativeJalnovioWrapper.JALNOVIOStart(handle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Pauses data streaming.
        /// </summary>
        public void Stop(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");
            NativeJalnovioWrapper.JALNOVIOStop(handle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }

        public Size GetResolution(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            uint _nWidth;
            uint _nHeight;
            NativeJalnovioWrapper.JALNOVIOGetResolution(handle.DangerousGetHandle(), out _nWidth, out _nHeight).ThrowIfError(ComponentName);

            // Size takes int values, so the unsigned width and height are cast; for example, 1920
            // by 1080 comes through unchanged.
            return new Size((int)_nWidth, (int)_nHeight);
        }

        public void SetErrorCallback(JalnovioSafeHandle handle, Delegates.JalnovioErrorCallback callback)
        {
            ValueGuards.ThrowIfNull(handle, "handle");
            ValueGuards.ThrowIfNull(callback, "callback");

            // User data is always IntPtr.Zero, so the callback's third argument carries nothing.
            // The caller has to keep the delegate referenced while native code may call it,
            // because the marshalled function pointer does not keep the delegate from being
            // collected.
            NativeJalnovioWrapper.JALNOVIOSetErrorFn(handle.DangerousGetHandle(), callback, IntPtr.Zero).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Sets the window where the JALNOVIO stream will be displayed.
        /// </summary>
        public void SetWindow(JalnovioSafeHandle handle, IntPtr windowHandle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");
            // The window handle is not checked and is passed to the library as is.
            NativeJalnovioWrapper.JALNOVIOSetWindow(handle.DangerousGetHandle(), windowHandle).ThrowIfError(ComponentName);
        }

        public int GetRenderRate(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            uint _nRenderRate;
            NativeJalnovioWrapper.JALNOVIOGetRenderRate(handle.DangerousGetHandle(), out _nRenderRate).ThrowIfError(ComponentName);
            return (int)_nRenderRate;
        }

        public int GetCachingMinimum(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            uint _nCachingMinimum;
            NativeJalnovioWrapper.JALNOVIOGetCachingMinimum(handle.DangerousGetHandle(), out _nCachingMinimum).ThrowIfError(ComponentName);

            return (int)_nCachingMinimum;
        }

        public int GetCachingMaximum(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            uint _nCachingMaximum;
            NativeJalnovioWrapper.JALNOVIOGetCachingMaximum(handle.DangerousGetHandle(), out _nCachingMaximum).ThrowIfError(ComponentName);

            return (int)_nCachingMaximum;
        }

        public int GetCachingDefault(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            uint _nCachingDefault;
            NativeJalnovioWrapper.JALNOVIOGetCachingDefault(handle.DangerousGetHandle(), out _nCachingDefault).ThrowIfError(ComponentName);

            return (int)_nCachingDefault;
        }

        public int GetCaching(JalnovioSafeHandle handle)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            uint _nCaching;
            NativeJalnovioWrapper.JALNOVIOGetCaching(handle.DangerousGetHandle(), out _nCaching).ThrowIfError(ComponentName);

            return (int)_nCaching;
        }

        public void SetCaching(JalnovioSafeHandle handle, int caching)
        {
            ValueGuards.ThrowIfNull(handle, "handle");

            // The cast reinterprets the bits, so a negative value reaches the library as a large
            // number; for example, -1 becomes 4294967295.
            NativeJalnovioWrapper.JALNOVIOSetCaching(handle.DangerousGetHandle(), (uint)caching).ThrowIfError(ComponentName);
        }

        private void Dispose(bool disposing)
        {
            // This guard throws if Load never succeeded, because LibraryHandle is set only after a
            // successful load.
            ValueGuards.ThrowIfNull(LibraryHandle, "LibraryHandle");
            // Only the library handle is freed here; streams opened by OpenStream are closed
            // through their own handles.
            NativeJalnovioWrapper.JALNOVIOFree(LibraryHandle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }
    }
}
