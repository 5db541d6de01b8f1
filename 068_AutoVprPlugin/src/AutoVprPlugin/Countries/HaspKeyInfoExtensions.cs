using AutoVPRSPlugin;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// What the feature catalogue and the recogniser read of a dongle: its serie in features.xml is the
    /// key's licence ("lic"), its module folder is chosen by the key's vendor.
    /// </summary>
    internal static class HaspKeyInfoExtensions
    {
        public static string GetSerieId(this HaspKeyInfo keyInfo) => keyInfo.GetLicense();

        public static string GetModuleFolder(this HaspKeyInfo keyInfo) => keyInfo.GetVendor();
    }

    /// <summary>
    /// The general settings' version when no SDK of the required version is installed.
    /// </summary>
    internal static class GeneralSettingsDefaults
    {
        internal class Provider
        {
            public static readonly Provider Instance = new Provider();

            public string GetVersion() => GeneralSettings.GetDefaultSettings().Version;
        }
    }
}
