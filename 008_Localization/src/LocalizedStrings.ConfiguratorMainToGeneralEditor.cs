/*
 * Exposes the configurator's user-facing text as static methods, one per string, grouped into
 * nested static classes by screen or component: configuration storage, the main window, the start
 * page, the connection status view, the connection tab and the general editor. Every method works
 * the same way. It fetches the store through LocalizationStore.GetInstance(), passes a fixed
 * dotted key to GetString, and returns that result unchanged. Nothing is cached in these classes,
 * so each call repeats the lookup and reflects the store's state at that moment. Keys take the
 * form Configurator.<Area>.<Entry>, and within each group the methods are ordered by key literal
 * rather than by method name.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ConfigStorageStrings {
            /// <summary>
            /// ConfigStorageStrings reads only keys under Configurator.ConfigStorage. This method's
            /// key ends in UserTypeMc, not in its own name. To find the stored text, search for the
            /// literal key rather than the method name; renaming the method leaves the lookup
            /// unchanged.
            /// </summary>
            public static string UserTypeMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.UserTypeMc");
            }

            /// <summary>
            /// This method and the next read neighbouring keys, VersionsWrongConf and
            /// VersionsWrongConfServ. The second method's name drops the Conf part, so match the
            /// two by their keys, not their names.
            /// </summary>
            public static string VersionsWrongConfMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.VersionsWrongConf");
            }

            public static string VersionsWrongServerMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.VersionsWrongConfServ");
            }

            /// <summary>
            /// The returned text is used exactly as stored; this method adds no formatting and
            /// inserts no values. Any placeholders the caller fills in must already be in the
            /// stored entry.
            /// </summary>
            public static string WholeSystemQuestMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.WholeSystemQuest");
            }

            /// <summary>
            /// From here to the end of the class, each Wrong* accessor maps to a key ending in the
            /// same words as its name minus the Message suffix. For example, WrongAuthMessage reads
            /// Configurator.ConfigStorage.WrongAuth.
            /// </summary>
            public static string WrongAuthMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.WrongAuth");
            }

            /// <summary>
            /// WrongConfVersion is a separate key from VersionsWrongConf above. Changing one entry
            /// in the store does not affect the other.
            /// </summary>
            public static string WrongConfVersionMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.WrongConfVersion");
            }

            public static string WrongHostMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.WrongHost");
            }

            public static string WrongLicenseMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.WrongLicense");
            }

            public static string WrongNewServerUrlMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.WrongNewServerUrl");
            }
        }

        /// <summary>
        /// ConfiguratorMainStrings reads keys under Configurator.ConfiguratorMain. Unlike
        /// ConfigStorageStrings, it is not declared partial, so the language requires all of its
        /// members to appear in this single declaration.
        /// </summary>
        public static class ConfiguratorMainStrings {
            /// <summary>
            /// This method comes first because its key entry starts with
            /// ConfiguratorWrongProtocolVersion, which sorts before Connecting and Connect. The
            /// method name drops that Configurator prefix.
            /// </summary>
            public static string WrongProtocolVersionMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ConfiguratorWrongProtocolVersion");
            }

            /// <summary>
            /// Reads a separate entry whose key extends the previous one with UpdateServer. The two
            /// entries are independent, and either can exist in the store without the other.
            /// </summary>
            public static string WrongProtocolVersionUpdateServerMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ConfiguratorWrongProtocolVersionUpdateServer");
            }

            public static string ConnectingToServerMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ConnectingToServer");
            }

            /// <summary>
            /// Reads the key ConnectServerSubTitle. It sorts after ConnectingToServer because the
            /// comparison is on key text: at the eighth letter, i comes before s.
            /// </summary>
            public static string ConnectServerSubTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ConnectServerSubTitle");
            }

            /// <summary>
            /// The method name reverses the word order of its key. It reads ErrorServerNotExist,
            /// which is why it sits among the E entries of the key order and not with the other
            /// Server methods.
            /// </summary>
            public static string ServerNotExistError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ErrorServerNotExist");
            }

            public static string FileInstallError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.FileInstallError");
            }

            /// <summary>
            /// LicenceFileTransferCompleted and LicenceFileTransferError are two separate keys that
            /// share a prefix. Licence is spelled with a c in both the method names and the keys of
            /// this class.
            /// </summary>
            public static string LicenceFileTransferCompleted() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.LicenceFileTransferCompleted");
            }

            public static string LicenceFileTransferError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.LicenceFileTransferError");
            }

            /// <summary>
            /// The dialog text and its title come from two keys, LicenceNotFoundConfDialog and
            /// LicenceNotFoundConfDialogTitle. The method names omit the Conf part, so search for
            /// the keys by their literals.
            /// </summary>
            public static string LicenceNotFoundDialogText() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.LicenceNotFoundConfDialog");
            }

            public static string LicenceNotFoundDialogTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.LicenceNotFoundConfDialogTitle");
            }

            /// <summary>
            /// The method name is reworded from its key, LicenceWasntInstalledTryAnotherSystem.
            /// Only the literal decides which entry is read.
            /// </summary>
            public static string LicenceNotInstalledOnAnotherSystemMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.LicenceWasntInstalledTryAnotherSystem");
            }

            /// <summary>
            /// OpenConfigError and OpenConfigErrorTitle are looked up independently. A caller that
            /// wants both the message and its title makes two calls, and each call goes through
            /// GetInstance() again.
            /// </summary>
            public static string OpenConfigError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.OpenConfigError");
            }

            public static string OpenConfigErrorTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.OpenConfigErrorTitle");
            }

            public static string ProgramName() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ProgramName");
            }

            public static string ServerAddress() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ServerAddress");
            }

            public static string ServerSettings() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ServerSettings");
            }

            /// <summary>
            /// ServerSettingsUnavailable is a separate entry from ServerSettings above. It is not
            /// built by adding text to that string.
            /// </summary>
            public static string ServerSettingsUnavailable() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ServerSettingsUnavailable");
            }

            /// <summary>
            /// Reads ServerWasntUnblockedTryAnotherSystem, and the method name rewords it. It sorts
            /// before ServerWasUnblockedSuccessfully because at the tenth letter, n comes before U
            /// when compared without regard to case.
            /// </summary>
            public static string ServerNotUnblockedOnAnotherSystemMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ServerWasntUnblockedTryAnotherSystem");
            }

            public static string ServerUnblockedSuccessfully() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.ServerWasUnblockedSuccessfully");
            }

            public static string UserHasNoRights() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.UserHasNoRights");
            }

            public static string WindowTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.WindowTitle");
            }

            public static string WorkStartTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorMain.WorkStartTitle");
            }
        }

        /// <summary>
        /// StartPageStrings reads keys under Configurator.ConfiguratorStartPage, not under a
        /// StartPage segment matching the class name.
        /// </summary>
        public static class StartPageStrings {
            /// <summary>
            /// Whatever format the consumer of this string expects must already be present in the
            /// stored entry, because this method returns the lookup result as it is.
            /// </summary>
            public static string OpenConfigDialogFilter() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfiguratorStartPage.OpenConfigDialogFilter");
            }
        }

        /// <summary>
        /// Every method in ConnectionStatusViewStrings ends in Label, but its key drops that
        /// suffix. For example, ConnectionLabel reads Configurator.ConnectionStatusView.Connection.
        /// </summary>
        public static class ConnectionStatusViewStrings {
            public static string ConnectionLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.Connection");
            }

            public static string ExtensionLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.Extension");
            }

            public static string HelpOnlineLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.HelpOnline");
            }

            public static string PortsLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.Ports");
            }

            public static string ResizeLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.Resize");
            }

            public static string SendRequestLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.SendRequest");
            }

            public static string StatusLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionStatusView.Status");
            }
        }

        /// <summary>
        /// ConnectionTabStrings reads keys under Configurator.ConnectionTab. It mixes
        /// Label-suffixed methods, whose keys drop the suffix, with methods named exactly after
        /// their keys.
        /// </summary>
        public static class ConnectionTabStrings {
            public static string AdditionalLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.Additional");
            }

            public static string AltStreamIsOffError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.AltStreamIsOffError");
            }

            public static string ChannelLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.Channel");
            }

            public static string ConfigIntegrityIsBroken() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.ConfigIntegrityIsBroken");
            }

            public static string CopyChannel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.CopyChannel");
            }

            public static string Disabled() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.Disabled");
            }

            public static string Errors() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.Errors");
            }

            public static string FaceDetectorOn() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.FaceDetectorOn");
            }

            public static string ForDoorphoneIsStatus() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.ForDoorphoneIsStatus");
            }

            public static string GroupCopyCameras() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.GroupCopyCameras");
            }

            public static string InteractiveSearchOn() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.InteractiveSearchOn");
            }

            public static string LicenceCountExceeded() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.LicenceCountExceeded");
            }

            public static string PtzOn() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.PtzOn");
            }

            public static string RemoveChannelOrObject() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.RemoveChannelOrObject");
            }

            public static string ReservingServerError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.ReservingServerError");
            }

            public static string SearchByChannel() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.SearchByChannel");
            }

            public static string SecObject() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.SecObject");
            }

            /// <summary>
            /// This method's name matches its key entry in full, so the name and the literal can be
            /// checked against each other directly.
            /// </summary>
            public static string SecureConnectionStatusToProxySettingsAvailabilityMessage() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.SecureConnectionStatusToProxySettingsAvailabilityMessage");
            }

            public static string SoundOn() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.SoundOn");
            }

            /// <summary>
            /// The key literal is SoundTrasmittionOn, which is spelled differently from the method
            /// name. The lookup uses the literal exactly as written, so editing its spelling
            /// changes which entry is read.
            /// </summary>
            public static string SoundTransmissionOn() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.SoundTrasmittionOn");
            }

            /// <summary>
            /// The key literal reads StandartBrands while the method is StandardBrands. As with
            /// SoundTransmissionOn, the literal alone selects the entry.
            /// </summary>
            public static string StandardBrands() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.StandartBrands");
            }

            /// <summary>
            /// TurnOffCamera and TurnOnCamera are two independent keys. The method returns text
            /// only and does not change any camera state.
            /// </summary>
            public static string TurnOffCamera() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.TurnOffCamera");
            }

            public static string TurnOnCamera() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.TurnOnCamera");
            }

            public static string UserRights() {
                return LocalizationStore.GetInstance().GetString("Configurator.ConnectionTab.UserRights");
            }
        }

        public static partial class GeneralEditorStrings {
            /// <summary>
            /// GeneralEditorStrings reads keys under Configurator.GeneralEditor, and its methods
            /// run in key order from ActionConditionError to LicenceParamsError. This method
            /// returns the stored text only; it evaluates no action or condition itself.
            /// </summary>
            public static string ActionConditionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ActionConditionError");
            }

            public static string Analytics() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Analytics");
            }

            public static string AndOthers() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.AndOthers");
            }

            public static string ArchiveMarksCategory() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ArchiveMarksCategory");
            }

            /// <summary>
            /// Only the text is returned. The method tests no operating system version or other
            /// condition before returning it.
            /// </summary>
            public static string ArchiveServerOnWindows7OrOlderError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ArchiveServerOnWindows7OrOlderError");
            }

            public static string Automation() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Automation");
            }

            public static string BotSettingsChanged() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.BotSettingsChanged");
            }

            public static string Cameras() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Cameras");
            }

            public static string Category() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Category");
            }

            public static string Changes() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Changes");
            }

            public static string ChangesInConfigNotFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChangesInConfigNotFound");
            }

            public static string ChangesList() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChangesList");
            }

            public static string ChannelRecordingSettingsError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelRecordingSettingsError");
            }

            /// <summary>
            /// ChannelsCountLimit sorts before ChannelServersSettingsError because the keys are
            /// compared without regard to case. At the eighth letter, c comes before e.
            /// </summary>
            public static string ChannelsCountLimit() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelsCountLimit");
            }

            public static string ChannelServersSettingsError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelServersSettingsError");
            }

            /// <summary>
            /// The abbreviation Addrs appears in both the method name and the key, so the two match
            /// exactly.
            /// </summary>
            public static string ChannelsWithEqualAddrsFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelsWithEqualAddrsFound");
            }

            public static string ChannelsWithEqualMulticastGroupFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelsWithEqualMulticastGroupFound");
            }

            public static string ChannelsWithoutMulticastGroup() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelsWithoutMulticastGroup");
            }

            public static string ChannelToServersBinding() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ChannelToServersBinding");
            }

            public static string CheckingConfiguration() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.CheckingConfiguration");
            }

            /// <summary>
            /// Like ArchiveServerOnWindows7OrOlderError, this method does no version check. It
            /// reads its own separate key, ClientConnectionsLimitWithServerOnWindows7OrOlderError.
            /// </summary>
            public static string ClientConnectionsLimitWithServerOnWindows7OrOlderError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ClientConnectionsLimitWithServerOnWindows7OrOlderError");
            }

            public static string ConfigWasntAppliedEarly() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ConfigWasntAppliedEarly");
            }

            public static string CrowdCounterNoPerspective() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.CrowdCounterNoPerspective");
            }

            public static string Description() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Description");
            }

            public static string DifferentLanguagesServersError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.DifferentLanguagesServersError");
            }

            public static string DifferentLicenseParamsError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.DifferentLicenseParamsError");
            }

            /// <summary>
            /// This method and the next differ only by an Error suffix, and they read two separate
            /// keys. Swapping one call for the other returns different stored text.
            /// </summary>
            public static string DifferentStreamTypesAnalyzeFacesAndPlates() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.DifferentStreamTypesAnalyzeFacesAndPlates");
            }

            public static string DifferentStreamTypesAnalyzeFacesAndPlatesError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.DifferentStreamTypesAnalyzeFacesAndPlatesError");
            }

            public static string EmptyGroupNameFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyGroupNameFound");
            }

            public static string EmptyObjectsWillRemove() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyObjectsWillRemove");
            }

            public static string EmptyReplicationServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyReplicationServer");
            }

            public static string EmptyTemplateError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyTemplateError");
            }

            public static string EmptyTemplateNameFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyTemplateNameFound");
            }

            public static string EmptyTourNameError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyTourNameError");
            }

            public static string EmptyUsernameFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EmptyUsernameFound");
            }

            public static string EntryType() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.EntryType");
            }

            /// <summary>
            /// Error, ErrorMessageStart and ErrorsAndWarningsNotFound share a prefix but are three
            /// independent lookups. None of them is composed from another.
            /// </summary>
            public static string Error() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Error");
            }

            public static string ErrorMessageStart() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ErrorMessageStart");
            }

            public static string ErrorsAndWarningsNotFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ErrorsAndWarningsNotFound");
            }

            public static string FaceTemperatureRequiredAnalyst() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.FaceTemperatureRequiredAnalyst");
            }

            public static string Groups() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Groups");
            }

            public static string GroupsDuplicatesFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.GroupsDuplicatesFound");
            }

            public static string HeatMapAutoSaveError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.HeatMapAutoSaveError");
            }

            public static string IncorrectConfiguredRegistratorChannel() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.IncorrectConfiguredRegistratorChannel");
            }

            public static string IncorrectConfiguredTrackerAndPcnt() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.IncorrectConfiguredTrackerAndPcnt");
            }

            public static string IncorrectGroupName() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.IncorrectGroupName");
            }

            public static string IncorrectTourPresetNum() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.IncorrectTourPresetNum");
            }

            public static string IncorrectTourStayingInterval() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.IncorrectTourStayingInterval");
            }

            public static string IncorrectUsername() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.IncorrectUsername");
            }

            /// <summary>
            /// This key spells Licence with a c, while DifferentLicenseParamsError reads a key
            /// spelled with an s. Each literal must be kept exactly as written to reach its entry.
            /// </summary>
            public static string LicenceParamsError() {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.LicenceParamsError");
            }
        }
    }
}
