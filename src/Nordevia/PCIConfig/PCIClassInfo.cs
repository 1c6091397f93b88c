using System;
using System.Runtime.Serialization;

namespace Nordevia.PCIConfig
{
    /// <summary>
    /// The class and subclass codes of a function. Display, multimedia and bridge functions get
    /// their own subclass, which names the subclass code.
    /// </summary>
    [Serializable]
    [KnownType(typeof(PCIDisplayClassInfo))]
    [KnownType(typeof(PCIMultimediaClassInfo))]
    [KnownType(typeof(PCIBridgeClassInfo))]
    public class PCIClassInfo
    {
        public PCIClass Class { get; private set; }
        public UInt32 SubClassCode { get; private set; }

        /// <summary>
        /// Internal, so instances come only from FromClassCode and the subclasses below.
        /// </summary>
        internal PCIClassInfo(PCIClass pciClass, UInt32 subClassCode)
        {
            Class = pciClass;
            SubClassCode = subClassCode;
        }

        internal static PCIClassInfo FromClassCode(UInt32 classCode, UInt32 subClassCode)
        {
            // A class code with no named PCIClass member still gets a base instance holding the
            // raw number.
            switch ((PCIClass)classCode)
            {
                case PCIClass.Display:
                    return new PCIDisplayClassInfo(subClassCode);
                case PCIClass.Multimedia:
                    return new PCIMultimediaClassInfo(subClassCode);
                case PCIClass.Bridge:
                    return new PCIBridgeClassInfo(subClassCode);
                default:
                    return new PCIClassInfo((PCIClass)classCode, subClassCode);
            }
        }
    }
    [Serializable]
    public class PCIDisplayClassInfo : PCIClassInfo
    {
        /// <summary>
        /// The cast keeps subclass codes that have no named member, so SubClass can hold an unnamed
        /// value.
        /// </summary>
        public PCIDisplaySubClass SubClass { get { return (PCIDisplaySubClass)SubClassCode; } }

        internal PCIDisplayClassInfo(UInt32 subClassCode) : base(PCIClass.Display, subClassCode)
        {
        }
    }
    [Serializable]
    public class PCIMultimediaClassInfo : PCIClassInfo
    {
        public PCIMultimediaSubClass SubClass { get { return (PCIMultimediaSubClass)SubClassCode; } }

        internal PCIMultimediaClassInfo(UInt32 subClassCode) : base(PCIClass.Multimedia, subClassCode)
        {
        }
    }
    [Serializable]
    public class PCIBridgeClassInfo : PCIClassInfo
    {
        public PCIBridgeSubClass SubClass { get { return (PCIBridgeSubClass)SubClassCode; } }

        internal PCIBridgeClassInfo(UInt32 subClassCode) : base(PCIClass.Bridge, subClassCode)
        {
        }
    }
}
