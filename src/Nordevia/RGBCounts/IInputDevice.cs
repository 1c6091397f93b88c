/*
 * One input device whose counters are looked up by name strings.
 */
using System.Collections.Generic;

namespace Nordevia.RGBCounts
{
    public interface IInputDevice
    {
        Dictionary<string, ICounter> Counters { get; }
    }
}
