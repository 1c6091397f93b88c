using System;

namespace Nordevia.PCIConfig
{
    /// <summary>
    /// A decoded address or I/O port range from a base address register or a bridge window.
    /// </summary>
    [Serializable]
    public class MemoryRange<T>
    {
        public MemoryRangeType Type { get; private set; }
        public T Start { get; private set; }
        public T End { get; private set; }

        public MemoryRange(MemoryRangeType type, T start, T end)
        {
            Type = type;
            Start = start;
            End = end;
        }
    }
}
