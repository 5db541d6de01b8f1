using System;
using System.IO;
using PlateRecognition;

namespace AutoVprPlugin.Countries
{
    internal static class PluginPaths
    {
        public static readonly string FeaturesXmlPath;

        public static readonly string TemplatesConfigPath;

        public static readonly string ChannelSettingsPath;

        public static readonly string TemplatesMapPath;

        private static readonly string SdkVersionFilePath;

        public static readonly string BinDirectory;

        private static readonly string ModulePatchDirectory;

        public static readonly string PlatesDefinitionPath;

        public static readonly string[] HaspModuleFiles =
        {
            "VodiHASP.dll", "VodiHASP-1.dll", "VodiHASP-1_0.dll", "VodiHASP-1_0_0.dll",
            "VodiHASP-1_0_0.dll.manifest"
        };

        /// <summary>
        /// All paths are resolved once, from the install directory of the plugin located by this
        /// GUID. They stay fixed for the life of the process.
        /// </summary>
        static PluginPaths()
        {
            // Детект плагина
            string sdkGuid = AppHost.PluginLocator.GetPluginPath(Guid.Parse("B102C212-4E53-3BA0-83A3-E761274BCBA9"));
            // When the plugin is not installed, the paths become relative ("bin/", "cfg/...") and
            // resolve against the current working directory.
            if (string.IsNullOrEmpty(sdkGuid))
                sdkGuid = "";
            const string slash = "/";
            // The trailing slash makes the directory paths end in a separator, so callers can
            // append file names to them directly.
            BinDirectory = Path.Combine(sdkGuid, "bin" + slash);
            ModulePatchDirectory = Path.Combine(BinDirectory, "eoawt" + slash);
            // Поддиректории драйвера SDK
            string sdkConfigDirectory = Path.Combine(sdkGuid, "cfg" + slash);
            // Имена файлов настроек драйвера SDK
            FeaturesXmlPath = Path.Combine(sdkConfigDirectory, "features.xml");
            // XML-файл конфигурации
            TemplatesConfigPath = Path.Combine(sdkConfigDirectory, "PluginCmnTemplatesCfg.xml");
            ChannelSettingsPath = Path.Combine(sdkConfigDirectory, "ChannelSettings.xml");
            PlatesDefinitionPath = Path.Combine(sdkConfigDirectory, "platesdef.en.xml");
            // Файл версии SDK
            SdkVersionFilePath = Path.Combine(sdkConfigDirectory, "PluginSdkVersion.txt");
            TemplatesMapPath = Path.Combine(sdkConfigDirectory, "templates_map.txt");
        }

        public static string ReadInstalledSdkVersion()
        {
            // A missing version file yields an empty string, which IsRequiredSdkVersionInstalled
            // treats as not installed. Surrounding whitespace, such as a trailing newline, is
            // trimmed.
            return !File.Exists(SdkVersionFilePath) ? string.Empty : File.ReadAllText(SdkVersionFilePath).Trim();
        }

        public static bool IsRequiredSdkVersionInstalled()
        {
            string sdkVersion = ReadInstalledSdkVersion();
            if (string.IsNullOrEmpty(sdkVersion))
                return false;
            // The trimmed file text is compared in full.
            return string.Equals(sdkVersion, "2.14.0", StringComparison.InvariantCultureIgnoreCase);
        }

        public static string GetModulePatchPath(string hwKeyVendor)
        {
            // Only this one vendor id is supported, and any other value throws instead of
            // returning a path.
            if (hwKeyVendor == "107392")
                return ModulePatchDirectory;
            throw new CarException("Get module patch, Hasp Key Unknown vendor: " + hwKeyVendor);
        }
    }
}
