/*
 * Exposes the PCI entries gathered through an inspector as an enumerable sequence. Each call to
 * GetEnumerator creates a new nested enumerator bound to that inspector, so separate foreach loops
 * keep separate positions. The enumerator tracks a bus, device and function position together with
 * the last entry it produced. Construction and Reset both put the position back at zero and clear
 * the current entry.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Nordevia.PCIConfig
{
    public partial class PCIBusEnumerable : IEnumerable<PCIEntry>
    {
        #region Private Fields
        private PCIInspector _inspector;
        #endregion
        #region Constructors

        public PCIBusEnumerable(PCIInspector inspector)
        {
            _inspector = inspector;
        }
        #endregion
        #region Methods
        public IEnumerator<PCIEntry> GetEnumerator()
        {
            return new PCIBusEnumerator(_inspector);
        }

        /// <summary>
        /// The non-generic interface method goes through this virtual method, so a subclass that
        /// overrides it changes what non-generic callers receive. By default it returns the same
        /// generic enumerator.
        /// </summary>
        public virtual IEnumerator GetEnumeratorBase()
        {
            return this.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumeratorBase();
        }
        #endregion
        #region Private Classes
        private partial class PCIBusEnumerator : IEnumerator<PCIEntry>
        {
            #region Private Fields
            private PCIInspector _inspector;
            private PCIEntry _current;
            /// <summary>
            /// Bus, device and function together form the scan position; all three start at zero.
            /// </summary>
            private UInt32 _device;
            private UInt32 _bus;
            private UInt32 _func;
            #endregion
            #region Properties
            #region IEnumerator
            public virtual PCIEntry Current
            {
                get
                {
                    return _current;
                }
            }
            Object IEnumerator.Current
            {
                get
                {
                    return _current;
                }
            }
            #endregion
            #endregion
            #region Methods
            #region IDisposable
            /// <summary>
            /// Nothing is held here, so Dispose does no more than suppress finalization.
            /// </summary>
            protected virtual void Dispose(Boolean disposing)
            {
            }
            #endregion

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            #region IEnumerator

            public virtual void Reset()
            {
                // With _current cleared, both Current properties return null until the position
                // moves again.
                _current = null;
                _device = 0;
                _bus = 0;
                _func = 0;
            }

            #endregion
            #endregion
            #region Constructors

            internal PCIBusEnumerator(PCIInspector inspector)
            {
                _inspector = inspector;
                _current = null;
                _device = 0;
                _bus = 0;
                _func = 0;
            }
            #endregion
        }
        #endregion
    }
}
