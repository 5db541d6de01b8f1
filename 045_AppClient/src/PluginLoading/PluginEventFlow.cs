using System;
using System.Linq;
using Abstractions;
using AppServices;
using Gardalor.RealTimeFrameProviding;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Where plug-in events enter the server's event flow: each is logged (with the values of its own
    /// properties) and handed to the server's event entry (045 ServerApplication subscribes: the
    /// channel's event receiver, the archive's event database, clients' event queues).
    /// </summary>
    public class PluginEventFlow
    {
        private readonly ComponentLogger _log = Logger.GetLogger("Plugins");

        public event PluginEventSink Raised;

        public void Raise(Guid channelId, RawEvent rawEvent, bool alarm)
        {
            var values = rawEvent.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly)
                .Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + Convert.ToString(p.GetValue(rawEvent), System.Globalization.CultureInfo.InvariantCulture));
            _log.Info($"Plug-in event {rawEvent.GetType().Name} on channel {channelId}{(alarm ? " (alarm)" : "")}: {string.Join("; ", values)}");
            Raised?.Invoke(channelId, rawEvent, alarm);
        }
    }
}
