/*
 * Builds registry key paths as strings from a root given by GetRegistryRoot, fixed segments and
 * names supplied by the caller; nothing here opens the registry. Most methods that take a name
 * reject null or empty with ArgumentException and reject any name containing the brand word,
 * ignoring case, with InvalidOperationException. With the Default location the results have no
 * hive prefix, so they are relative to whichever hive the caller opens.
 */
using System;
using CommonTools.RegistryKey;

namespace ColorTools
{
    public static class RegistryPaths
    {
        /// <summary>
        /// The name is optional: an empty name yields just the brand key, but null throws
        /// NullReferenceException at the ToLowerInvariant call.
        /// </summary>
        public static string GetBrandSoftwarePath(string brirarelAppName = "",
            RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default)
        {
            // This is a case-insensitive substring test, so a name that merely contains the brand
            // word in any casing also throws.
            if (brirarelAppName.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            var registryRoot = registryKeyLocation.GetRegistryRoot(); // Без *Mode.
            var applicationName = string.IsNullOrEmpty(brirarelAppName) ? string.Empty : "\\" + brirarelAppName;
            // Default location with "App" gives "Software\Brirarel\App"; an empty name gives
            // "Software\Brirarel".
            return string.Format("{0}\\Brirarel{1}", registryRoot, applicationName);
        }

        /// <summary>
        /// Unlike GetBrandSoftwarePath, the name is required here and the mode can be switched:
        /// Hklm with System and "Cam" gives "HKLM\System\Brirarel\BrirarelCam".
        /// </summary>
        public static string GetAppSoftwarePath(
            string brandAppName,
            RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default,
            RegistryKeyLocationMode registryKeyLocationMode = RegistryKeyLocationMode.Software)
        {
            if (string.IsNullOrEmpty(brandAppName))
            {
                throw new ArgumentException("brandAppName");
            }

            if (brandAppName.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            var registryRoot = registryKeyLocation.GetRegistryRoot(registryKeyLocationMode);
            // The name is joined without a separator: "Cam" gives "...\Brirarel\BrirarelCam".
            return string.Format("{0}\\Brirarel\\Brirarel{1}", registryRoot, brandAppName);
        }

        /// <summary>
        /// A non-null name is required, but an empty one returns the System root alone: Default
        /// with "" gives "System", and with "X" gives "System\X"; no brand segment is added.
        /// </summary>
        public static string GetBrandSystemPath(string brirarelAppName, RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default)
        {
            if (brirarelAppName.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            var registryRoot = registryKeyLocation.GetRegistryRoot(RegistryKeyLocationMode.System);
            var applicationName = string.IsNullOrEmpty(brirarelAppName) ? string.Empty : "\\" + brirarelAppName;
            return string.Format(@"{0}{1}", registryRoot, applicationName);
        }

        /// <summary>
        /// Takes no name to validate; Hklm with Wow gives
        /// "HKLM\Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run", and Default without
        /// Wow gives "Software\Microsoft\Windows\CurrentVersion\Run".
        /// </summary>
        public static string GetRunKeyPath(RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default,
            RegistryWowVersion wowVersion = RegistryWowVersion.Default)
        {
            var registryRoot = registryKeyLocation.GetRegistryRoot();
            var wowDescription = wowVersion.GetWowPrefix();
            return string.Format(@"{0}\{1}Microsoft\Windows\CurrentVersion\Run", registryRoot, wowDescription);
        }

        /// <summary>
        /// Uses the same root and WOW handling as GetRunKeyPath but ends at the Uninstall key;
        /// GetAppUninstallPath builds on this result.
        /// </summary>
        public static string GetUninstallKeyPath(
            RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default,
            RegistryWowVersion wowVersion = RegistryWowVersion.Default)
        {
            var registryRoot = registryKeyLocation.GetRegistryRoot();
            var wowDescription = wowVersion.GetWowPrefix();
            return string.Format(@"{0}\{1}Microsoft\Windows\CurrentVersion\Uninstall", registryRoot, wowDescription);
        }

        public static string GetAppUninstallPath(string brandAppName,
            RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default,
            RegistryWowVersion wowVersion = RegistryWowVersion.Default)
        {
            if (string.IsNullOrEmpty(brandAppName))
            {
                throw new ArgumentException("brandAppName");
            }

            if (brandAppName.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            // The application subkey goes under the Uninstall key and is named by the fixed prefix
            // in the format string, joined directly to brandAppName with no separator.
            var registryRoot = GetUninstallKeyPath(registryKeyLocation, wowVersion);
            // Here the name is prefixed by "Brirarel", not by the brand word, directly joined to
            // the name.
            return string.Format(@"{0}\Macroscop{1}", registryRoot, brandAppName);
        }

        public static string GetServiceKeyPath(string brandAppName,
            RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default)
        {
            if (string.IsNullOrEmpty(brandAppName))
            {
                throw new ArgumentException("brandAppName");
            }

            if (brandAppName.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            // Always uses the System mode, so Hkcu yields a path beginning
            // "HKCU\System\CurrentControlSet\Services\".
            var systemRegistryRoot = registryKeyLocation.GetRegistryRoot(RegistryKeyLocationMode.System);
            // Built on the System root, e.g. "HKLM\System\CurrentControlSet\Services\BrirarelCam".
            return string.Format(@"{0}\CurrentControlSet\Services\Brirarel{1}", systemRegistryRoot, brandAppName);
        }

        /// <summary>
        /// additionalPath is appended unchanged after Policies and may itself contain
        /// backslash-separated segments; Default with "Explorer" gives
        /// "Software\Microsoft\Windows\CurrentVersion\Policies\Explorer".
        /// </summary>
        public static string GetPolicyKeyPath(string additionalPath, RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default)
        {
            if (string.IsNullOrEmpty(additionalPath))
            {
                throw new ArgumentException("additionalPath");
            }

            if (additionalPath.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            var registryRoot = registryKeyLocation.GetRegistryRoot();
            return string.Format(@"{0}\Microsoft\Windows\CurrentVersion\Policies\{1}", registryRoot, additionalPath);
        }

        /// <summary>
        /// Takes no name and makes no checks; the path is always under the Software mode, for
        /// example Hklm gives "HKLM\Software\Microsoft\Windows NT\CurrentVersion\Winlogon".
        /// </summary>
        public static string GetWinlogonPath(RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default)
        {
            var registryRoot = registryKeyLocation.GetRegistryRoot();
            return string.Format(@"{0}\Microsoft\Windows NT\CurrentVersion\Winlogon", registryRoot);
        }

        /// <summary>
        /// Возвращает полный путь к ключу Реестра, указанному в <paramref name="additionalPath"/>.
        /// </summary>
        public static string GetCustomSoftwarePath(string additionalPath, RegistryKeyLocation registryKeyLocation = RegistryKeyLocation.Default)
        {
            if (string.IsNullOrEmpty(additionalPath))
            {
                throw new ArgumentException("additionalPath");
            }

            if (additionalPath.ToLowerInvariant().Contains("Brirarel".ToLowerInvariant()))
            {
                throw new InvalidOperationException("BrandName");
            }

            // The most general builder: the Software root plus additionalPath unchanged, so Hkcu
            // with "Vendor\Tool" gives "HKCU\Software\Vendor\Tool".
            return string.Format(@"{0}\{1}", registryKeyLocation.GetRegistryRoot(), additionalPath);
        }
    }
}
