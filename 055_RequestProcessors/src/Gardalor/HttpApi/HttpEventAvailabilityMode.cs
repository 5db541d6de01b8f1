/*
 * Flags for where an HTTP event is available, so RealTime | SpecialArchive combines to 3.
 */
using System;

namespace Gardalor.HttpApi
{
    [Serializable]
    [Flags]
    public enum HttpEventAvailabilityMode
    {
        Undefined = 0,
        RealTime = 1,
        SpecialArchive = 2
    }
}
