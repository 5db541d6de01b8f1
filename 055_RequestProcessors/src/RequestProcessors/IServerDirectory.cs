/*
 * Directory of a server and its channels: it gives channel ids, each channel's name, index and
 * URLs, and the server id, host and display names and online state. It also checks a server name
 * against a resource id.
 */
using System;
using System.Collections.Generic;
using Logging;

namespace RequestProcessors
{
    public interface IServerDirectory : IAnalyticsLifecycle
    {
        IEnumerable<Guid> GetChannelIds();
        string GetChannelName(Guid guid);
        int GetChannelIndex(Guid guid);
        Guid GetServerId();
        bool HasServerName(string parResourceID);
        bool IsOnline();
        string GetHostName();
        string GetDisplayName();
        Gardalor.ClientServer.ServerUrls GetServerUrls(Guid camGuid);
    }
}
