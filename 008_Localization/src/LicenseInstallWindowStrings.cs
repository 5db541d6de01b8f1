/*
 * Returns localized text for licence-installation wording. Each method passes one literal key
 * under the "Configurator.LicenseInstallWindow." prefix to
 * LocalizationStore.GetInstance().GetString and returns the result. Nothing is cached and no state
 * is shared, so calls can come in any order, and each call reflects the store at the time it is
 * made. The key text, not the method name, has to match a store entry.
 */
using System.Resources;
using System.Runtime;

namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class LicenseInstallWindowStrings
        {
            /// <summary>
            /// ActivatedSoftKeyDetected and ActivatedUsbKeyDetected differ only by "Soft" versus
            /// "Usb".
            /// </summary>
            public static string ActivatedSoftKeyDetected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ActivatedSoftKeyDetected");
            }
            public static string ActivatedUsbKeyDetected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ActivatedUsbKeyDetected");
            }
            /// <summary>
            /// ActivateNewSoftKey and ActivateSoftKey are separate keys that differ only by "New".
            /// </summary>
            public static string ActivateNewSoftKey()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ActivateNewSoftKey");
            }
            public static string ActivateSoftKey()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ActivateSoftKey");
            }
            public static string ActivateUsbKey()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ActivateUsbKey");
            }
            public static string ActivationServiceUnavailable()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ActivationServiceUnavailable");
            }
            public static string AnotherInstallActions()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.AnotherInstallActions");
            }
            public static string AreYouSureFinishInstallation()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.AreYouSureFinishInstallation");
            }
            public static string AutoModeRecommended()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.AutoModeRecommended");
            }
            public static string AvailableLicensesError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.AvailableLicensesError");
            }
            public static string BackButton()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.BackButton");
            }
            /// <summary>
            /// The four "C2V..." keys keep "C2V" in capitals in both the method name and the key,
            /// and differ in the segment that follows.
            /// </summary>
            public static string C2VErrorEmptyKey()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.C2VErrorEmptyKey");
            }
            public static string C2VGenerationError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.C2VGenerationError");
            }
            public static string C2VGenerationSuccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.C2VGenerationSuccess");
            }
            public static string C2VIncorrectNoAdminMode()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.C2VIncorrectNoAdminMode");
            }
            /// <summary>
            /// The key is spelled "ChoiseUsbOrSoftKey" while the method is named
            /// "ChoiceUsbOrSoftKey". Renaming either one must leave the literal matching the store
            /// entry.
            /// </summary>
            public static string ChoiceUsbOrSoftKey()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.ChoiseUsbOrSoftKey");
            }
            public static string Continue()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.Continue");
            }
            public static string DetailedInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.DetailedInfo");
            }
            /// <summary>
            /// EnterActivationExample is the last key. Like every member here, its text comes
            /// straight from the store.
            /// </summary>
            public static string EnterActivationExample()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.EnterActivationExample");
            }
        }
    }
}
