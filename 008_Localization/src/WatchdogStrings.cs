/*
 * Returns watchdog settings texts from LocalizationStore, with one fixed key per method under
 * Configurator.ServerSettingsEditor.WatchdogSettings, a fresh store lookup on each call, and no
 * stored state.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ServerSettingsEditorStrings {
            public static class WatchdogStrings {
                public static string WatchdogError() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.WatchdogSettings.Error");
                }
                /// <summary>
                /// Only the message text is returned; this method performs no check on any value.
                /// </summary>
                public static string WatchdogFrom1To255() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.WatchdogSettings.From1To255");
                }
                public static string WatchdogNotConnected() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.WatchdogSettings.NotConnected");
                }
                /// <summary>
                /// The key ends in OK in capitals while the method is WatchdogOk. The literal, not
                /// the method name, decides which entry is read.
                /// </summary>
                public static string WatchdogOk() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.WatchdogSettings.OK");
                }
                public static string WatchdogRestartQuestion() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.WatchdogSettings.RestartQuestion");
                }
                public static string WatchdogSettingsTitle() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.WatchdogSettings.WatchdogSettingsTitle");
                }
            }
        }
    }
}
