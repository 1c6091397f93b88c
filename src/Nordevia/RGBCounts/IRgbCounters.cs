/*
 * Top-level contract: a list of input devices plus an Initialise step.
 */
using System.Collections.Generic;

namespace Nordevia.RGBCounts
{
    public interface IRgbCounters
    {
        List<IInputDevice> Devices { get; }

        void Initialise();
    }
}
