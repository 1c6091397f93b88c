/*
 * Sits between callers and INativeWrapper: every native call's error code goes through
 * ThrowIfError, and each raw device or counter pointer is wrapped in a safe handle created with
 * this instance. Initialise must run first: it stores the device count and sets IsLibraryLoaded,
 * which Dispose later checks to decide whether to uninitialise. Each per-handle method rejects an
 * invalid handle with ArgumentException before reaching the native layer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using Nordevia.RGBCounts.Native;
using SDK.Shared;

namespace Nordevia.RGBCounts
{
    public class RgbCountersManaged : IDisposable, IRgbCountersManaged
    {
        /// <summary>
        /// Capacity of the buffers used by GetName and GetString; the same value is passed to the
        /// native call as the buffer length.
        /// </summary>
        public const int MAX_STRING_SIZE = 255;

        private readonly INativeWrapper wrapper;
        private bool disposed = false;

        /// <summary>
        /// Written directly by Initialise's out argument and zero before that. DeviceCount casts it
        /// unchecked, so a value above int.MaxValue would come out negative.
        /// </summary>
        private uint deviceCount;

        public RgbCountersManaged(INativeWrapper nativeWrapper)
        {
            this.wrapper = nativeWrapper.ThrowIfNull(nameof(nativeWrapper));
        }

        ~RgbCountersManaged()
        {
            this.Dispose(false);
        }
      
        public string ComponentName => GetType().FullName;

        public bool IsLibraryLoaded { get; private set; }

        public int DeviceCount => (int)this.deviceCount;

        public void Initialise()
        {
            try
            {                
                // IsLibraryLoaded is set only if ThrowIfError returned without throwing.
                this.wrapper.Initialise(out this.deviceCount).ThrowIfError(this.ComponentName);
                this.IsLibraryLoaded = true;
            }
            catch(DllNotFoundException)
            {
                // The trace line is written, then the same exception is rethrown, keeping its
                // stack trace.
                Trace.WriteLine("RGBCounts Initialise - rgbcounts.dll not found.");
                throw;
            }
        }

        public DeviceSafeHandle OpenDevice(int deviceIdx, CounterSelection counters)
        {
            // The index is cast to uint, so -1 becomes 4294967295. The raw pointer is wrapped only
            // after Open has succeeded.
            this.wrapper.Open((uint)deviceIdx, out var deviceHandle, counters).ThrowIfError(ComponentName);

            var newHandle = new DeviceSafeHandle(this);
            newHandle.SetSafeHandle(deviceHandle);
            return newHandle;
        }     
        
        public void CloseDevice(DeviceSafeHandle deviceHandle)
        {
            deviceHandle.ThrowIfNull(nameof(deviceHandle));
            if (deviceHandle.IsInvalid)
            {
                throw new ArgumentException("Handle is invalid", nameof(deviceHandle));
            }

            // The pointer is read from the safe handle and passed to Close; the safe handle object
            // itself is left as it is.
            this.wrapper.Close(deviceHandle.DangerousGetHandle()).ThrowIfError(this.ComponentName);
        }

        public List<CounterSafeHandle> EnumerateCounters(DeviceSafeHandle deviceHandle, CounterSelection options)
        {
            deviceHandle.ThrowIfNull(nameof(deviceHandle));
            if (deviceHandle.IsInvalid)
            {
                throw new ArgumentException("Handle is invalid", nameof(deviceHandle));
            }

            var counters = new List<CounterSafeHandle>();

            // The native enumeration invokes this once per matching counter. Each call wraps the
            // pointer in a CounterSafeHandle owned by this instance and returns NO_ERROR; dev and
            // ctx are ignored.
            RgbCounterErrorCode Callback(IntPtr dev, IntPtr countHandle, IntPtr ctx)
            {
                var counterHandle = new CounterSafeHandle(this);
                counterHandle.SetSafeHandle(countHandle);

                counters.Add(counterHandle);

                return RgbCounterErrorCode.NO_ERROR;
            };

            // The returned list holds whatever the callbacks added. A device with no matching
            // counters gives an empty list, not null; a failed enumeration throws.
            this.wrapper.EnumerateCounts(deviceHandle.DangerousGetHandle(), options, Callback, IntPtr.Zero).ThrowIfError(ComponentName);

            return counters;
        }

        public string GetName(CounterSafeHandle counterHandle)
        {
            counterHandle.ThrowIfNull(nameof(counterHandle));
            if (counterHandle.IsInvalid)
            {
                throw new ArgumentException("Handle is invalid", nameof(counterHandle));
            }

            var nameBuilder = new StringBuilder(MAX_STRING_SIZE);
            // The builder's Capacity, 255 here, is the length the native side is told it may fill.
            this.wrapper.GetName(counterHandle.DangerousGetHandle(), nameBuilder, (uint)nameBuilder.Capacity).ThrowIfError(ComponentName);
            return nameBuilder.ToString();
        }

        public uint GetValue(CounterSafeHandle counterHandle     )
        {
            counterHandle.ThrowIfNull(nameof(counterHandle));
            if (counterHandle.IsInvalid)
            {
                throw new ArgumentException("Handle is invalid", nameof(counterHandle));
            }

            // The value arrives through the out parameter and is returned only if no error code
            // was reported.
            this.wrapper.GetValue(counterHandle.DangerousGetHandle(), out uint result).ThrowIfError(ComponentName);

            return result;
        }

        public string GetString(CounterSafeHandle counterHandle)
        {
            counterHandle.ThrowIfNull(nameof(counterHandle));
            if (counterHandle.IsInvalid)
            {
                throw new ArgumentException("Handle is invalid", nameof(counterHandle));
            }

            var textBuilder = new StringBuilder(MAX_STRING_SIZE);
            this.wrapper.GetString(counterHandle.DangerousGetHandle(), textBuilder, (uint)textBuilder.Capacity).ThrowIfError(ComponentName);
            return textBuilder.ToString();
        }

        public void SetFormat(CounterSafeHandle counterHandle, CounterFormatMode displayFormat)
        {
            counterHandle.ThrowIfNull(nameof(counterHandle));
            if (counterHandle.IsInvalid)
            {
                throw new ArgumentException("Handle is invalid", nameof(counterHandle));
            }

            // The format mode is passed through unchanged; whatever it does is decided by the
            // native side.
            this.wrapper.SetFormat(counterHandle.DangerousGetHandle(), displayFormat).ThrowIfError(ComponentName);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Uninitialise is called only if Initialise succeeded. If it throws, disposed stays false,
        /// so a later call tries again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (this.IsLibraryLoaded)
            {
                this.wrapper.Uninitialise().ThrowIfError(this.ComponentName);
            }

            this.disposed = true;
        }
    }
}
