/*
 * Returns SSL certificate dialog texts from LocalizationStore, with one literal key per method
 * under the prefix Configurator.ServerSettingsEditor.SslCertificateSettings. Each call fetches the
 * store through GetInstance and looks the key up again, and nothing is kept between calls.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ServerSettingsEditorStrings {
            /// <summary>
            /// This class is declared without partial, so these ten methods are all its members. It
            /// still sits inside the partial ServerSettingsEditorStrings, beside the other nested
            /// string groups.
            /// </summary>
            public static class SslCertificateStrings {
                public static string SslCertificateName() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.CertificateName");
                }
                public static string SslEnterCertificatePasswordTitle() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.EnterCertificatePasswordTitle");
                }
                public static string SslExpiredDate() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.ExpiredDate");
                }
                /// <summary>
                /// The key suffix is ExpiredMessege, spelled differently from the method name. The
                /// lookup uses the literal exactly, so the method can be renamed freely, but the
                /// key text must stay as it is for this method to keep reading the same entry.
                /// </summary>
                public static string SslExpiredMessage() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.ExpiredMessege");
                }
                public static string SslIncorrectCertificatePassword() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.IncorrectCertificatePassword");
                }
                public static string SslNotInstalledCertificate() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.NotInstalledCertificate");
                }
                public static string SslPassword() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.Password");
                }
                public static string SslResetButton() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.ResetButton");
                }
                /// <summary>
                /// This is the only key here whose suffix repeats the group name,
                /// SslCertificateSettingsTitle; the other keys drop it.
                /// </summary>
                public static string SslCertificateSettingsTitle() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.SslCertificateSettingsTitle");
                }
                public static string SslUploadNewButton() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.SslCertificateSettings.UploadNewButton");
                }
            }
        }
    }
}
