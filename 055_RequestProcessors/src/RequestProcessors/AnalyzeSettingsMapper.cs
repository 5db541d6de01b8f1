/*
 * Converts a channel's analytics settings between configuration objects (SecChannel,
 * ChannelBindings) and RestAnalyzeSettings. ToRestAnalyzeSettings reads the channel, handing
 * motion detector details to MotionDetectorMapper and interactive search to
 * CreateInteractiveSearchSettings. ApplyToChannel writes back only the fields a request supplies,
 * in a fixed order in which later steps can override earlier ones, and it validates the
 * interactive search bounds as it goes. Both methods work on the passed objects in place; the
 * mapper keeps no state beyond the injected motion detector mapper.
 */
using ServerIds = ServerCore.ServerIds;
using FdModes = Logging.FdModes;
namespace RequestProcessors
{
    using System;

    using Gardalor.Config;
    using Gardalor.ClientServer.Rest.Channels.JsonObjects;
    using Gardalor.Rest.Exceptions;

    using ServerCore;

    public class AnalyzeSettingsMapper
    {
        /// <summary>
        /// Parsed into a Guid to name the analyst entry that is removed when the motion detector is
        /// switched off.
        /// </summary>
        const string MotionIndexatorUuid = "3FD6A594-8795-44F9-B1E1-8D53112E518C";

        readonly MotionDetectorMapper _configMapper;

        public AnalyzeSettingsMapper(MotionDetectorMapper configMapper)
        {
            _configMapper = configMapper;
        }

        /// <summary>
        /// Builds the REST view from the current configuration, filling every nullable flag from
        /// the channel.
        /// </summary>
        public RestAnalyzeSettings ToRestAnalyzeSettings(SecChannel channel,
                                                         ChannelBindings bindings)
        {
            // A channel bound to the default analytics server reports
            // IsUseRemoteVideoAnalyticsServer as true; Guid.Empty or any other server id reports
            // false.
            var videoAnalyticsServerId = bindings.VideoAnalyticsServerId;

            var analyze = new RestAnalyzeSettings
            {
                MotionDetectorEnabled = channel.IsMotionDetectorEnabled,
                MotionDetectorSettings = _configMapper.CreateMotionDetectorSettings(channel),
                AnalyzeStreamType = channel.AnalyseStreamType,
                FaceDetectorEnabled = channel.IsFaceDetectorEnabled,
                FaceDetectorMode = (FdModes)channel.LegacyFaceDetectorMode,
                InteractiveSearchEnabled = channel.IsInteractiveSearchEnabled,
                InteractiveSearchSettings = CreateInteractiveSearchSettings(channel),
                IsUseRemoteVideoAnalyticsServer = videoAnalyticsServerId == ServerIds.DefaultVAServerId
            };

            return analyze;
        }

        /// <summary>
        /// Applies only fields that have a value or are non-null, leaving the rest of the channel
        /// as it is. Steps run in this order: motion detector flag, motion detector settings,
        /// stream type, interactive search, analytics binding. Example: MotionDetectorEnabled false
        /// together with IndexatorEnabled true first turns the detector and indexator off and
        /// removes the analyst. ApplyInteractiveSearchSettings then turns both back on, but the
        /// analyst entry stays removed.
        /// </summary>
        public void ApplyToChannel(SecChannel channel,
                                   ChannelBindings bindings,
                                   RestAnalyzeSettings jsonAnalyzeSettings,
                                   bool isMergeChannelsSettings)
        {
            if (jsonAnalyzeSettings.MotionDetectorEnabled.HasValue)
            {
                channel.IsMotionDetectorEnabled = jsonAnalyzeSettings.MotionDetectorEnabled.Value;
                if (!channel.IsMotionDetectorEnabled)
                {
                    // если выключается детектор то должен стать выключен интерактивный поиск
                    // Выключаем сначала контроллер
                    channel.IsIndexatorEnabled = false;
                    // Удаляем анализатор
                    var analystId = new Guid(MotionIndexatorUuid);
                    channel.AnalystsSettings.Remove(analystId);
                    // Убираем Id из AttachedAnalysts
                    channel.AttachedAnalysts.Remove(analystId);
                }
            }

            if (jsonAnalyzeSettings.MotionDetectorSettings != null)
            {
                _configMapper.ApplyMotionDetectorSettings(channel, jsonAnalyzeSettings.MotionDetectorSettings);
            }

            // When channel settings are being merged, the stream type is left untouched even if
            // the request carries one.
            if (!isMergeChannelsSettings && jsonAnalyzeSettings.AnalyzeStreamType.HasValue)
            {
                channel.AnalyseStreamType = jsonAnalyzeSettings.AnalyzeStreamType.Value;
            }

            if (jsonAnalyzeSettings.InteractiveSearchSettings != null)
            {
                ApplyInteractiveSearchSettings(channel, jsonAnalyzeSettings.InteractiveSearchSettings);
            }

            // This applies only while the analytics feature switch is on. False clears the binding
            // to Guid.Empty, so a channel bound to another server reads back false and loses that
            // binding if the value is sent back.
            if (AnalyticsFeatureSwitch.IsEnabled() && jsonAnalyzeSettings.IsUseRemoteVideoAnalyticsServer.HasValue)
            {
                // Передавая  IsUseRemoteVideoAnalyticsServer  = true, устанавливаем базового дефолт ВА.
                bindings.VideoAnalyticsServerId = jsonAnalyzeSettings.IsUseRemoteVideoAnalyticsServer == true
                                                      ? ServerIds.DefaultVAServerId
                                                      : Guid.Empty;
            }
        }

        /// <summary>
        /// Sets the indexator options field by field. A bound outside 0 to 1 throws
        /// RestParsingException, and any writes already made by this call or by ApplyToChannel stay
        /// on the channel. Example: IndexatorMaxObjWidth 0.5 with IndexatorMaxObjHeight 1.5 stores
        /// the width, then throws.
        /// </summary>
        void ApplyInteractiveSearchSettings(SecChannel channel, RestInteractiveSearchSettings jsonInteractiveSearchSettings)
        {
            if (jsonInteractiveSearchSettings.IndexatorEnabled.HasValue)
            {
                channel.IsIndexatorEnabled = jsonInteractiveSearchSettings.IndexatorEnabled.Value;
                if (channel.IsIndexatorEnabled)
                {
                    // если индексатор включен то необходимо включить детектор
                    channel.IsMotionDetectorEnabled = true;
                }
            }

            if (jsonInteractiveSearchSettings.IndexatorMaxObjWidth.HasValue)
            {
                var maxIxObjWidth = jsonInteractiveSearchSettings.IndexatorMaxObjWidth.Value;
                // Both ends of the range are allowed: 0 and 1 pass, while -0.1 or 1.01 throw.
                if (maxIxObjWidth < 0F || maxIxObjWidth > 1F)
                    throw new RestParsingException("value of indexatorMaxObjWidth should be in interval from 0 to 1");
                channel.MaxIxObjWidth = maxIxObjWidth;
            }

            if (jsonInteractiveSearchSettings.IndexatorMaxObjHeight.HasValue)
            {
                var maxIxObjHeight = jsonInteractiveSearchSettings.IndexatorMaxObjHeight.Value;
                if (maxIxObjHeight < 0F || maxIxObjHeight > 1F)
                    throw new RestParsingException("value of indexatorMaxObjHeight should be in interval from 0 to 1");

                channel.MaxIxObjHeight = maxIxObjHeight;
            }
            if (jsonInteractiveSearchSettings.IndexatorMinObjWidth.HasValue)
            {
                var minIxObjWidth = jsonInteractiveSearchSettings.IndexatorMinObjWidth.Value;
                if (minIxObjWidth < 0F || minIxObjWidth > 1F)
                    throw new RestParsingException("value of indexatorMinObjWidth should be in interval from 0 to 1");

                channel.MinIxObjWidth = minIxObjWidth;
            }
            if (jsonInteractiveSearchSettings.IndexatorMinObjHeight.HasValue)
            {
                var minIxObjHeight = jsonInteractiveSearchSettings.IndexatorMinObjHeight.Value;
                if (minIxObjHeight < 0F || minIxObjHeight > 1F)
                    throw new RestParsingException("value of indexatorMinObjHeight should be in interval from 0 to 1");

                channel.MinIxObjHeight = minIxObjHeight;
            }
        }

        /// <summary>
        /// Copies the indexator flag and the four size bounds straight from the channel.
        /// </summary>
        RestInteractiveSearchSettings CreateInteractiveSearchSettings(SecChannel channel)
        {
            return new RestInteractiveSearchSettings
                   {
                       IndexatorEnabled = channel.IsIndexatorEnabled,
                       IndexatorProportionsEnabled = false,
                       IndexatorMinObjWidth = channel.MinIxObjWidth,
                       IndexatorMinObjHeight = channel.MinIxObjHeight,
                       IndexatorMaxObjWidth = channel.MaxIxObjWidth,
                       IndexatorMaxObjHeight = channel.MaxIxObjHeight
                   };
        }
    }
}
