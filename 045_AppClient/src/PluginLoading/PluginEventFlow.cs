using System;
using Abstractions;
using AppServices;
using Gardalor.RealTimeFrameProviding;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Where plug-in events enter the server's event flow: each is logged and handed to the
    /// server's event relays (archive event database, clients' event streams) that subscribe.
    /// </summary>
    public class PluginEventFlow
    {
        private readonly ComponentLogger _log = Logger.GetLogger("Plugins");

        public event PluginEventSink Raised;

        public void Raise(Guid channelId, RawEvent rawEvent, bool alarm)
        {
            _log.Info($"Plug-in event {rawEvent.GetType().Name} on channel {channelId}{(alarm ? " (alarm)" : "")}");
            Raised?.Invoke(channelId, rawEvent, alarm);
        }
    }
}
