/*
 * Bundles default general and channel settings with the list of allowed countries and raw settings
 * file lines.
 */
using System;
using System.Collections.Generic;
using Markers;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Настройки вместе со списком доступных стран
    /// </summary>
    [Serializable]
    [EventMarker]
    public class SettingsWithAllowedCountries
    {
        public List<CalvaraCountry> AllAllowedCountries;

        public string[] SettingsFileLines;

        public SettingsWithAllowedCountries()
        {
            GeneralSettings = AutoVPRSPlugin.GeneralSettings.GetDefaultSettings();
            ChannelSettings = AutoVPRSPlugin.ChannelSettings.GetDefaultSettings();
            // GetDefaultSettings leaves SettingsAssigned false. This call marks it true and passes
            // the other two completeness values through unchanged.
            ChannelSettings.SetAssignedSettings(true, ChannelSettings.RequiredSettingAssigned, ChannelSettings.MissedRequiredSettings);
        }

        public ChannelSettings ChannelSettings { get; set; }

        public GeneralSettings GeneralSettings { get; set; }
    }
}
