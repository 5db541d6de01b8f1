/*
 * Top-level REST settings object wrapping the channel settings.
 */
using System;

namespace QueueCounter.Common.Rest.Dto
{
    [Serializable]
    internal class RestPluginSettings
    {
        public QueueCounterRestChannelSettings ChannelSettings { get; set; }
    }
}
