/*
 * Builds the per-channel recognition settings and saves them to the channel settings file.
 * SetChannelSettings starts from the incoming settings, or from defaults. It fills the country
 * list by upgrading a legacy UsedCountries list, or else from the templates config. It then
 * records feature ids and a fast-mode flag from the feature catalog, drops countries whose feature
 * is unavailable, sets the dynamic timing values and serializes the result. Two other methods read
 * and overwrite the same file as raw lines, and LoadGeneralSettings takes its version from the
 * installed SDK when one is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoVPRSPlugin;
using AutoVPRSPlugin.Core.Settings;
using PlateRecognition.Common;
using PlateRecognition.Server.Calvara.Features.FeatureXml;

namespace AutoVprPlugin.Countries
{
    internal static class ChannelSettingsLoader
    {
        public static ChannelSettings SetChannelSettings(object data)
        {
            var settings = ChannelSettings.GetDefaultSettings();
            try
            {
                // When data is null or not a ChannelSettings, the default object is processed
                // instead.
                var channelSettings = data as ChannelSettings ?? settings;
                // The templates config is consulted only when there is no legacy UsedCountries
                // list to upgrade.
                if (!UpgradeCountriesSettings(channelSettings))
                {
                    ApplyConfigCountries(channelSettings);
                }
                // ApplyFeatures must run before the next two steps, because filtering reads
                // AvailableFeatures and the dynamic defaults read ModuleEnableFastMode.
                var features = FeatureCatalog.GetFeatures();
                ApplyFeatures(channelSettings, features);
                FilterAvailableCountries(channelSettings);
                ApplyDynamicDefaults(ref channelSettings);
                AppHost.SettingsSerializer.Serialize(ref channelSettings, PluginPaths.ChannelSettingsPath);
            }
            catch (Exception exc)
            {
                // A failure at any step skips the remaining steps, including the save, and is only
                // logged.
                AppHost.Services.Logger.Error(exc, "SetChannelSettings");
            }
            return settings;
        }
        /// <summary>
        /// Returns null if the file cannot be read, so callers must check for it.
        /// </summary>
        public static string[] ReadServerSettingsLines()
        {
            try {
                return File.ReadAllLines(PluginPaths.ChannelSettingsPath);
            }
            catch (Exception exc3)
            {
                AppHost.Services.Logger.Error(exc3, "Autoplate Complete server settings file reading error");
            }
            return null;
        }
        private static void ApplyDynamicDefaults(ref ChannelSettings settings)
        {
            // These two values are fixed regardless of the incoming settings.
            settings.DynamicDurationWithoutAccess = 2000000L;
            settings.DynamicOutputFrameCount = 6u;
            // Fast mode lowers the comparable time maximum from 400000 to 80000.
            settings.DynamicComparableTimeMax = (long)((settings.ModuleEnableFastMode == true) ? 80000 : 400000);
        }
        public static GeneralSettings LoadGeneralSettings(out bool ssolve_vrsModule)
        {
            ssolve_vrsModule = false;
            var version = GeneralSettingsDefaults.Provider.Instance.GetVersion();
            // The out flag becomes true only on this path; otherwise the provider's default
            // version is kept.
            if (PluginPaths.IsRequiredSdkVersionInstalled())
            {
                version = PluginPaths.ReadInstalledSdkVersion();
                ssolve_vrsModule = true;
            }
            GeneralSettings generalSettings = GeneralSettings.GetDefaultSettings();
            generalSettings.Version = version;
            return generalSettings;
        }
        /// <summary>
        /// Replaces the whole file with the given lines; any exception is logged and not rethrown.
        /// </summary>
        public static void SaveServerSettingsFile(SettingsFileContent data)
        {
            try
            {
                var configContent = data.FileLines;
                File.WriteAllLines(PluginPaths.ChannelSettingsPath, configContent);
            }
            catch (Exception exc2)
            {
                AppHost.Services.Logger.Error(exc2, "Plate Recognition Complete: save settings file error");
            }
        }
        /// <summary>
        /// Returns false when there is nothing to upgrade, which lets the caller fall back to the
        /// config countries.
        /// </summary>
        private static bool UpgradeCountriesSettings(ChannelSettings settings)
        {
            if (settings.UsedCountries == null)
            {
                return false;
            }

            var usedCountries = settings.UsedCountries;
            // Both lists are cleared first, so the saved settings no longer carry the legacy list.
            settings.UsedCountries = null;
            settings.AutoVPRSCountries = null;
            var list = new List<AutoVPRSCountry>();
            var text = "";
            foreach (var source in usedCountries)
            {
                try
                {
                    var autoTemplates = source.AutoTemplates;
                    // Entries without templates are skipped and are left out of the log text.
                    if (!autoTemplates.Any())
                    {
                        continue;
                    }
                    var countryNumber = source.CountryNumber;
                    // The template numbers are joined without separators, so country 7 with
                    // templates 1 and 2 logs as "7(templates:12) ".
                    var text2 = autoTemplates.Aggregate("", (string i, int j) => i + j);
                    text += $"{countryNumber}(templates:{text2}) ";
                    var item = AutoVprsResolver.ResolveAutoVprsCountry(autoTemplates);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one entry is logged, and the remaining entries are still
                    // processed.
                    AppHost.Services.Logger.Warn("UpgradeCountriesSettings" + ex);
                }
            }
            var list2 = new List<string>();
            foreach (var item2 in list)
            {
                var collection = item2.GetLoadTemplateStrings();
                list2.AddRange(collection);
            }
            var text3 = string.Join(" ", list2);
            AppHost.Services.Logger.Info("Upgrade UsedCountries: " + text + Environment.NewLine + "Upgraded AutoVPRSCountries: " + text3);
            settings.AutoVPRSCountries = list;
            // Returns true even when no country resolved, so an empty list is kept and the config
            // is not loaded.
            return true;
        }
        private static void ApplyConfigCountries(ChannelSettings settings)
        {
            // Settings already marked as config-based are left untouched.
            if (settings.UseConfCountrySettings)
            {
                return;
            }
            settings.UseConfCountrySettings = false;
            settings.AutoVPRSCountries = null;
            PluginTemplatesConfig config = PluginTemplatesReader.LoadConfig();
            // A missing config or country list leaves AutoVPRSCountries null, and filtering then
            // skips it.
            if (config == null) return;
            List<CalvaraXmlFeatureCountry> countries = config.Countries;
            if (countries == null) return;
            var list = new List<AutoVPRSCountry>();
            foreach (CalvaraXmlFeatureCountry calvaraXmlFeatureCountry in countries)
            {
                try
                {
                    AutoVPRSCountry autoVPRSCountry = AutoVprsResolver.ResolveAutoVprsCountry(FeatureCountryExtensions.GetAllowedPlateTypes(calvaraXmlFeatureCountry));
                    if (autoVPRSCountry != null)
                    {
                        list.Add(autoVPRSCountry);
                    }
                }
                catch (Exception ex)
                {
                    AppHost.Services.Logger.Warn("fewfregf regre" + ex);
                }
            }
            settings.AutoVPRSCountries = list;
            // The flag is true only when at least one country resolved, so later runs on the saved
            // settings skip this reload.
            settings.UseConfCountrySettings = list.Any();
        }
        private static void FilterAvailableCountries(ChannelSettings settings)
        {
            var autoVPRSCountries = settings.AutoVPRSCountries;
            if (autoVPRSCountries == null) return;
            var availableFeatures = settings.AvailableFeatures;
            // Keeps a country only if its FeatureId is among the catalog ids, so with
            // AvailableFeatures {3, 5} a country with FeatureId 4 is dropped.
            var list = autoVPRSCountries.Where(
                    autoVprsCountry => availableFeatures.Contains(autoVprsCountry.FeatureId))
                .ToList();
            settings.AutoVPRSCountries = list;
        }
        private static void ApplyFeatures(ChannelSettings settings, IReadOnlyList<CalvaraXmlFeature> features)
        {
            // Non-numeric ids become -1; the projection runs when ToList is called.
            IEnumerable<int> source = features.Select(feature => feature.GetNumericId());
            // Only the first feature that has a channels app sub-feature decides the flag; with no
            // such feature the flag is false.
            var flag = (from feature in features
                where feature.HasAnyAppFeature()
                select feature.GetMaxAppValue() == 25).FirstOrDefault();
            settings.ModuleEnableFastMode = flag;
            settings.AvailableFeatures = source.ToList();
        }
    }
}
