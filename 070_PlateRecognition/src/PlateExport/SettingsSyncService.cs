/*
 * Converts plugin settings to a JSON payload and back through the given RestClient. Only the
 * channel DbId crosses in either direction. PostSettings falls back to default channel settings
 * and sends just the DbId. GetSettings builds a new result from the previous settings or defaults,
 * applies a DbId from the JSON if present, and runs the validator before returning.
 */
using Markers;
using PlateRecognition.Rest.Dto;
using AutoVPRSPlugin;

namespace PlateExport
{
    public class SettingsSyncService
    {
        readonly RestClient _restClient;
        readonly DbIdValidator _dbIdValidator;

        public SettingsSyncService(RestClient restClientCalvaraPlateRecognition)
        {
            _restClient = restClientCalvaraPlateRecognition;
            _dbIdValidator = new DbIdValidator();
        }

        public string PostSettings(PluginSettingsResult postSettingsAction)
        {
            // If ChannelSettings is null or of another type, the DbId comes from the default
            // settings instead.
            var channelSettings = postSettingsAction.ChannelSettings as ChannelSettings ??
                                  ChannelSettings.GetDefaultSettings();

            RestCalvaraPlateRecognitionSettings restSettings = new RestCalvaraPlateRecognitionSettings()
            {
                ChannelSettings = new RestCalvaraPlateChannelSettings()
                {
                    DbId = channelSettings.DbId,
                }
            };
            return _restClient.Serialize(restSettings);
        }
        
        public PluginSettingsResult GetSettings(string json, PluginSettingsResult oldSettingsAction)
        {
            var newActionSettings = new PluginSettingsResult();

            RestCalvaraPlateRecognitionSettings restSettings =
                _restClient.Deserialize<RestCalvaraPlateRecognitionSettings>(json);

            // The earlier GeneralSettings instance is reused as is, so the old and new results
            // share the same object.
            var newGeneralSettings = oldSettingsAction.GeneralSettings as GeneralSettings ?? GeneralSettings.GetDefaultSettings();
            newActionSettings.GeneralSettings = newGeneralSettings;
            var newChannelSettings = new ChannelSettings(oldSettingsAction.ChannelSettings as ChannelSettings ?? ChannelSettings.GetDefaultSettings());

            // A missing or null DbId in the JSON keeps the earlier DbId rather than clearing it.
            if (restSettings.ChannelSettings?.DbId != null)
                newChannelSettings.DbId = restSettings.ChannelSettings.DbId;

            // Validation runs on the merged settings, after the DbId has been applied.
            _dbIdValidator.ValidateDbId(newChannelSettings);
            newActionSettings.ChannelSettings = newChannelSettings;
            return newActionSettings;
        }
    }
}
