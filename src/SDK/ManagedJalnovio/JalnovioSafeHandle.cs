namespace SDK.ManagedJalnovio
{
    using System;
    using SDK.Shared;

    /// <summary>
    /// Ties a native stream handle to the JalnovioManaged instance that opened it, so that disposing the
    /// handle closes the stream in the library.
    /// </summary>
    public class JalnovioSafeHandle : SdkSafeHandle
    {
        readonly JalnovioManaged jalnovioManagedCaptureApi;

        public JalnovioSafeHandle(JalnovioManaged captureApi)
        {
            jalnovioManagedCaptureApi = captureApi;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal needs the owning wrapper, because only it can call JALNOVIOClose.
            ValueGuards.ThrowIfNull(jalnovioManagedCaptureApi, "captureApi");
            GC.SuppressFinalize(this);
            // The native close runs before the base class releases the handle, while the pointer
            // is still valid.
            jalnovioManagedCaptureApi.Close(this);
            base.Dispose(disposing);
            ReleaseHandle();
        }
    }
}
