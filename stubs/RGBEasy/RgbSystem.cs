// Stand-in for the capture SDK's native RGB system (the RGBEasy library shipped with the capture
// card driver). On a machine without that driver the library is absent: Initialise throws
// DllNotFoundException, which ServiceBundle catches, and the program runs without capture inputs.
using System;
using System.Collections.Generic;

namespace SDK.RGBEasy
{
    public class RgbSystem : IRgbSystem
    {
        public List<IRgbInput> Inputs { get; } = new List<IRgbInput>();

        public void Initialise()
        {
            throw new DllNotFoundException("RGBSystem: the capture driver's native library is not installed.");
        }
    }
}
