using System;

namespace Gardalor.Archiving
{
    /// <summary>Root kinds of events in the unified log; a group may be denied any set of them.</summary>
    [Flags]
    public enum EventRootTypes
    {
        None = 0,
        System = 1,
        User = 2,
        Channel = 4,
        Analytics = 8,
        External = 16
    }
}
