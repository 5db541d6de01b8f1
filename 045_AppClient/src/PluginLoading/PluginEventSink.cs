using System;
using Gardalor.RealTimeFrameProviding;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Where the events plug-ins raise enter the server's event flow.
    /// </summary>
    public delegate void PluginEventSink(Guid channelId, RawEvent rawEvent, bool alarm);
}
