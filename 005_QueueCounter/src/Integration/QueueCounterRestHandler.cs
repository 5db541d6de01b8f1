/*
 * Converts a channel's plugin configuration to and from the REST DTO form with the injected
 * serializer. Serializing falls back to default settings when the configuration holds none.
 * Deserializing builds a new configuration from the posted zones, or keeps the current zones when
 * the JSON gives none, and validates the result before returning it.
 */
using PluginContracts;
using QueueCounter.Common;
using QueueCounter.Common.Rest.Dto;

namespace QueueCounter.Integration
{
    public class QueueCounterRestHandler
    {
        private readonly IRestSerializer _converter;
        private readonly ChannelSettingsValidator _validator;

        public QueueCounterRestHandler(IRestSerializer converter)
        {
            _converter = converter;
            _validator = new ChannelSettingsValidator();
        }

        public string SerializeSettings(PluginConfiguration settings)
        {
            QueueCounter.Common.Rest.Dto.RestPluginSettings dto = new QueueCounter.Common.Rest.Dto.RestPluginSettings();
            // A missing Settings object, or one of another type, yields the one-default-zone
            // settings instead of failing.
            QueueCounter.Common.ChannelSpecificSettings pluginSettings =
                settings.Settings as ChannelSpecificSettings ?? ChannelSpecificSettings.GetDefaultSettings();
            dto.ChannelSettings = new QueueCounter.Common.Rest.Dto.QueueCounterRestChannelSettings
            {
                DetectionZones = pluginSettings.DetectionZones
            };
            return _converter.Serialize(dto);
        }

        public PluginConfiguration DeserializeSettings(string json, PluginConfiguration currentSettings)
        {
            PluginConfiguration newSettings = new PluginConfiguration();
            QueueCounter.Common.Rest.Dto.RestPluginSettings restSettings =
                _converter.Deserialize<QueueCounter.Common.Rest.Dto.RestPluginSettings>(json);
            ChannelSpecificSettings baseSettings = currentSettings.Settings as ChannelSpecificSettings ??
                                                   ChannelSpecificSettings.GetDefaultSettings();
            // A null DTO, channel settings or zone list each fall back to the current zones. An
            // empty list does not fall back, so it reaches the validator and fails the count
            // check.
            ChannelSpecificSettings settings =
                new ChannelSpecificSettings(restSettings?.ChannelSettings?.DetectionZones ?? baseSettings.DetectionZones);
            // Validation throws before newSettings is assigned, so invalid input never returns a
            // configuration, and currentSettings is left unchanged.
            _validator.Validate(settings);
            newSettings.Settings = settings;
            return newSettings;
        }
    }
}
