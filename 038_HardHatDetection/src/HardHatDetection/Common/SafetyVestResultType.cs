/*
 * Outcome of the safety vest check; Undefined is the default-state value.
 */
using System;

namespace HardHatDetection.Common
{
    [Serializable]
    public enum SafetyVestResultType
    {
        Undefined,
        WithVest,
        WithoutVest
    }
}
