/*
 * Returns the one server settings window subtitle from LocalizationStore, using its own
 * Configurator.ServerSettingsWindow key prefix.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static class ServerSettingsWindowStrings {
            public static string ServerAddressSubTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsWindow.ServerAddressSubTitle");
            }
        }
    }
}
