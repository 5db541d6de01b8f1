/*
 * Exposes one localized caption per external data source (file system, Orion, Parsec). Each
 * caption is fetched from the current language by a fixed dotted key every time it is read, and
 * nothing is cached here.
 */
namespace Localization {
    public static class ExternalSystemSyncKeys {
        /// <summary>
        /// Nested class names end in SyncKeys, while each key uses the ExternalSystemDataSync
        /// segment plus the source name, so renaming a class leaves its lookup key unchanged.
        /// </summary>
        public static class FileSystemSyncKeys { // ExternalSystemDataSync.FileSystem
            public static string SynchronizationAdditionalInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("ExternalSystemDataSync.FileSystem.SynchronizationAdditionalInfo");
                }
            }
        }
        public static class OrionSyncKeys { // ExternalSystemDataSync.Orion
            public static string SynchronizationAdditionalInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("ExternalSystemDataSync.Orion.SynchronizationAdditionalInfo");
                }
            }
        }
        public static class ParsecSyncKeys { // ExternalSystemDataSync.Parsec
            public static string SynchronizationAdditionalInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("ExternalSystemDataSync.Parsec.SynchronizationAdditionalInfo");
                }
            }
        }
    }
}
