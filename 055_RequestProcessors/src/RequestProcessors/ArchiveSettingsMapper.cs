/*
 * Reads a channel's archive settings into RestArchiveSettings; the mapper holds no state and
 * converts in this one direction only.
 */
namespace RequestProcessors
{
    using Gardalor.Config;
    using Gardalor.ClientServer.Rest.Channels.JsonObjects;

    public class ArchiveSettingsMapper
    {
        /// <summary>
        /// Two flags are inverted on the way out: ArchiveEnabled true becomes ArchivingDisabled
        /// false, and IsSoundRecOn false becomes ArchivingSoundDisabled true. ArchiveStreamType
        /// still fills the obsolete ArchivingVideoStreamType.
        /// </summary>
        public RestArchiveSettings ToRestArchiveSettings(SecChannel channel)
        {
            return new RestArchiveSettings
                   {
                       ArchivingDisabled = !channel.ArchiveEnabled,
                       ArchivingMode = channel.ArchiveMode,
                       ArchivingVideoStreamType = channel.ArchiveStreamType,
                       ArchivingMinDeepnessInDays = channel.ArchiveMinDeepnessInDays,
                       ArchivingMaxDeepnessInDays = channel.ArchiveMaxDeepnessInDays,
                       ArchivingSoundDisabled = !channel.IsSoundRecOn,
                       PreMotionDetectionRecSecs = channel.ArcPreMDRecTime,
                       PostMotionDetectionRecSecs = channel.ArcPostMDRecTime,
                       LimitRecordFpsAndOnlyIndepFramesEnabled = channel.ArcRecTempEnabled,
                       LimitedRecordFps = channel.ArcRecTemp,
                       DeviceArchiveEnabled = channel.IsUseDeviceArchive,
                       DeviceArchiveAutoSynchronizationEnabled = channel.DeviceArchiveSynchronization
                   };
        }
    }
}
