using Localization;

namespace LocalizedResources
{
    public static class ChannelStrings
    {
        /// <summary>
        /// Labels added to a channel's name for its video and sound streams.
        /// </summary>
        public static class ChannelLabels
        {
            public static string GetVideoLabel() => LocalizationStore.GetInstance().GetString("Archive.ChannelLabels.Video");

            public static string GetAudioLabel() => LocalizationStore.GetInstance().GetString("Archive.ChannelLabels.Audio");
        }
    }
}
