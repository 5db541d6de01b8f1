/*
 * Turns the registry enums into path fragments that RegistryPaths concatenates. GetRegistryRoot
 * joins a location with the name from GetLocationModeName: Default yields just "Software" or
 * "System" with no hive, while Hkcu and Hklm add the hive abbreviation in front. GetWowPrefix
 * returns either an empty string or a segment ending in a backslash, so callers put it directly
 * before the next segment. Enum values outside the listed members throw
 * ArgumentOutOfRangeException.
 */
using CommonTools.RegistryKey;

namespace ColorTools
{
    public static class RegistryKeyExtensions
    {
        /// <summary>
        /// The mode defaults to Software; for example, Hklm with System gives "HKLM\System".
        /// </summary>
        public static string GetRegistryRoot(this RegistryKeyLocation registryKeyLocation, RegistryKeyLocationMode registryKeyLocationMode = RegistryKeyLocationMode.Software)
        {
            switch (registryKeyLocation)
            {
                case RegistryKeyLocation.Default:
                    return registryKeyLocationMode.GetLocationModeName() ?? "";
                case RegistryKeyLocation.Hkcu:
                    return string.Format(@"HKCU\{0}", registryKeyLocationMode.GetLocationModeName());
                case RegistryKeyLocation.Hklm:
                    return string.Format(@"HKLM\{0}", registryKeyLocationMode.GetLocationModeName());
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(registryKeyLocation), registryKeyLocation, null);
            }
        }

        public static string GetLocationModeName(this RegistryKeyLocationMode registryKeyLocationMode)
        {
            switch (registryKeyLocationMode)
            {
                case RegistryKeyLocationMode.Software:
                    return "Software";
                case RegistryKeyLocationMode.System:
                    return "System";
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(registryKeyLocationMode), registryKeyLocationMode, null);
            }
        }

        public static string GetWowPrefix(this RegistryWowVersion registryWowVersion)
        {
            switch (registryWowVersion)
            {
                case RegistryWowVersion.Default:
                    return string.Empty;
                case RegistryWowVersion.Wow:
                    // The trailing backslash lets the format strings in RegistryPaths join this
                    // prefix straight to "Microsoft".
                    return "Wow6432Node\\";
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(registryWowVersion), registryWowVersion, null);
            }
        }
    }
}
