/*
 * Exposes the player's interface texts as read-only static properties, each passing one fixed
 * dotted key to the store from LocalizationStore.GetInstance() and returning what GetString gives
 * back. Nothing is cached, so every read performs a new lookup. Each key joins the
 * "BrirarelPlayer." root, a group segment fixed by the enclosing nested class, and an entry name.
 * Within each group, lines follow the ordinal order of that entry name, not of the property name.
 * The keys are plain string literals, so a mistyped key still compiles.
 */
using System;
using System.Text;
using Localization;
namespace Localization
{
    /// <summary>
    /// Each nested class maps to one key segment under "BrirarelPlayer."; the class names do not
    /// always match that segment, so read the key, not the class name, when adding texts.
    /// </summary>
    public static class PlayerTexts
    {
        /// <summary>
        /// Both tooltips use the segment "FragmentsBar", which is the class name without its
        /// "Texts" suffix; the two keys differ only in their last part.
        /// </summary>
        public static class FragmentsBarTexts
        {
            /// <summary>
            /// Property name and key entry are identical here, yet they are not linked: renaming
            /// the property leaves the key unchanged, and editing only the key string changes which
            /// text is read.
            /// </summary>
            public static String FramesExistsTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.FragmentsBar.FramesExistsTooltip"); } }
            public static String NoFramesTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.FragmentsBar.NoFramesTooltip"); } }
        }
        /// <summary>
        /// The group segment is "GotoDTForm", not "GotoDialog", so texts for this class belong
        /// under that segment in a translation file.
        /// </summary>
        public static class GotoDialogTexts
        {
            /// <summary>
            /// The property adds "ButtonText" while the key entry is only "Go"; reading
            /// GoButtonText looks up "BrirarelPlayer.GotoDTForm.Go".
            /// </summary>
            public static String GoButtonText { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.GotoDTForm.Go"); } }
            public static String TitleText { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.GotoDTForm.Title"); } }
        }
        /// <summary>
        /// The group segment is "Main", not "MainMenu", and its entries include dialog titles,
        /// error texts and a tooltip as well as menu labels.
        /// </summary>
        public static class MainMenuTexts
        {
            public static String AddMcmFile { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.AddMcmFile"); } }
            public static String AdvancedMenuItem { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.AdvancedMenuItem"); } }
            public static String BackwardMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.BackwardMenu"); } }
            public static String CloseMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.CloseMenu"); } }
            public static String DeleteMcmFile { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.DeleteMcmFile"); } }
            /// <summary>
            /// DrawMode and the three DrawModeAuto, DrawModeStretch and DrawModeUniform keys are
            /// looked up independently; nothing here ties them together, so another option needs
            /// its own property and key.
            /// </summary>
            public static String DrawMode { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.DrawMode"); } }
            public static String DrawModeAuto { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.DrawModeAuto"); } }
            /// <summary>
            /// The key entry is spelled "DrawModeStreth", unlike the property name, and a
            /// translation file must use that spelling for this text to be found.
            /// </summary>
            public static String DrawModeStretch { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.DrawModeStreth"); } }
            public static String DrawModeUniform { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.DrawModeUniform"); } }
            public static String DuplicateChannelFound { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.DuplicateChannelFound"); } }
            /// <summary>
            /// EnterPassword, PasswordDialogTitle and WrongPassword are unrelated lookups that the
            /// sort by key entry spreads through the class.
            /// </summary>
            public static String EnterPassword { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.EnterPassword"); } }
            public static String ExitMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.ExitMenu"); } }
            public static String ExportToAvi { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.ExportToAvi"); } }
            public static String FileCorruptedErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.FileCorruptedErrorText"); } }
            public static String FileMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.FileMenu"); } }
            public static String FileOpenErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.FileOpenErrorText"); } }
            public static String ForwardMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.ForwardMenu"); } }
            public static String FullscreenMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.FullscreenMenu"); } }
            public static String GoTimeMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.GoTimeMenu"); } }
            public static String HighSpeedMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.HighSpeedMenu"); } }
            public static String LowSpeedMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.LowSpeedMenu"); } }
            public static String McmPlayerExit { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.McmPlayerExit"); } }
            public static String NormalSpeedMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.NormalSpeedMenu"); } }
            public static String OpenMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.OpenMenu"); } }
            public static String PasswordDialogTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.PasswordDialogTitle"); } }
            public static String PlayMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.PlayMenu"); } }
            /// <summary>
            /// The property is ProgramName but the key entry is "ProgrammName"; the key's spelling
            /// is what a translation file must match, and it is also what places this line after
            /// PlayMenu.
            /// </summary>
            public static String ProgramName { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.ProgrammName"); } }
            public static String RotateMode { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.RotateMode"); } }
            /// <summary>
            /// Ordinal order puts "RotateMode90" after "RotateMode270"; each numeric suffix is the
            /// same in property and key.
            /// </summary>
            public static String RotateMode0 { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.RotateMode0"); } }
            public static String RotateMode180 { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.RotateMode180"); } }
            public static String RotateMode270 { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.RotateMode270"); } }
            public static String RotateMode90 { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.RotateMode90"); } }
            public static String SaveFrameMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.SaveFrameMenu"); } }
            public static String SelectFile { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.SelectFile"); } }
            public static String SpeedMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.SpeedMenu"); } }
            public static String SpeedTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.SpeedTooltip"); } }
            public static String StopMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.StopMenu"); } }
            public static String UseAlternativeDecoder { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.UseAlternativeDecoder"); } }
            public static String ViewMenu { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.ViewMenu"); } }
            public static String WatermarkCorruptedErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.WatermarkCorruptedErrorText"); } }
            public static String WrongPassword { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.Main.WrongPassword"); } }
        }
        /// <summary>
        /// Each entry in this group matches its property name exactly under the "PlayControl"
        /// segment, so here the key can be read from the property name.
        /// </summary>
        public static class PlayControlTexts
        {
            public static String NextFrameTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.PlayControl.NextFrameTooltip"); } }
            public static String PlayBackTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.PlayControl.PlayBackTooltip"); } }
            public static String PlayForwardTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.PlayControl.PlayForwardTooltip"); } }
            public static String PrevFrameTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.PlayControl.PrevFrameTooltip"); } }
            public static String StopTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.PlayControl.StopTooltip"); } }
        }
        /// <summary>
        /// Lines here follow the key entry: SignatureDateTime and SignatureAsDataFileNotAllowed sit
        /// where "DateTimeOfSignature" and "SelectingSignatureFileAsDataFileIsNotAllowed" sort.
        /// </summary>
        public static class SignatureVerifierTexts
        {
            public static String CertificateTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.CertificateTitle"); } }
            public static String DataFileSelectionDialogTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.DataFileSelectionDialogTitle"); } }
            public static String DataFileTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.DataFileTitle"); } }
            /// <summary>
            /// The property reverses the key's word order.
            /// </summary>
            public static String SignatureDateTime { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.DateTimeOfSignature"); } }
            public static String DigitalSignatureFileTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.DigitalSignatureFileTitle"); } }
            /// <summary>
            /// The property shortens the key entry, so searching for the property name will not
            /// find the key.
            /// </summary>
            public static String SignatureAsDataFileNotAllowed { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.SelectingSignatureFileAsDataFileIsNotAllowed"); } }
            public static String SignatureFileSelectionDialogTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.SignatureFileSelectionDialogTitle"); } }
            public static String SignatureFileTypeName { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.SignatureFileTypeName"); } }
            public static String SignatureVerifierTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.SignatureVerifierTitle"); } }
            public static String ViewCertificate { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.ViewCertificate"); } }
            public static String WhoSignedTitle { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.SignatureVerifier.WhoSignedTitle"); } }
        }
        /// <summary>
        /// A single-entry group under the "VolumeControl" segment whose property and key entry
        /// share one name.
        /// </summary>
        public static class VolumeControlTexts
        {
            public static String VolumeBarTooltip { get { return LocalizationStore.GetInstance().GetString("BrirarelPlayer.VolumeControl.VolumeBarTooltip"); } }
        }
    }
}
