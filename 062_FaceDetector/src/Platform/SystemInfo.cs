using Localization;

namespace Platform
{
    public static class SystemInfo
    {
        public static class DeviceInfo
        {
            public static string GetPluginName()
            {
                return LocalizationStore.GetInstance().GetString("Plugins.FaceDetector.PluginName");
            }
        }
    }
}
