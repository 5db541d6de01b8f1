using System;
using System.Text;
using Localization;
namespace Localization
{
    /// <summary>
    /// Keys here sit directly under "BrirarelGuardian." with no window segment, unlike the nested
    /// groups in the other text classes.
    /// </summary>
    public static class GuardianTexts
    {
        public static String GuardianStartedText { get { return LocalizationStore.GetInstance().GetString("BrirarelGuardian.GuardianIsStarted"); } }
        public static String ProcessStartedText { get { return LocalizationStore.GetInstance().GetString("BrirarelGuardian.ProcessIsStarted"); } }
        public static String ProcessNotStartedText { get { return LocalizationStore.GetInstance().GetString("BrirarelGuardian.ProcessNotStarted"); } }
        /// <summary>
        /// The key segment "ResetElrabex" differs from the property name and must be kept verbatim
        /// in translation files.
        /// </summary>
        public static String ResetText { get { return LocalizationStore.GetInstance().GetString("BrirarelGuardian.ResetElrabex"); } }
    }
}
