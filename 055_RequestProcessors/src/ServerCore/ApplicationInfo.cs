using System;

namespace ServerCore
{
    /// <summary>What this program is: its product type and the platform it runs on.</summary>
    public class ApplicationInfo
    {
        private static readonly ApplicationInfo instance = new ApplicationInfo();

        public static ApplicationInfo GetInstance() => instance;

        /// <summary>The product type the update and version checks compare (the server).</summary>
        public string GetProductTypeName() => "Server";

        /// <summary>The platform clients compare with their own: the OS family.</summary>
        public string GetPlatform() => Environment.OSVersion.Platform == PlatformID.Win32NT ? "Windows" : "Linux";

        /// <summary>The platform with the process architecture, for display.</summary>
        public string GetPlatformName() => GetPlatform() + (Environment.Is64BitProcess ? " x64" : " x86");
    }
}
