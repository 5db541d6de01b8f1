/*
 * Provides archive player texts as static read-only properties in two nested groups. Each property
 * passes a fixed key under "BrirarelArchivePlayer." to LocalizationStore.GetInstance().GetString
 * and returns the result, repeating the lookup on every read. Within each group, lines follow the
 * ordinal order of the key entry.
 */
using System;
using System.Text;
using Localization;
namespace Localization
{
    /// <summary>
    /// The outer class name appears in no key; every property writes its root and group segment out
    /// in full.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Keys in this group share the "BrirarelArchivePlayer.BackupWindow." prefix; a translation
        /// file must use exactly these keys, including their spelling.
        /// </summary>
        public static class BackupWindowTexts
        {
            public static String AvailableSpaceText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.AvailableSpaceText"); } }
            /// <summary>
            /// In this group the property names end in "Text" while the key entries do not, and the
            /// wording often differs too: this entry is "BackupingError", and the next two are
            /// "BackupingIsDone" and "BackupingIsStopped".
            /// </summary>
            public static String BackupingErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.BackupingError"); } }
            public static String BackupDoneText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.BackupingIsDone"); } }
            public static String BackupStoppedText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.BackupingIsStopped"); } }
            /// <summary>
            /// Property and key entry differ in several words, so the key cannot be derived from
            /// the name; this property reads
            /// "BrirarelArchivePlayer.BackupWindow.ClosingWhenBackupingProccesConfirm".
            /// </summary>
            public static String ClosingWhileBackupConfirmText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.ClosingWhenBackupingProccesConfirm"); } }
            public static String DirCreationErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.DirCreationError"); } }
            public static String ErrorTimeSpanText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.ErrorTimeSpan"); } }
            public static String NoChannelsSelectedErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.NoChannelsSelectedError"); } }
            /// <summary>
            /// The key inserts "Is" ("OutDirIsEmptyError") and drops "Text", so searching for the
            /// property name will not find the key.
            /// </summary>
            public static String OutDirEmptyErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.OutDirIsEmptyError"); } }
            public static String ProgressStatusText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.ProgressStatus"); } }
            /// <summary>
            /// The key entry ends in "DialogDesc", which the property shortens to "Desc" plus
            /// "Text".
            /// </summary>
            public static String SetOutputFolderDescText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.BackupWindow.SetOutputFolderDialogDesc"); } }
        }
        /// <summary>
        /// Keys in this group share the "BrirarelArchivePlayer.MainWindow." prefix, even though the
        /// enclosing class is not tied to that name.
        /// </summary>
        public static class MainWindowTexts
        {
            /// <summary>
            /// Unlike in BackupWindowTexts, each property here is its key entry plus "Text"; for
            /// example, ChannelsTypeMainText reads
            /// "BrirarelArchivePlayer.MainWindow.ChannelsTypeMain".
            /// </summary>
            public static String ChannelsTypeDuplicateText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.ChannelsTypeDuplicate"); } }
            public static String ChannelsTypeMainText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.ChannelsTypeMain"); } }
            public static String ChannelsTypeOthersText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.ChannelsTypeOthers"); } }
            public static String ChannelsTypeReservedText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.ChannelsTypeReserved"); } }
            public static String ChannelsTypeSdCardsText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.ChannelsTypeSdCards"); } }
            public static String ConvertationProcessErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.ConvertationProcessError"); } }
            public static String EmptyDirsErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.EmptyDirsError"); } }
            public static String NoSelectedDirsErrorText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.NoSelectedDirsError"); } }
            public static String UnknownChannelNameText { get { return LocalizationStore.GetInstance().GetString("BrirarelArchivePlayer.MainWindow.UnknownChannelName"); } }
        }
    }
}
