/*
 * Converts face recognition plugin settings to and from their REST JSON form. SerializeSettings
 * flattens the general database settings and the channel settings into one REST object. It falls
 * back to fresh or default settings when the server object holds none of the expected type.
 * DeserializeSettings performs a partial update in which each value left null in the body keeps
 * the current server value. The detection delay is translated from seconds back to a preset, and
 * the new channel settings are saved through the settings store before a new PluginSettings is
 * returned.
 */
using System.Windows;
using FaceRecognition.Server.Rest.JsonObjects;
using FaceRecognition.Settings;
using ArchiveQueries;

namespace FaceStorage
{
    public class FaceSettingsMapper
    {
        /// <summary>
        /// Used only for its Serialize and Deserialize calls.
        /// </summary>
        private readonly ConfigurationStore _jsonObjectConverter;
        /// <summary>
        /// Translates in both directions between the stored detection-interval preset and the
        /// seconds value exposed over REST.
        /// </summary>
        private readonly FaceTimePresetMap _delayBetweenSameDetectionsConverter;
        private readonly ZoneMapValidator _zoneConverter;
        private readonly Diagnostics2.SettingsStore _channelSettingsKeeper;

        public FaceSettingsMapper(ConfigurationStore jsonObjectConverter)
        {
            _jsonObjectConverter = jsonObjectConverter;
            _delayBetweenSameDetectionsConverter = new FaceTimePresetMap();
            _zoneConverter = new ZoneMapValidator();
            _channelSettingsKeeper = new Diagnostics2.SettingsStore();
        }


        public string SerializeSettings(PluginSettings serverObject)
        {
            // A missing or differently typed GeneralSettings is replaced by a newly constructed
            // instance rather than causing a null dereference below.
            var frGeneralSettings = serverObject.GeneralSettings as GeneralSettings ?? new GeneralSettings();
            var commonSettings = new RestFaceRecognitionGeneralSettings
            {
                DatabaseSettings = new RestDatabaseSettings
                {
                    IsDedicated = frGeneralSettings.IsDedicated,
                    IpAddress = frGeneralSettings.IpAddress,
                    Port = frGeneralSettings.Port,
                    OsType = frGeneralSettings.OSType,
                    User = frGeneralSettings.User,
                    Password = frGeneralSettings.Password
                }
            };

            // Channel settings fall back to CompleteFaceChannelSettings.GetDefaultSettings in the
            // same way.
            var frSettings = serverObject.ChannelSettings as CompleteFaceChannelSettings ?? CompleteFaceChannelSettings.GetDefaultSettings();
            // The stored value is a preset, not a duration, so it is converted to seconds for the
            // REST object.
            var delay = _delayBetweenSameDetectionsConverter.GetSecondsForPreset(frSettings.TimeBetweenDetections);
            var settings = new RestFaceRecognitionChannelSettings
            {
                DelayBetweenSameDetectionsSeconds = delay,
                FaceDetectorSenstivity = frSettings.FaceDetectorSenstivity,
                UnknownFaceThreshold = frSettings.UnknownFaceThreshold,
                MinObjectSize = frSettings.MinObjectSize,
                MaxObjectSize = frSettings.MaxObjectSize,
                DetectionMap = frSettings.Zone.Map,
                DbId = frSettings.DbId,
                RecognizeCoveredFaces = frSettings.RecognizeCoveredFaces,
                RecognizeRotatedFaces = frSettings.RecognizeRotatedFaces
            };

            var result = new RestCompleteFaceRecognitionSettings
            {
                GeneralSettings = commonSettings,
                ChannelSettings = settings
            };

            return _jsonObjectConverter.Serialize(result);
        }

        public PluginSettings DeserializeSettings(string body, PluginSettings serverObject)
        {
            // The body may be partial; any property it omits is left null and resolved against the
            // current settings below.
            var restObject = _jsonObjectConverter.Deserialize<RestCompleteFaceRecognitionSettings>(body);
            var generalSettings = serverObject.GeneralSettings as GeneralSettings ?? new GeneralSettings();
            var restSettings = restObject.GeneralSettings;

            var convertedGeneralSettings = new GeneralSettings
            {
                IsDedicated = restSettings?.DatabaseSettings?.IsDedicated ?? generalSettings.IsDedicated,
                IpAddress = restSettings?.DatabaseSettings?.IpAddress ?? generalSettings.IpAddress,
                Port = restSettings?.DatabaseSettings?.Port ?? generalSettings.Port,
                OSType = restSettings?.DatabaseSettings?.OsType ?? generalSettings.OSType,
                User = restSettings?.DatabaseSettings?.User ?? generalSettings.User,
                Password = restSettings?.DatabaseSettings?.Password ?? generalSettings.Password,
            };
            var channelSettings = serverObject.ChannelSettings as CompleteFaceChannelSettings ?? CompleteFaceChannelSettings.GetDefaultSettings();
            var restChannelSettings = restObject.ChannelSettings;

            var minObjectSize = restChannelSettings.MinObjectSize ?? channelSettings.MinObjectSize;
            var maxObjectSize = restChannelSettings.MaxObjectSize ?? channelSettings.MaxObjectSize;
            // When BuildZone returns null, the current zone is kept.
            var zone = _zoneConverter.BuildZone(restChannelSettings.DetectionMap) ?? channelSettings.Zone;
            var threshold = restChannelSettings.UnknownFaceThreshold ?? channelSettings.UnknownFaceThreshold;
            var sensitive = restChannelSettings.FaceDetectorSenstivity ?? channelSettings.FaceDetectorSenstivity;
            // Seconds from the body go back through the preset map. The stored interval is
            // therefore the preset GetPresetForSeconds picks for that number, not the exact
            // seconds sent.
            var time = (restChannelSettings.DelayBetweenSameDetectionsSeconds != null)
                ? _delayBetweenSameDetectionsConverter.GetPresetForSeconds(restChannelSettings.DelayBetweenSameDetectionsSeconds.Value)
                : channelSettings.TimeBetweenDetections;
            var frId = restChannelSettings.DbId ?? channelSettings.DbId;
            // These two fall back to the current values when left out of the body.
            var recognizeCoveredFaces = restChannelSettings.RecognizeCoveredFaces ?? channelSettings.RecognizeCoveredFaces;
            var recognizeRotatedFaces = restChannelSettings.RecognizeRotatedFaces ?? channelSettings.RecognizeRotatedFaces;
          
            // MinTrajLenForAnalyse is not part of the REST object and is always carried over from
            // the current channel settings.
            var convertedFaceSettings = new CompleteFaceChannelSettings(minObjectSize,
                maxObjectSize,
                zone,
                threshold,
                channelSettings.MinTrajLenForAnalyse,
                sensitive,
                time,
                frId,
                recognizeCoveredFaces,
                recognizeRotatedFaces);

            // Saving is a side effect of deserializing and happens before the caller receives the
            // result.
            _channelSettingsKeeper.SaveChannelSettings(convertedFaceSettings);

            // A new PluginSettings is returned and serverObject itself is not reassigned. For
            // example, a body setting only MinObjectSize to 40 yields that size, with the other
            // REST-exposed values taken from the current settings, provided BuildZone returns null
            // for the absent map.
            return new PluginSettings
            {
                GeneralSettings = convertedGeneralSettings,
                ChannelSettings = convertedFaceSettings
            };
        }
    }
}
