/*
 * Contract supplying a timestamp as an entity key, and the current time.
 */
using System;
using SerializationMarkers;

namespace ColorTools
{
    public interface ITimestampSource
    {
        IEntityKey GetTimestamp();
        DateTime GetCurrentTime();
    }
}
