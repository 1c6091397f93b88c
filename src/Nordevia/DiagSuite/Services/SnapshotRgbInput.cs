/*
 * Stands in for a live RGB capture input inside a saved snapshot. It copies the input's name,
 * signal and capability flags into plain properties that the snapshot file can store. Signal is
 * rebuilt from the stored fields on each read. OpenCapture only writes a trace message and returns
 * null, because a snapshot has no capture device to open.
 */
using System;
using System.ComponentModel;
using Nordevia.DiagSuite.Utilities;
using SDK.RGBEasy;
using SDK.Shared.Rgb;

namespace Nordevia.DiagSuite.Services
{
    /// <see cref="RgbInput"/> that cannot open captures.
    [Serializable]
    public class SnapshotRgbInput : IRgbInput
    {
        #region Constructors

        /// <summary>Constructor.</summary>
        public SnapshotRgbInput()
        {
        }

        /// <summary>Constructor.</summary>
        /// <param name="other">Object to copy from.</param>
        public SnapshotRgbInput(IRgbInput other)
        {
            Name = other.Name;
            // The signal's type, capture width, capture height and refresh rate are stored as
            // separate properties. This lets Signal build an equal InputSignal from them later,
            // for example 1920, 1080 and 60 again.
            Type = other.Signal.Type;
            // The capability flags are get-only, so this constructor is the only place they are
            // given values. An instance made with the parameterless constructor reports false for
            // every flag.
            IsVgaCapable = other.IsVgaCapable;
            IsDviCapable = other.IsDviCapable;
            IsDualLinkDviCapable = other.IsDualLinkDviCapable;
            IsComponentCapable = other.IsComponentCapable;
            IsCompositeCapable = other.IsCompositeCapable;
            IsSVideoCapable = other.IsSVideoCapable;
            IsSdiCapable = other.IsSdiCapable;
            IsDisplayPortCapable = other.IsDisplayPortCapable;
            IsEqualisationSupported = other.IsEqualisationSupported;
            IsLinkRateSupported = other.IsLinkRateSupported;
            CaptureWidth = other.Signal.CaptureWidth;
            CaptureHeight = other.Signal.CaptureHeight;
            RefreshRate = other.Signal.RefreshRate;
        }

        #endregion

        #region Events

#pragma warning disable 67
        /// <inheritdoc />
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67

        #endregion

        #region Properties

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public InputSignal Signal => new InputSignal
        {
            Type = Type,
            CaptureWidth = CaptureWidth,
            CaptureHeight = CaptureHeight,
            RefreshRate = RefreshRate
        };

        /// <inheritdoc />
        public SignalType Type { get; set; }

        /// <inheritdoc />
        public bool IsVgaCapable { get; }

        /// <inheritdoc />
        public bool IsDviCapable { get; }

        /// <inheritdoc />
        public bool IsDualLinkDviCapable { get; }

        /// <inheritdoc />
        public bool IsComponentCapable { get; }

        /// <inheritdoc />
        public bool IsCompositeCapable { get; }

        /// <inheritdoc />
        public bool IsSVideoCapable { get; }

        /// <inheritdoc />
        public bool IsSdiCapable { get; }

        /// <inheritdoc />
        public bool IsDisplayPortCapable { get; }

        /// <inheritdoc />
        public bool IsEqualisationSupported { get; }

        /// <inheritdoc />
        public bool IsLinkRateSupported { get; }

        /// <inheritdoc />
        public int CaptureWidth { get; set; }

        /// <inheritdoc />
        public int CaptureHeight { get; set; }

        /// <inheritdoc />
        public float RefreshRate { get; set; }

        #endregion

        #region Methods

        /// <inheritdoc />
        /// <remarks>
        /// Always returns null - operation cannot be performed in a snapshot.
        /// </remarks>
        public IRgbCapture OpenCapture()
        {
            // This writes a trace message instead of throwing, so callers that open captures on
            // every input keep running. They must check for the null result.
            System.Diagnostics.Trace.WriteLine(
                $"{nameof(SnapshotRgbInput)}::{nameof(OpenCapture)} accessed - cannot be performed in a snapshot");
            
            return null;
        }

        #endregion
    }
}
