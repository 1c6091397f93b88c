/*
 * Mirrors an SDK RGB input's current signal (type, capture size, refresh rate) and its connector
 * capability flags into a serializable object that raises PropertyChanged for bindings. The
 * wrapping constructor seeds the signal values through the property setters and copies the
 * capability flags straight into fields, then subscribes to the input's PropertyChanged. Whenever
 * the input reports a "Signal" change, the three signal properties are re-read, and each setter
 * notifies only when its value actually differs. Disposing removes that subscription, and the
 * input reference and the event are excluded from serialization, so a deserialized copy carries
 * only values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using SDK.RGBEasy;
using SDK.Shared.Rgb;

namespace Nordevia.DiagSuite.Services
{
    [Serializable]
    public class ProxyRgbInput : IDisposable, INotifyPropertyChanged
    {
         private bool isDisposed;
        [NonSerialized]
        private readonly IRgbInput _input;

        private SignalType _signalType;
        /// <summary>
        /// Starts at 0x0, so a first real resolution always counts as a change.
        /// </summary>
        private Size _signalResolution = new Size();
        private float _signalRefreshRate;
        private bool _isVgaCapable;
        private bool _isDviCapable;
        private bool _isDualLinkDviCapable;
        private bool _isComponentCapable;
        private bool _isCompositeCapable;
        private bool _isSVideoCapable;
        private bool _isSdiCapable;
        private bool _isDisplayPortCapable;
        private bool _isEqualisationSupported;
        private bool _isLinkRateSupported;

        /// <summary>
        /// Keeps the delegate and every subscriber object it references out of the serialized
        /// graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Leaves every value at its default with no input attached, so nothing ever refreshes this
        /// instance except direct property sets.
        /// </summary>
        public ProxyRgbInput()
        {
        }

        /// <summary>
        /// A null input throws at the first Signal read. The capability flags are copied once here
        /// and never refreshed later, because the change handler only tracks "Signal".
        /// </summary>
        public ProxyRgbInput(IRgbInput input)
        {
            _input = input;

            // Goes through the setters, but no one can have subscribed during construction, so
            // these notifications reach no handler.
            SignalType = _input.Signal.Type;
            SignalResolution = new Size(_input.Signal.CaptureWidth, _input.Signal.CaptureHeight);
            SignalRefreshRate = _input.Signal.RefreshRate;

            _isVgaCapable = input.IsVgaCapable;
            _isDviCapable = input.IsDviCapable;
            _isDualLinkDviCapable = input.IsDualLinkDviCapable;
            _isComponentCapable = input.IsComponentCapable;
            _isCompositeCapable = input.IsCompositeCapable;
            _isSVideoCapable = input.IsSVideoCapable;
            _isSdiCapable = input.IsSdiCapable;
            _isDisplayPortCapable = input.IsDisplayPortCapable;
            _isEqualisationSupported = input.IsEqualisationSupported;
            _isLinkRateSupported = input.IsLinkRateSupported;

            // The subscription makes the input hold a reference to this proxy, keeping it alive as
            // long as the input is; Dispose removes it.
            _input.PropertyChanged += OnPropertyChangedEvent;
        }

        ~ProxyRgbInput()
        {
            // Passes false so the finalizer only marks the instance disposed and does not touch
            // the other managed object.
            Dispose(false);
        }

        #region IDisposable methods

        public void Dispose()
        {
            // Once suppressed, the finalizer never runs, so this call is the single place the
            // unsubscription happens.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes Dispose idempotent: a second call returns here without touching the input
            // again.
            if (isDisposed)
            {
                return;
            }

            if (disposing && _input != null)
            {
                _input.PropertyChanged -= OnPropertyChangedEvent;
            }

            isDisposed = true;
        }

        #endregion

        /// <summary>
        /// Derived from SignalType with no field of its own, which is why the SignalType setter
        /// also raises "HasSignal".
        /// </summary>
        public bool HasSignal
        {
            get { return SignalType != SignalType.NoSignal; }
        }

        public SignalType SignalType
        {
            get { return _signalType; }
            set
            {
                // Skipping equal values avoids sending notifications for a signal update that
                // changed nothing.
                if (_signalType == value)
                {
                    return;
                }

                _signalType = value;
                OnPropertyChanged("SignalType");
                OnPropertyChanged("HasSignal");
            }
        }

        /// <summary>
        /// The capability setters are public and follow the same guard-then-notify pattern, though
        /// nothing in this class calls them.
        /// </summary>
        public bool IsVgaCapable
        {
            get { return _isVgaCapable; }
            set
            {
                if (_isVgaCapable == value)
                {
                    return;
                }

                _isVgaCapable = value;
                OnPropertyChanged("IsVgaCapable");
            }
        }

        public bool IsDviCapable
        {
            get { return _isDviCapable; }
            set
            {
                if (_isDviCapable == value)
                {
                    return;
                }

                _isDviCapable = value;
                OnPropertyChanged("IsDviCapable");
            }
        }

        public bool IsDualLinkDviCapable
        {
            get { return _isDualLinkDviCapable; }
            set
            {
                if (_isDualLinkDviCapable == value)
                {
                    return;
                }

                _isDualLinkDviCapable = value;
                OnPropertyChanged("IsDualLinkDviCapable");
            }
        }

        public bool IsComponentCapable
        {
            get { return _isComponentCapable; }
            set
            {
                if (_isComponentCapable == value)
                {
                    return;
                }

                _isComponentCapable = value;
                OnPropertyChanged("IsComponentCapable");
            }
        }

        public bool IsCompositeCapable
        {
            get { return _isCompositeCapable; }
            set
            {
                if (_isCompositeCapable == value)
                {
                    return;
                }

                _isCompositeCapable = value;
                OnPropertyChanged("IsCompositeCapable");
            }
        }

        public bool IsSVideoCapable
        {
            get { return _isSVideoCapable; }
            set
            {
                if (_isSVideoCapable == value)
                {
                    return;
                }

                _isSVideoCapable = value;
                OnPropertyChanged("IsSVideoCapable");
            }
        }

        public bool IsSdiCapable
        {
            get { return _isSdiCapable; }
            set
            {
                if (_isSdiCapable == value)
                {
                    return;
                }

                _isSdiCapable = value;
                OnPropertyChanged("IsSdiCapable");
            }
        }

        public bool IsDisplayPortCapable
        {
            get { return _isDisplayPortCapable; }
            set
            {
                if (_isDisplayPortCapable == value)
                {
                    return;
                }

                _isDisplayPortCapable = value;
                OnPropertyChanged("IsDisplayPortCapable");
            }
        }

        public bool IsEqualisationSupported
        {
            get { return _isEqualisationSupported; }
            set
            {
                if (_isEqualisationSupported == value)
                {
                    return;
                }

                _isEqualisationSupported = value;
                OnPropertyChanged("IsEqualisationSupported");
            }
        }

        public bool IsLinkRateSupported
        {
            get { return _isLinkRateSupported; }
            set
            {
                if (_isLinkRateSupported == value)
                {
                    return;
                }

                _isLinkRateSupported = value;
                OnPropertyChanged("IsLinkRateSupported");
            }
        }

        public Size SignalResolution
        {
            get { return _signalResolution; }
            set
            {
                // Compares width and height directly; for example, 1920x1080 replacing 1920x1080
                // raises nothing.
                if (_signalResolution.Width == value.Width && _signalResolution.Height == value.Height)
                {
                    return;
                }

                _signalResolution = value;
                OnPropertyChanged("SignalResolution");
            }
        }

        public float SignalRefreshRate
        {
            get { return _signalRefreshRate; }
            set
            {
                // Differences under 0.1 are ignored and measured against the stored value. For
                // example, with 60.0 stored, 60.05 is dropped, but a later 60.12 differs by 0.12
                // and replaces it.
                if (Math.Abs(_signalRefreshRate - value) < 0.1)
                {
                    return;
                }

                _signalRefreshRate = value;
                OnPropertyChanged("SignalRefreshRate");
            }
        }

        /// <summary>
        /// Other property names from the input, including capability changes, are ignored. All
        /// three signal values are re-read and each setter decides on its own, so one signal update
        /// can raise zero to four notifications (SignalType, HasSignal, SignalResolution,
        /// SignalRefreshRate) on the thread that raised the input's event.
        /// </summary>
        private void OnPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Signal")
            {
                SignalType = _input.Signal.Type;
                SignalResolution = new Size(_input.Signal.CaptureWidth, _input.Signal.CaptureHeight);
                SignalRefreshRate = _input.Signal.RefreshRate;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if
            // the last subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
