/*
 * Exposes the configurator's user-interface text as read-only static string properties, grouped
 * into nested classes by screen or feature. Every property is an expression-bodied getter that
 * calls LocalizationStore.GetInstance() and passes a fixed dotted key to GetString, returning
 * whatever the store yields for that key. Nothing is cached, so each read of a property performs a
 * fresh lookup. Keys follow the pattern "Configurator.<Group>.<Name>": the group comes from the
 * enclosing class name without its "Strings" or "Keys" suffix, and the last segment repeats the
 * property name. Callers reach a string through the nesting path, for example
 * LocalizedStrings.ServerUpdateStrings.Downloading.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ServersTabStrings {
            /// <summary>
            /// Reading ServerDisconnectError looks up
            /// "Configurator.ServersTab.ServerDisconnectError"; the "ServersTab" segment is this
            /// class's name minus "Strings". The property name and the key are separate literals.
            /// Renaming the property leaves the key unchanged, while editing the key text changes
            /// which store entry comes back, so the two must be kept in step by hand. Because each
            /// getter re-queries the store, a caller that keeps the returned string holds that text
            /// even if the store later answers differently; reading the property again picks up the
            /// current value.
            /// </summary>
            public static string ServerDisconnectError => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerDisconnectError");
            public static string ServerIs => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerIs");
            public static string ServerLicenseError => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerLicenseError");
            public static string ServerRole => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerRole");
            public static string SslPort => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.SslPort");
            public static string TabCloud => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.TabCloud");
            public static string TryFixDisconnectError => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.TryFixDisconnectError");
            /// <summary>
            /// The three Unbind variants for main, replication and reserving servers each have
            /// their own key, so each can carry its own wording in the store rather than sharing
            /// one template.
            /// </summary>
            public static string UnbindCurrentMainServer => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UnbindCurrentMainServer");
            public static string UnbindCurrentReplicationServer => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UnbindCurrentReplicationServer");
            public static string UnbindCurrentReservingServer => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UnbindCurrentReservingServer");
            /// <summary>
            /// The one-channel confirmation text has its own key beside the general one at the next
            /// line, so the caller chooses between the two properties; nothing here picks a form
            /// from a count.
            /// </summary>
            public static string UnbindingConformationForOneChannelText => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UnbindingConformationForOneChannelText");
            public static string UnbindingConformationText => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UnbindingConformationText");
            /// <summary>
            /// The title, the texts above and the warnings below are separate lookups, and a dialog
            /// that shows them together gets each one independently from the store.
            /// </summary>
            public static string UnbindingConformationTitle => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UnbindingConformationTitle");
            public static string Updating => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Updating");
            public static string UsedOnNetworkKey => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UsedOnNetworkKey");
            public static string UsePublicAddress => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.UsePublicAddress");
            public static string VideoAnalytics => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.VideoAnalytics");
            public static string VideoAnalyticsServer => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.VideoAnalyticsServer");
            public static string WarningAnyAttachedChannels => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.WarningAnyAttachedChannels");
            public static string WarningReplAttachedChannels => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.WarningReplAttachedChannels");
            /// <summary>
            /// WrongNetworkAddress and WrongNetworkPort are separate entries, so address and port
            /// validation messages can differ per language without either depending on the other.
            /// </summary>
            public static string WrongNetworkAddress => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.WrongNetworkAddress");
            public static string WrongNetworkPort => LocalizationStore.GetInstance().GetString("Configurator.ServersTab.WrongNetworkPort");
        }

        /// <summary>
        /// ServerUpdateStrings is a sibling of ServersTabStrings inside LocalizedStrings, not
        /// nested in it, so its keys start with "Configurator.ServerUpdate." instead. Members are
        /// listed alphabetically ignoring case, for example CantUpdateHelp before CASButton, and
        /// ServerProblems, Servers, ServersMustbeUpdated, ServerStatus in that order. Two
        /// properties with the same name in one class would not compile, but two differently named
        /// properties pointing at the same key would compile and silently return the same text.
        /// </summary>
        public static class ServerUpdateStrings {
            public static string AccessToServerHelp => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.AccessToServerHelp");
            public static string Actions => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.Actions");
            public static string BreakButton => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.BreakButton");
            public static string Canceling => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.Canceling");
            public static string CantUpdateHelp => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.CantUpdateHelp");
            /// <summary>
            /// The key's last segment repeats the property name with the same capitalisation,
            /// "CASButton", so a case change to either side alone makes the two diverge.
            /// </summary>
            public static string CASButton => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.CASButton");
            public static string CloseWindowText => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.CloseWindowText");
            public static string CloseWindowTitle => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.CloseWindowTitle");
            public static string DontDownloadPacketToServersHelp => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.DontDownloadPacketToServersHelp");
            public static string DowngradeInfoText => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.DowngradeInfoText");
            public static string DowngradeInfoTitle => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.DowngradeInfoTitle");
            public static string DownloadButton => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.DownloadButton");
            public static string Downloading => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.Downloading");
            /// <summary>
            /// DownloadPacketError, LoadPacketError and IncorrectPacketError are distinct keys, so
            /// each failure path shows its own message and a change to one entry's text leaves the
            /// others as they were.
            /// </summary>
            public static string DownloadPacketError => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.DownloadPacketError");
            public static string ErrorCreateBackup => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ErrorCreateBackup");
            public static string ErrorInUpdate => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ErrorInUpdate");
            public static string ErrorLaunchProgramm => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ErrorLaunchProgramm");
            public static string ErrorStopServer => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ErrorStopServer");
            public static string ErrorUpdatePacketUncorrect => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ErrorUpdatePacketUncorrect");
            public static string IncompatibilityPacketError => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.IncompatibilityPacketError");
            public static string IncorrectPacketError => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.IncorrectPacketError");
            public static string InstallButton => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.InstallButton");
            public static string InstallHelp => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.InstallHelp");
            /// <summary>
            /// LoadPacketError and LoadPacketErrorTitle are separate entries; a message box built
            /// from them performs two independent lookups.
            /// </summary>
            public static string LoadPacketError => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.LoadPacketError");
            public static string LoadPacketErrorTitle => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.LoadPacketErrorTitle");
            public static string LoadPacketHelp => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.LoadPacketHelp");
            public static string LoadPacketIncorrectInstaller => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.LoadPacketIncorrectInstaller");
            public static string LoadPacketIncorrectType => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.LoadPacketIncorrectType");
            public static string LoadPackets => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.LoadPackets");
            public static string NeedManualUpdate => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.NeedManualUpdate");
            public static string NotCommonInstallerError => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.NotCommonInstallerError");
            public static string NVRHelpText => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.NVRHelpText");
            public static string PacketEmpty => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PacketEmpty");
            public static string PacketErrorTitle => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PacketErrorTitle");
            public static string PacketLoading => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PacketLoading");
            public static string PacketVersion => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PacketVersion");
            public static string PressForBreak => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PressForBreak");
            public static string PressForLoad => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PressForLoad");
            public static string PressForReplace => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.PressForReplace");
            public static string RevertButton => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.RevertButton");
            public static string RevertCurrentServerInfo => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.RevertCurrentServerInfo");
            public static string RevertStorageServerConfirmation => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.RevertStorageServerConfirmation");
            public static string RevertWarningText => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.RevertWarningText");
            public static string RevertWarningTitle => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.RevertWarningTitle");
            public static string Server => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.Server");
            public static string ServerOld => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServerOld");
            public static string ServerProblems => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServerProblems");
            public static string Servers => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.Servers");
            public static string ServersMustbeUpdated => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServersMustbeUpdated");
            public static string ServerStatus => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServerStatus");
            public static string ServerType => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServerType");
            public static string ServerUpdateTitle => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServerUpdateTitle");
            public static string ServerVersion => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.ServerVersion");
            /// <summary>
            /// The Status* properties share a prefix and so sit together in the alphabetical order,
            /// yet each maps to its own key; a caller showing a status reads the matching property
            /// every time the status changes, getting the store's current text.
            /// </summary>
            public static string StatusError => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.StatusError");
            public static string StatusInstalling => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.StatusInstalling");
            public static string StatusReadyToDownload => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.StatusReadyToDownload");
            public static string StatusReadyToInstall => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.StatusReadyToInstall");
            public static string StatusReverting => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.StatusReverting");
            public static string StatusWaiting => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.StatusWaiting");
            public static string UpdateAlreadyInstalled => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.UpdateAlreadyInstalled");
            public static string UpdateCanNotBeInstalled => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.UpdateCanNotBeInstalled");
            public static string UpdateCurrentServerInfo => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.UpdateCurrentServerInfo");
            public static string UpdatePacket => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.UpdatePacket");
            public static string Version => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.Version");
            /// <summary>
            /// WaitHelp is the last entry of this group and follows the same key pattern as the
            /// rest: "Configurator.ServerUpdate.WaitHelp".
            /// </summary>
            public static string WaitHelp => LocalizationStore.GetInstance().GetString("Configurator.ServerUpdate.WaitHelp");
        }

        /// <summary>
        /// StagesControlStrings holds six stage and page labels under
        /// "Configurator.StagesControl."; for example PlansStage reads
        /// "Configurator.StagesControl.PlansStage".
        /// </summary>
        public static class StagesControlStrings {
            public static string ApplySettingsPage => LocalizationStore.GetInstance().GetString("Configurator.StagesControl.ApplySettingsPage");
            public static string ArchiveMarksStage => LocalizationStore.GetInstance().GetString("Configurator.StagesControl.ArchiveMarksStage");
            /// <summary>
            /// Help here uses the key "Configurator.StagesControl.Help", which differs from help
            /// texts in other groups because the group segment is part of the key even when the
            /// last segment is a common word.
            /// </summary>
            public static string Help => LocalizationStore.GetInstance().GetString("Configurator.StagesControl.Help");
            public static string OtherSettingsStage => LocalizationStore.GetInstance().GetString("Configurator.StagesControl.OtherSettingsStage");
            public static string PlansStage => LocalizationStore.GetInstance().GetString("Configurator.StagesControl.PlansStage");
            public static string UsersGroupsStage => LocalizationStore.GetInstance().GetString("Configurator.StagesControl.UsersGroupsStage");
        }

        /// <summary>
        /// Even a single entry gets its own class, so the access path
        /// LocalizedStrings.StreamVideoOptionsStrings.Profile mirrors the key
        /// "Configurator.StreamVideoOptions.Profile" segment for segment.
        /// </summary>
        public static class StreamVideoOptionsStrings {
            public static string Profile => LocalizationStore.GetInstance().GetString("Configurator.StreamVideoOptions.Profile");
        }

        /// <summary>
        /// ToursControlStrings supplies labels for a tour editor under
        /// "Configurator.ToursControl."; Delete and DeletePreset are separate keys, so deleting a
        /// tour and deleting a preset can be worded differently.
        /// </summary>
        public static class ToursControlStrings {
            public static string DefaultTimeUnits => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.DefaultTimeUnits");
            public static string Delete => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.Delete");
            public static string DeletePreset => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.DeletePreset");
            public static string Header => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.Header");
            public static string MoveDown => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.MoveDown");
            public static string MoveUp => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.MoveUp");
            /// <summary>
            /// NewTourDefaultName is returned as stored; making the name unique among existing
            /// tours, if needed, has to happen where the value is used.
            /// </summary>
            public static string NewTourDefaultName => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.NewTourDefaultName");
            public static string PresetActions => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.PresetActions");
            public static string PresetNumber => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.PresetNumber");
            public static string Rename => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.Rename");
            /// <summary>
            /// StayingInterval and DefaultTimeUnits are separate lookups, so a label and its unit
            /// text are combined by the caller, not here.
            /// </summary>
            public static string StayingInterval => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.StayingInterval");
            public static string ValueIsNotSpecified => LocalizationStore.GetInstance().GetString("Configurator.ToursControl.ValueIsNotSpecified");
        }

        public static partial class TrialLicensingKeys {
            /// <summary>
            /// Nesting two levels deep adds a segment to the key:
            /// LocalizedStrings.TrialLicensingKeys.ActivateTrialLicenseStrings.WindowName reads
            /// "Configurator.TrialLicensing.ActivateTrialLicense.WindowName". The outer class
            /// contributes "TrialLicensing" after dropping "Keys", and the inner class contributes
            /// "ActivateTrialLicense" after dropping "Strings"; the suffix that is dropped is not
            /// the same in every class, so the key has to be checked against the class name when
            /// adding entries.
            /// </summary>
            public static class ActivateTrialLicenseStrings {
                /// <summary>
                /// EmailContactType and PhoneContactType are separate entries, so each contact
                /// option's label comes from its own key.
                /// </summary>
                public static string EmailContactType => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.EmailContactType");
                public static string PhoneContactType => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.PhoneContactType");
                public static string TestContactText => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.TestContactText");
                /// <summary>
                /// The getter applies no formatting and returns the store's text unchanged, so
                /// filling in a day count, if the text expects one, is the caller's job.
                /// </summary>
                public static string TrialInfoDaysExpire => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.TrialInfoDaysExpire");
                public static string TrialInfoType => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.TrialInfoType");
                /// <summary>
                /// TrialLicenseInstallError and TrialLicenseOnVmWarning are separate keys; which
                /// one a caller shows is decided outside this class, since each property only
                /// performs its own lookup.
                /// </summary>
                public static string TrialLicenseInstallError => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.TrialLicenseInstallError");
                public static string TrialLicenseOnVmWarning => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.TrialLicenseOnVmWarning");
                public static string WindowName => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.ActivateTrialLicense.WindowName");
            }

            public static partial class TrialLicenseInfoKeys {
                /// <summary>
                /// The inner class name TrialLicenseInfoKeys loses its "Keys" suffix in the key,
                /// giving "Configurator.TrialLicensing.TrialLicenseInfo.BuyText" for BuyText, and
                /// the access path is
                /// LocalizedStrings.TrialLicensingKeys.TrialLicenseInfoKeys.BuyText.
                /// </summary>
                public static string BuyText => LocalizationStore.GetInstance().GetString("Configurator.TrialLicensing.TrialLicenseInfo.BuyText");
            }
        }
    }
}
