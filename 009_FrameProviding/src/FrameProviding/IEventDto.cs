/*
 * Event contract: an id used to remove duplicates and a timestamp used to prune by time.
 */
using System;
using System.Security.Cryptography;
using ExternalSystems.Common;

namespace FrameProviding
{
    public interface IEventDto
    {
        string GetEventId();
        DateTime GetTimestamp();
    }
}
