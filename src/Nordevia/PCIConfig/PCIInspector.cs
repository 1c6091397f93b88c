/*
 * Keeps a cached list of PCI entries built by a one-time scan. Initialise loads a vendor-name
 * database from an XML file, falling back to an empty default configuration if loading fails. It
 * then enumerates the bus through PCIBusEnumerable while the driver helpers are initialised, and
 * caches every entry produced. Devices and GetEntry throw until Initialise has completed, and a
 * second Initialise throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Nordevia.DiagSuite.Utilities;
using System.Diagnostics;

namespace Nordevia.PCIConfig
{
    public partial class PCIInspector : IPCIInspector
    {
        #region Private Fields
        private Boolean m_IsInitialised;
        private PCIConfig.DeviceDatabase.VendorConfiguration m_NameDatabase;
        private string _vendorsFilePath;
        private List<PCIEntry> _pciEntries;
        #endregion

        #region Properties
        public virtual Boolean IsInitialised
        {
            get
            {
                return m_IsInitialised;
            }
            set
            {
                m_IsInitialised = value;
            }
        }

        public virtual PCIConfig.DeviceDatabase.VendorConfiguration NameDatabase
        {
            get
            {
                return m_NameDatabase;
            }

            set
            {
                m_NameDatabase = value;
            }
        }


        #endregion
        #region Constructors

        public PCIInspector(string vendorsFilePath)
        {
            _vendorsFilePath = vendorsFilePath;
        }
        #endregion

        #region Methods

        public virtual void Initialise()
        {
            if (IsInitialised)
                throw new InvalidOperationException("PCI config library cannot be initialised more than once");

            try
            {
                // Any failure to read or deserialize the file is traced and replaced by an empty
                // configuration, so initialisation continues without the names.
                NameDatabase = XmlSerializationUtilities.FromFile<PCIConfig.DeviceDatabase.VendorConfiguration>(_vendorsFilePath);
            }
            catch (Exception error)
            {
                Trace.WriteLine("Could not loda the vendor config file. Falling back to defaults: " + error);
                NameDatabase = new PCIConfig.DeviceDatabase.VendorConfiguration();
            }

            // The driver helpers must be initialised before enumerating, because enumeration reads
            // configuration space through them. If enumeration throws, they are still released and
            // IsInitialised stays false.
            DriverHelpers.Initialise();
            try
            {
                // A new list is created on each attempt, so a call that threw earlier leaves no
                // stale entries when Initialise is called again.
                _pciEntries = new List<PCIEntry>();
                PCIBusEnumerable enumerable = new PCIBusEnumerable(this);

                // The foreach disposes the enumerator when the loop ends, before the helpers are
                // released in the finally block.
                foreach (PCIEntry record in enumerable)
                {
                    _pciEntries.Add(record);
                }
            }
            finally
            {
                DriverHelpers.UnInitialise();
            }

            IsInitialised = true;
        }

        public virtual IEnumerable<PCIEntry> Devices
        {
            get
            {
                if (!IsInitialised)
                    throw new InvalidOperationException("PCI config library has not been initialised. PCIInspector.Initialise() mut be called prior to this call");

                // The cached list itself is returned rather than a copy, so every call yields the
                // same instance.
                return _pciEntries;
            }
        }

        /// <summary>
        /// Performs a linear search over the cached entries and returns null when none is at that
        /// bus, device and function. Note that the arguments are ordered bus, device, func.
        /// </summary>
        public virtual PCIEntry GetEntry(UInt32 bus, UInt32 device, UInt32 func)
        {
            if(!IsInitialised)
                throw new InvalidOperationException("PCI config library has not been initialised. PCIInspector.Initialise() mut be called prior to this call");

            foreach(PCIEntry entry in Devices)
            {
                if(entry.Bus == bus && entry.Device == device && entry.Function == func)
                {
                    return entry;
                }
            }
            return null;
        }
        #endregion
    }
}
