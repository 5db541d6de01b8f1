/*
 * Combinable bit flags naming fire debug categories; None has no bits set.
 */
using System;

namespace SmokeFireDetector.Server.Utils
{
    [Flags]
    internal enum FireDebugFlag
    {
        None = 0,
        Colors = 1,
        Temporal = 2,
        Spatial = 4,
        Fire = 8,
        Rect = 16
    }
}
