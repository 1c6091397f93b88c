/*
 * Root of the hardware tree, holding a chassis list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace Nordevia.DiagSuite.Models
{
    [Serializable]
    public class HardwareTreeModel
    {
        public List<ChassisModel> Chassis { get; } = new List<ChassisModel>();
    }
}
