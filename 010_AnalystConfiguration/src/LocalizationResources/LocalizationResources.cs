using Localization;

namespace LocalizationResources
{
    /// <summary>
    /// A text of the config storage, by key; read from the language store each time.
    /// </summary>
    public class StorageText
    {
        private readonly string _key;

        public StorageText(string key)
        {
            _key = key;
        }

        public string Localize() => LocalizationStore.GetInstance().GetString(_key);

        public string GetText() => Localize();
    }

    public static class ErrorMessages
    {
        public static string AuthorizationFailed() => LocalizationStore.GetInstance().GetString("ConfigStorage.Errors.AuthorizationFailed");
        public static string AccessDenied() => LocalizationStore.GetInstance().GetString("ConfigStorage.Errors.AccessDenied");
    }

    public static class ViewProfileLabels
    {
        public static readonly StorageText DefaultNameTemplate = new StorageText("ConfigStorage.ViewProfiles.DefaultNameTemplate");
        public static readonly StorageText DefaultServerNames = new StorageText("ConfigStorage.ViewProfiles.DefaultServerName");
    }

    public static class ResourceMessages
    {
        private static string Text(string key) => LocalizationStore.GetInstance().GetString("ConfigStorage." + key);

        public static class StorageErrors
        {
            public static string ReceiveConfigError() => Text("StorageErrors.ReceiveConfigError");
            public static string ReceivedConfigIsNull() => Text("StorageErrors.ReceivedConfigIsNull");
            public static string SaveServerPortError() => Text("StorageErrors.SaveServerPortError");
            public static string SaveServerTimeZoneError() => Text("StorageErrors.SaveServerTimeZoneError");
            public static string SavePlatformInformationError() => Text("StorageErrors.SavePlatformInformationError");
            public static string SaveServerDataError() => Text("StorageErrors.SaveServerDataError");
            public static string ReceiveStorageStatusError() => Text("StorageErrors.ReceiveStorageStatusError");
            public static string ReceivedStorageStatusIsNull() => Text("StorageErrors.ReceivedStorageStatusIsNull");
            public static string ReceiveServerDataError() => Text("StorageErrors.ReceiveServerDataError");
            public static string ReceivedServerDataIsNull() => Text("StorageErrors.ReceivedServerDataIsNull");
            public static string ReceiveVideowallConfigError() => Text("StorageErrors.ReceiveVideowallConfigError");
            public static string ReceivedVideowallConfigIsNull() => Text("StorageErrors.ReceivedVideowallConfigIsNull");
        }

        public static class StorageMessages
        {
            public static string ConfigChangedByAnotherClient() => Text("StorageMessages.ConfigChangedByAnotherClient");
            public static string DemoModeIdentifiersChangeForbidden() => Text("StorageMessages.DemoModeIdentifiersChangeForbidden");
        }
    }
}
