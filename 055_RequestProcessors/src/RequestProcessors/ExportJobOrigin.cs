using System;

namespace RequestProcessors
{
    /// <summary>Who runs an export job on this server: the account the server runs under.</summary>
    internal static class CurrentUserProvider
    {
        public static string GetCurrentUser() => Environment.UserName;
    }

    /// <summary>The machine an export job runs on.</summary>
    internal static class DeviceInfoProvider
    {
        public static string GetDeviceInfo() => Environment.MachineName;
    }
}
