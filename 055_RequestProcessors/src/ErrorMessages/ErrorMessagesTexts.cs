using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using Localization;

// The server's message texts, read from the language files (008 LocalizationStore) by key.
// The obfuscated accessors read the key of their own name; the language files give no text for
// those, so they show the key.
namespace ErrorMessages
{
    public static class Localizer
    {
        public static CultureTexts CurrentCulture { get; } = new CultureTexts();
    }

    public class CultureTexts
    {
        private static string T(string key) => LocalizationStore.GetInstance().GetString("Server.Status." + key);

        public string StatusServer() => T("Server");
        public string StatusAgeliSystemStatus() => T("SystemStatus");
        public string StatusAgeliVersion() => T("Version");
        public string DateTimeServerTime() => T("ServerTime");
    }

    public static class ServerNames
    {
        public static string GetDefaultServerName() => LocalizationStore.GetInstance().GetString("Server.DefaultServerName");
    }

    public static class LocalizationManager
    {
        public static LocalizationStore GetCurrent() => LocalizationStore.GetInstance();
    }

    public static class LocalizationProvider
    {
        public static LocalizationStore GetInstance() => LocalizationStore.GetInstance();
    }

    public static class EnumConverter
    {
        /// <summary>The localized name of an enum value (key Enum.Type.Value), else its name.</summary>
        public static string ConvertToString(Enum value)
        {
            var key = "Enum." + value.GetType().Name + "." + value;
            var text = LocalizationStore.GetInstance().GetString(key);
            return text == key ? value.ToString() : text;
        }
    }

    public static class ErrorMessages
    {
        private static string T(string key) => LocalizationStore.GetInstance().GetString("Server.Errors." + key);

        public static string ConfigurationNotFound() => T("ConfigurationNotFound");
        public static string GetNotAllowedText() => T("NotAllowed");
        public static string MsgNotEnoughRightsToExecuteCommand() => T("NotEnoughRightsToExecuteCommand");
        public static string EiZozuempRT() => T("EiZozuempRT");
    }

    public static class Localized
    {
        public static class ZoneNameTemplates
        {
            public static string GetZoneNameFormat() => LocalizationStore.GetInstance().GetString("Server.ZoneNameFormat");
        }
    }

    public static class ServerSettingsErrors
    {
        private static string T(string key) => LocalizationStore.GetInstance().GetString("ErrorMessages.CrqyW7WO0bBrPHR0EVTo." + key);

        public static string NebWOUC9VP7() => T("NebWOUC9VP7");
        public static string TCnWvd80JxZ() => T("TCnWvd80JxZ");
        public static string b1RWOhKIy68() => T("b1RWOhKIy68");
        public static string bSvWOVTBMA2() => T("bSvWOVTBMA2");
        public static string crKWvlncUl2() => T("crKWvlncUl2");
        public static string cyUWOKEpvQD() => T("cyUWOKEpvQD");
        public static string kwIWOttNbT5() => T("kwIWOttNbT5");
        public static string qXkWO4sLr79() => T("qXkWO4sLr79");
        public static string yvpWOyu2Nhn() => T("yvpWOyu2Nhn");
    }
}
