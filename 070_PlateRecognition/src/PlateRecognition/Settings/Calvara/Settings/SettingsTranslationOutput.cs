/*
 * Serializable, event-marked output that carries settings with allowed countries plus two flags,
 * set once in the constructor and exposed read-only. Every field is marked OptionalField, so
 * serialized data that lacks one of them still deserializes, with that field left null or false.
 */
using System;
using System.Runtime.Serialization;
using Markers;

namespace PlateRecognition.Settings.Calvara.Settings
{
    [Serializable]
    [EventMarker]
    public class SettingsTranslationOutput
    {
        [OptionalField]
        private AutoVPRSPlugin.SettingsWithAllowedCountries _settings;

        [OptionalField]
        private bool _isLoadedKey;

        [OptionalField]
        private bool _isInstalledSdk;

        public SettingsTranslationOutput(AutoVPRSPlugin.SettingsWithAllowedCountries settings, bool isLoadedKey, bool isInstalledSdk)
        {
            _settings = settings;
            _isLoadedKey = isLoadedKey;
            _isInstalledSdk = isInstalledSdk;
        }

        public AutoVPRSPlugin.SettingsWithAllowedCountries Settings => _settings;
        public bool IsLoadedKey => _isLoadedKey;
        public bool IsInstalledSdk => _isInstalledSdk;
    }
}
