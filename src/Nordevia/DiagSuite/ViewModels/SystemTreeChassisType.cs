/*
 * Chassis layouts for the system tree; the factory sets Micro for six-slot chassis.
 */
using System;

using Nordevia.DiagSuite.Validation;

namespace Nordevia.DiagSuite.ViewModels
{
    [Serializable]
    public enum SystemTreeChassisType
    {
        Default,
        Micro,
    }
}
