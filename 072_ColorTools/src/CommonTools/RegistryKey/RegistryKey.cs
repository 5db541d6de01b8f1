/*
 * Three enums naming registry key options: a location mode, a Wow variant and a location.
 */
namespace CommonTools.RegistryKey
{
    public enum RegistryKeyLocationMode
    {
        Software,
        System
    }

    public enum RegistryWowVersion
    {
        Default,
        Wow
    }

    public enum RegistryKeyLocation
    {
        Default,
        Hkcu,
        Hklm
    }
}
