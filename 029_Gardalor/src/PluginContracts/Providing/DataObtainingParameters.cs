using System;

namespace MelteRo.Providing
{
    /// <summary>
    /// The channel an analyst works on and the analyst's settings for it.
    /// </summary>
    public class DataObtainingParameters
    {
        public DataObtainingParameters(Guid channelId, object settings)
        {
            ChannelId = channelId;
            Settings = settings;
        }

        public Guid ChannelId { get; }

        public object Settings { get; }
    }
}
