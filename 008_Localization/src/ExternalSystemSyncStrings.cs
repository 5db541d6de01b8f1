/*
 * Each static method maps to one fixed lookup key and returns the text LocalizationStore holds for
 * that key. Every method calls GetInstance and then GetString on each call, so nothing is cached
 * here and the result is whatever the store returns at that moment. All keys share the prefix
 * Configurator.ServerSettingsEditor.ExternalSystemSync. The nested status class adds a
 * SynchronizationStatus segment to that prefix. The methods take no arguments and keep no state,
 * so they can be called in any order.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ServerSettingsEditorStrings {
            public static partial class ExternalSystemSyncStrings {
                /// <summary>
                /// The key suffix is Minutes, not SyncMinutes, because only the method name carries
                /// the Sync word. The lookup goes by the literal alone.
                /// </summary>
                public static string SyncMinutes() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.Minutes");
                }
                public static string SyncMoreInfo() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.MoreInfo");
                }
                /// <summary>
                /// The stored warning text is returned as is; no values are passed in, so this
                /// method inserts nothing into it.
                /// </summary>
                public static string SyncMultiServerEnableWarning() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.MultiServerEnableWarning");
                }
                /// <summary>
                /// This accessor and the three after it have key suffixes that share one leading
                /// word, but each still does its own separate lookup.
                /// </summary>
                public static string SyncOrionAddress() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.OrionAddress");
                }
                public static string SyncOrionLogin() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.OrionLogin");
                }
                public static string SyncOrionPassword() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.OrionPassword");
                }
                public static string SyncOrionPort() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.OrionPort");
                }
                /// <summary>
                /// The key ends in ProHandler after the shared word, so it is a different entry
                /// from SyncStatusHandler further down.
                /// </summary>
                public static string SyncOrionProHandler() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.OrionProHandler");
                }
                public static string SyncRecordWord() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.RecordWord");
                }
                public static string SyncRestApiDatabase() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.RestApiDatabase");
                }
                public static string SyncRestApiLogin() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.RestApiLogin");
                }
                public static string SyncRestApiModule() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.RestApiModule");
                }
                public static string SyncRestApiPassword() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.RestApiPassword");
                }
                /// <summary>
                /// Unlike the earlier accessors, this key suffix keeps the Sync word, and so do
                /// SyncPortion and SyncStatusHandler below. Renaming methods to drop Sync must not
                /// touch these literals.
                /// </summary>
                public static string SyncInterval() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SyncInterval");
                }
                public static string SyncPortion() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SyncPortion");
                }
                public static string SyncStatusHandler() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SyncStatusHandler");
                }
                /// <summary>
                /// This class is not partial, so this declaration holds every member it has. Its
                /// method names add a Status word that the keys leave out; for example,
                /// StatusInProgress reads the key ending SynchronizationStatus.InProgress.
                /// </summary>
                public static class SynchronizationStatusStrings {
                    /// <summary>
                    /// Each status accessor is a plain lookup with no mapping from a status value,
                    /// so the caller chooses which of these texts to show.
                    /// </summary>
                    public static string StatusCompletedWithErrors() {
                        return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SynchronizationStatus.CompletedWithErrors");
                    }
                    public static string StatusErrorConnectingToExternalSystem() {
                        return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SynchronizationStatus.ErrorConnectingToExternalSystem");
                    }
                    public static string StatusErrorConnectingToModule() {
                        return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SynchronizationStatus.ErrorConnectingToModule");
                    }
                    public static string StatusInProgress() {
                        return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SynchronizationStatus.InProgress");
                    }
                    public static string StatusSuccessfullyCompleted() {
                        return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SynchronizationStatus.SuccessfullyCompleted");
                    }
                    /// <summary>
                    /// Unknown is just another key; this class does not substitute it when some
                    /// other lookup fails.
                    /// </summary>
                    public static string StatusUnknown() {
                        return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.SynchronizationStatus.Unknown");
                    }
                }
            }
        }
    }
}
