/*
 * Three-way answer to a diagnostic check, with Unknown for a check that could not be decided.
 */
using System;

namespace Nordevia.DiagSuite.Diagnostics
{
    [Serializable]
    public enum CheckResult
    {
        Yes,
        No,
        Unknown
    }
}
