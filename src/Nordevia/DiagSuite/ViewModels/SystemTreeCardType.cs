/*
 * Card categories for the system tree, chosen by the factory from the slot type.
 */
using System;

using Nordevia.DiagSuite.Validation;

namespace Nordevia.DiagSuite.ViewModels
{
    [Serializable]
    public enum SystemTreeCardType
    {
        Input,
        Output,
        JALNOVIO,
        Link,
        Other,
    }
}
