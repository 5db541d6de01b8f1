/*
 * Query settings are exposed as method pairs, where the call without an argument reads and the
 * call with one writes, and priority and limit may be null.
 */
using System;
using System.Collections.Generic;

namespace RequestProcessors
{
    internal interface IArchiveQuery
    {
        ICollection<MediaTrack> Channels();
        DateTime? StartTime();
        bool IsPaused();
        void IsPaused(bool value);
        uint? Priority();
        void Priority(uint? value);
        ushort? Limit();
        void Limit(ushort? value);
    }
}
