/*
 * Merges a partial REST archive settings object into a channel: each nullable request field that
 * has a value overwrites the matching channel property, and absent fields leave the channel
 * unchanged. Negative deepness values, and a max below the min, are rejected with
 * RestParsingException. Motion pre and post times are clamped into the RecordingLimits ranges, and
 * the record frame rate is raised to its minimum. Device archive flags are checked last against
 * DeviceCapabilities for the channel's device type. ToArchiveSettings works the other way,
 * building the REST view from the channel.
 */
using System;
using Gardalor.Config;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Rest.Exceptions;
using Gardalor.Rest.Constants;
using CommonTools.Base64;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RecordingLimits = EventUtilities.ArchiveConstants.RecordingLimits;

namespace AnalystConfiguration
{
    class ArchiveSettingsApplier : EventUtilities.ArchiveSettingsHandlerBase
    {
        /// <summary>
        /// Answers whether a device type supports device-side archives; it is consulted only after
        /// all fields are merged.
        /// </summary>
        readonly DeviceCapabilities validator;

        public ArchiveSettingsApplier(DeviceCapabilities validator)
        {
            this.validator = validator;
        }

        /// <summary>
        /// When restoring is true, the stream type is left untouched even if the request carries
        /// one; every other field is applied the same way in both modes. If a check fails, the
        /// method throws partway through, after the earlier fields have already been written.
        /// </summary>
        public void ApplyArchiveSettings(SecChannel channel, RestArchiveSettings src, Boolean restoring)
        {
            if (src.ArchivingDisabled.HasValue)
                channel.ArchiveEnabled = !src.ArchivingDisabled.Value;

            if (src.ArchivingMode.HasValue)
                channel.ArchiveMode = src.ArchivingMode.Value;

            if (!restoring && src.ArchivingVideoStreamType.HasValue)
                channel.ArchiveStreamType = src.ArchivingVideoStreamType.Value;

            if (src.ArchivingMinDeepnessInDays.HasValue)
            {
                double minDeep = src.ArchivingMinDeepnessInDays.Value;
                if (minDeep < 0)
                    throw new RestParsingException(String.Format("value of {0} ({1}) is smaller than 0", nameof(RestArchiveSettings.ArchivingMinDeepnessInDays), minDeep));
                channel.ArchiveMinDeepnessInDays = minDeep;
            }

            if (src.ArchivingMaxDeepnessInDays.HasValue)
            {
                double maxDeep = src.ArchivingMaxDeepnessInDays.Value;
                if (maxDeep < 0)
                    throw new RestParsingException(String.Format("value of {0} ({1}) is smaller than 0", nameof(RestArchiveSettings.ArchivingMaxDeepnessInDays), maxDeep));
                channel.ArchiveMaxDeepnessInDays = maxDeep;
            }

            // Runs after both writes, so it compares the merged values: a request sending only Min
            // 10 against a stored Max of 5 fails, while a stored Max of 0 is never compared.
            if ((src.ArchivingMinDeepnessInDays.HasValue) || (src.ArchivingMaxDeepnessInDays.HasValue))
            {
                if ((channel.ArchiveMaxDeepnessInDays > 0) && (channel.ArchiveMaxDeepnessInDays < channel.ArchiveMinDeepnessInDays))
                    throw new RestParsingException("value of ArchivingMaxDeepnessInDays is smaller than value of ArchivingMinDeepnessInDays");
            }

            if (src.ArchivingSoundDisabled.HasValue)
                channel.IsSoundRecOn = !src.ArchivingSoundDisabled.Value;

            if (src.PreMotionDetectionRecSecs.HasValue)
                channel.ArcPreMDRecTime = src.PreMotionDetectionRecSecs.Value;
            // Clamping runs even when the request omits the value, so an out-of-range time already
            // on the channel is pulled into range too.
            if (channel.ArcPreMDRecTime < RecordingLimits.MinPreMotionRecSecs)
                channel.ArcPreMDRecTime = RecordingLimits.MinPreMotionRecSecs;
            if (channel.ArcPreMDRecTime > RecordingLimits.MaxPreMotionRecSecs)
                channel.ArcPreMDRecTime = RecordingLimits.MaxPreMotionRecSecs;


            if (src.PostMotionDetectionRecSecs.HasValue)
                channel.ArcPostMDRecTime = src.PostMotionDetectionRecSecs.Value;
            if (channel.ArcPostMDRecTime < RecordingLimits.MinPostMotionRecSecs)
                channel.ArcPostMDRecTime = RecordingLimits.MinPostMotionRecSecs;
            if (channel.ArcPostMDRecTime > RecordingLimits.MaxPostMotionRecSecs)
                channel.ArcPostMDRecTime = RecordingLimits.MaxPostMotionRecSecs;

            if (src.LimitRecordFpsAndOnlyIndepFramesEnabled.HasValue)
                channel.ArcRecTempEnabled = src.LimitRecordFpsAndOnlyIndepFramesEnabled.Value;

            if (src.LimitedRecordFps.HasValue)
                channel.ArcRecTemp = src.LimitedRecordFps.Value;
            // Only a lower bound is enforced for the frame rate.
            if (channel.ArcRecTemp < RecordingLimits.MinRecordFps)
                channel.ArcRecTemp = RecordingLimits.MinRecordFps;

            if (src.DeviceArchiveEnabled.HasValue)
                channel.IsUseDeviceArchive = src.DeviceArchiveEnabled.Value;

            if (src.DeviceArchiveAutoSynchronizationEnabled.HasValue)
                channel.DeviceArchiveSynchronization = src.DeviceArchiveAutoSynchronizationEnabled.Value;

            validateSpecificFieldsDependOnDevice(channel, src);
        }

        void validateSpecificFieldsDependOnDevice(SecChannel channel, RestArchiveSettings src)
        {
            // Without device archive support, an explicit DeviceArchiveEnabled of true is an
            // error, but a synchronization flag, whether sent or stored, is cleared without an
            // error.
            if (!validator.IsDeviceArchiveSupported(channel.DevTypeId))
            {
                if (src.DeviceArchiveEnabled == true)
                    throw new RestParsingException("value of DeviceArchiveEnabled is incorrect");

                if (channel.DeviceArchiveSynchronization)
                    channel.DeviceArchiveSynchronization = false;
            }
        }


    
        /// <summary>The channel's archive settings as the REST channel description shows them.</summary>
        public Gardalor.ClientServer.Rest.Channels.JsonObjects.RestArchiveSettings ToArchiveSettings(SecChannel channel)
        {
            return new RequestProcessors.ArchiveSettingsMapper().ToRestArchiveSettings(channel);
        }
    }
}
