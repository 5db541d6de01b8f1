/*
 * Maps fixed resource keys to display text for two configurator editors by delegating every lookup
 * to the shared LocalizationStore instance. Each method takes no arguments and returns
 * LocalizationStore.GetInstance().GetString(key) for one hard-coded key, with no caching, checks
 * or error handling of its own. Whatever the store returns, or throws, goes straight back to the
 * caller, and a fresh lookup happens on every call. The two nested classes differ only in the key
 * prefix they use: "Configurator.ServersConfigEditor." for ServersConfigEditorStrings and
 * "Configurator.ServerSettingsEditor." for ServerSettingsEditorStrings.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ServersConfigEditorStrings {
            /// <summary>
            /// Nearly every accessor here builds its key as "Configurator.ServersConfigEditor."
            /// plus the method name. For example, this method asks for
            /// "Configurator.ServersConfigEditor.AutoChannelsDistributionImp". GetInstance is
            /// called again inside each method and nothing is stored, so every call reads the store
            /// afresh. Methods in both classes are ordered alphabetically by name, ignoring case,
            /// and a new accessor belongs in that sequence.
            /// </summary>
            public static string AutoChannelsDistributionImp() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoChannelsDistributionImp");
            }
            /// <summary>
            /// The key suffix matches the method name exactly: "AutoChannelsDistributionNoServers".
            /// To rename the method without changing the text shown, leave the literal as it is,
            /// because only the literal takes part in the lookup.
            /// </summary>
            public static string AutoChannelsDistributionNoServers() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoChannelsDistributionNoServers");
            }
            /// <summary>
            /// The key here is the prefix plus "AutoChooseReservedChannelsConfirm". The method adds
            /// nothing around the lookup, so the caller receives exactly the store's string for
            /// that key.
            /// </summary>
            public static string AutoChooseReservedChannelsConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoChooseReservedChannelsConfirm");
            }
            /// <summary>
            /// This starts a run of Auto...DistributionError accessors that continues to
            /// AutoTrackingDistributionError. The methods in this run differ only in the final key
            /// segment, so adding another means copying this two-line shape and changing only the
            /// method name and the key suffix.
            /// </summary>
            public static string AutoCrowdCountingDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoCrowdCountingDistributionError");
            }
            public static string AutoFaceDetectorsDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoFaceDetectorsDistributionError");
            }
            public static string AutoFaceRecognitionsDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoFaceRecognitionsDistributionError");
            }
            public static string AutoFireAndSmokeDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoFireAndSmokeDistributionError");
            }
            public static string AutoHardHatDetectionDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoHardHatDetectionDistributionError");
            }
            public static string AutoHeatMapDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoHeatMapDistributionError");
            }
            public static string AutoInterSearchModulesDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoInterSearchModulesDistributionError");
            }
            /// <summary>
            /// The "3D" in the name and the key decides the sort order here. By character value,
            /// '3' comes before 'D', so this accessor sits above AutoPeopleCntDistributionError.
            /// </summary>
            public static string AutoPeopleCnt3DDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoPeopleCnt3DDistributionError");
            }
            public static string AutoPeopleCntDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoPeopleCntDistributionError");
            }
            public static string AutoPersonalControlDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoPersonalControlDistributionError");
            }
            /// <summary>
            /// This key keeps the lowercase "Platerecognitions" exactly as the method name spells
            /// it. Because the literal is passed unchanged, it must match the store's entry
            /// exactly, and it must not be merged with the differently cased key in the next
            /// accessor.
            /// </summary>
            public static string AutoPlaterecognitionsAutomarshalDistributorError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoPlaterecognitionsAutomarshalDistributorError");
            }
            /// <summary>
            /// The capital R in "PlateRecognitions" sets this key apart from the one in the
            /// accessor above. The two methods resolve separate entries and can return different
            /// text.
            /// </summary>
            public static string AutoPlateRecognitionsDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoPlateRecognitionsDistributionError");
            }
            public static string AutoPtzModulesDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoPtzModulesDistributionError");
            }
            public static string AutoQueueCountingDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoQueueCountingDistributionError");
            }
            public static string AutoReservedChannelsDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoReservedChannelsDistributionError");
            }
            public static string AutoShelfFullnessDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoShelfFullnessDistributionError");
            }
            public static string AutoSoundsModulesDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoSoundsModulesDistributionError");
            }
            public static string AutoTrackingDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoTrackingDistributionError");
            }
            /// <summary>
            /// CanSendMobilePush and CanSendMobilePushPermission resolve two separate keys, and the
            /// second key simply extends the first. Each method still performs its own independent
            /// lookup.
            /// </summary>
            public static string CanSendMobilePush() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.CanSendMobilePush");
            }
            public static string CanSendMobilePushPermission() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.CanSendMobilePushPermission");
            }
            /// <summary>
            /// The key segment is "ChannelIsBindToServer", spelled as the method name. In the
            /// ordering it comes before ChannelsDistributionMode, because "ChannelI" sorts ahead of
            /// "Channels".
            /// </summary>
            public static string ChannelIsBindToServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ChannelIsBindToServer");
            }
            public static string ChannelsDistributionMode() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ChannelsDistributionMode");
            }
            public static string ChannelsLimitsExceeded() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ChannelsLimitsExceeded");
            }
            public static string ClearChannelsDistributionConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ClearChannelsDistributionConfirm");
            }
            /// <summary>
            /// The key is "Configurator.ServersConfigEditor.Configure", a single-word segment that
            /// sits directly under the prefix, just like the longer names.
            /// </summary>
            public static string Configure() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.Configure");
            }
            public static string ContinueWaitingRestartingServerDialogText() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ContinueWaitingRestartingServerDialogText");
            }
            public static string DeactivateReplicationServerConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.DeactivateReplicationServerConfirm");
            }
            public static string ErrorChangeBindToServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ErrorChangeBindToServer");
            }
            /// <summary>
            /// The icon-hint accessors (FaceDetect, Interactive, Ptz and Sound) follow the same
            /// pattern but are scattered through the class, because the order goes by name rather
            /// than by topic.
            /// </summary>
            public static string FaceDetectModuleIconHint() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.FaceDetectModuleIconHint");
            }
            public static string IncorrectServerEdition() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.IncorrectServerEdition");
            }
            public static string InsufficientRightsForBindChannels() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.InsufficientRightsForBindChannels");
            }
            public static string InteractiveModuleIconHint() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.InteractiveModuleIconHint");
            }
            /// <summary>
            /// LicenceLimits and LicenseTabName spell the word differently, and each key copies its
            /// own method's spelling. Making the spelling consistent in one method requires the
            /// matching store entry to change as well, or the lookup would use a different key.
            /// </summary>
            public static string LicenceLimits() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.LicenceLimits");
            }
            public static string LicenseTabName() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.LicenseTabName");
            }
            public static string MoveDown() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.MoveDown");
            }
            /// <summary>
            /// The Hotkey accessors resolve their own keys, separate from MoveDown and MoveUp. The
            /// pairs share nothing but the name stem, so changing one key does not affect the
            /// other.
            /// </summary>
            public static string MoveDownHotkey() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.MoveDownHotkey");
            }
            public static string MoveUp() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.MoveUp");
            }
            public static string MoveUpHotkey() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.MoveUpHotkey");
            }
            /// <summary>
            /// The "Adress" spelling appears in both the method name and the key. The key has to
            /// keep that spelling to stay matched to the existing entry, whatever the method is
            /// called.
            /// </summary>
            public static string NewServerAdressInputDialog() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.NewServerAdressInputDialog");
            }
            public static string NewServerAdressInputDialogTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.NewServerAdressInputDialogTitle");
            }
            public static string NewServerDefaultName() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.NewServerDefaultName");
            }
            /// <summary>
            /// In this method the key does not mirror the name. The method is PtzModuleIconHint,
            /// but it requests "Configurator.ServersConfigEditor.PTZModuleIconHint" with PTZ in
            /// capitals. The name therefore cannot be used to derive the key, and a refactor that
            /// rebuilds keys from method names would produce "PtzModuleIconHint" and so ask for a
            /// different key.
            /// </summary>
            public static string PtzModuleIconHint() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.PTZModuleIconHint");
            }
            public static string Rename() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.Rename");
            }
            public static string ReplicationServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ReplicationServer");
            }
            public static string ServerAddressIsChanged() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerAddressIsChanged");
            }
            public static string ServerInfoTabName() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerInfoTabName");
            }
            /// <summary>
            /// ServerIsAlreadyBinded and ServerIsAlreadyConnected come after ServerInfoTabName,
            /// because "ServerIn" sorts before "ServerIs". Each resolves its own key under the same
            /// prefix.
            /// </summary>
            public static string ServerIsAlreadyBinded() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerIsAlreadyBinded");
            }
            public static string ServerIsAlreadyConnected() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerIsAlreadyConnected");
            }
            public static string ServerLoopbackAddressConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerLoopbackAddressConfirm");
            }
            public static string ServerRestartingCaption() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerRestartingCaption");
            }
            /// <summary>
            /// In the case-insensitive order, ServersLimitsExceeded comes before ServerUnbinded
            /// ("Servers" before "ServerU"). A case-sensitive ordinal sort would reverse the pair,
            /// so use case-insensitive order when inserting new accessors.
            /// </summary>
            public static string ServersLimitsExceeded() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServersLimitsExceeded");
            }
            public static string ServerUnbinded() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.ServerUnbinded");
            }
            public static string SoundModuleIconHint() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.SoundModuleIconHint");
            }
            /// <summary>
            /// UnbindServerConfirm and UnbindServerError are separate lookups. A caller that wants
            /// both strings makes two calls, and the store is consulted once for each.
            /// </summary>
            public static string UnbindServerConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UnbindServerConfirm");
            }
            public static string UnbindServerError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UnbindServerError");
            }
            public static string UpnpNotConfigured() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UpnpNotConfigured");
            }
            /// <summary>
            /// The three UpnpStatus accessors share the key stem "UpnpStatus" and differ only in
            /// the final word. UpnpNotConfigured sits just above them because "UpnpN" sorts before
            /// "UpnpS".
            /// </summary>
            public static string UpnpStatusActive() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UpnpStatusActive");
            }
            public static string UpnpStatusIncorrectConfig() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UpnpStatusIncorrectConfig");
            }
            public static string UpnpStatusLicenceError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UpnpStatusLicenceError");
            }
            /// <summary>
            /// Each Use...Reservation accessor has a matching ...Tooltip accessor whose key adds
            /// "Tooltip" to the base name. The two keys in a pair are independent entries.
            /// </summary>
            public static string UseFastReservation() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UseFastReservation");
            }
            public static string UseFastReservationTooltip() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UseFastReservationTooltip");
            }
            public static string UsePermanentReservation() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UsePermanentReservation");
            }
            public static string UsePermanentReservationTooltip() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.UsePermanentReservationTooltip");
            }
            public static string VideoAnalyticsServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.VideoAnalyticsServer");
            }
            /// <summary>
            /// This is the last accessor under the "Configurator.ServersConfigEditor." prefix.
            /// Anything added after it but inside the next class would take the other prefix.
            /// </summary>
            public static string WaitForServerReload() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.WaitForServerReload");
            }
        }
        public static partial class ServerSettingsEditorStrings {
            /// <summary>
            /// The second nested class follows the same pattern with the prefix
            /// "Configurator.ServerSettingsEditor." (singular "Server", "Settings" rather than
            /// "Config"). For example, this method resolves
            /// "Configurator.ServerSettingsEditor.ApplyConfigFailed". Copying an accessor from the
            /// first class without changing the prefix would look up a key in the wrong section.
            /// </summary>
            public static string ApplyConfigFailed() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ApplyConfigFailed");
            }
            public static string ApplyConfigNetworkDiskWarning() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ApplyConfigNetworkDiskWarning");
            }
            public static string ApplyIpNetworkSettings() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ApplyIpNetworkSettings");
            }
            public static string ApplyServerSettingsRequest() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ApplyServerSettingsRequest");
            }
            /// <summary>
            /// In this method the key does not follow the name. ArchiveDescription requests
            /// "Configurator.ServerSettingsEditor.ArchivDescription", without the "e" before
            /// "Description". Keep the literal as it is, because the store entry is found only by
            /// that exact key.
            /// </summary>
            public static string ArchiveDescription() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ArchivDescription");
            }
            public static string ArchivePathChangeConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ArchivePathChangeConfirm");
            }
            /// <summary>
            /// ArchivePathChangeConfirm and ArchivePathChangeDeniedForNvr share the key stem
            /// "ArchivePathChange". Each returns its own entry, and neither method depends on the
            /// other.
            /// </summary>
            public static string ArchivePathChangeDeniedForNvr() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ArchivePathChangeDeniedForNvr");
            }
            public static string ArchiveSizeInDaysChangeConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ArchiveSizeInDaysChangeConfirm");
            }
            /// <summary>
            /// ArchivingLogsProcess comes after the Archive... accessors because "Archive" sorts
            /// before "Archivi". Its key follows its name with no change.
            /// </summary>
            public static string ArchivingLogsProcess() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ArchivingLogsProcess");
            }
            /// <summary>
            /// The CheckLogicDrive accessors that start here run through
            /// CheckLogicDriveWithStrangeArchiveFiles. Every key in this run is the prefix plus the
            /// method name, letter for letter, so the names can be used to locate the matching
            /// store entries.
            /// </summary>
            public static string CheckLogicDriveAppendToArchiveAction() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveAppendToArchiveAction");
            }
            public static string CheckLogicDriveCancelAction() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveCancelAction");
            }
            /// <summary>
            /// In the ordering, ConflictResolverSubTitle comes before ConflictResolverTitle because
            /// "Sub" sorts before "Tit". The two keys are separate entries.
            /// </summary>
            public static string CheckLogicDriveConflictResolverSubTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveConflictResolverSubTitle");
            }
            public static string CheckLogicDriveConflictResolverTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveConflictResolverTitle");
            }
            public static string CheckLogicDriveDeleteArchiveAction() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveDeleteArchiveAction");
            }
            public static string CheckLogicDriveDeleteWarningQuestion() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveDeleteWarningQuestion");
            }
            public static string CheckLogicDriveDriveNotFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveDriveNotFound");
            }
            /// <summary>
            /// The "Dublicate" spelling is shared by the method name and the key in this accessor
            /// and the next. Any change to one must go with a change to the store entry, or the
            /// lookup will ask for a key that has no entry.
            /// </summary>
            public static string CheckLogicDriveDublicateDriveIdFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveDublicateDriveIdFound");
            }
            public static string CheckLogicDriveDublicateDriveLetterFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveDublicateDriveLetterFound");
            }
            public static string CheckLogicDriveFoundForeignArchive() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveFoundForeignArchive");
            }
            public static string CheckLogicDriveReceiveError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveReceiveError");
            }
            public static string CheckLogicDriveSuccessAppend() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveSuccessAppend");
            }
            public static string CheckLogicDriveSuccessDelete() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveSuccessDelete");
            }
            public static string CheckLogicDriveUnexpectedError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveUnexpectedError");
            }
            public static string CheckLogicDriveWithStrangeArchiveFiles() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CheckLogicDriveWithStrangeArchiveFiles");
            }
            /// <summary>
            /// The three ClientAutoUpdateAvailabilityStatus accessors end in Fail, OK and
            /// VersionMismatch. Each key matches its method name, including the uppercase "OK".
            /// </summary>
            public static string ClientAutoUpdateAvailabilityStatusFail() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ClientAutoUpdateAvailabilityStatusFail");
            }
            public static string ClientAutoUpdateAvailabilityStatusOK() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ClientAutoUpdateAvailabilityStatusOK");
            }
            public static string ClientAutoUpdateAvailabilityStatusVersionMismatch() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ClientAutoUpdateAvailabilityStatusVersionMismatch");
            }
            public static string ClientAutoUpdateEnabled() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ClientAutoUpdateEnabled");
            }
            /// <summary>
            /// The key here is "CLientAutoUpdateSettingsHeader", with a capital L, while the method
            /// is ClientAutoUpdateSettingsHeader. Keep the key exactly as written, since
            /// neighbouring keys such as "ClientAutoUpdateEnabled" use a different casing and are
            /// separate entries.
            /// </summary>
            public static string ClientAutoUpdateSettingsHeader() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.CLientAutoUpdateSettingsHeader");
            }
            /// <summary>
            /// The Computer...Request accessors come in Failed/Success pairs, for Reset and
            /// Shutdown. Each of the four methods resolves its own key with no shared logic.
            /// </summary>
            public static string ComputerResetRequestFailed() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ComputerResetRequestFailed");
            }
            public static string ComputerResetRequestSuccess() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ComputerResetRequestSuccess");
            }
            public static string ComputerShutdownRequestFailed() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ComputerShutdownRequestFailed");
            }
            public static string ComputerShutdownRequestSuccess() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ComputerShutdownRequestSuccess");
            }
            /// <summary>
            /// ConfigIsApplied, ConfigName and ConfigTimestamp sit after the Computer accessors
            /// because "Com" sorts before "Con". ConfirmShutdownComputer follows them because
            /// "Confi-g" sorts before "Confi-r".
            /// </summary>
            public static string ConfigIsApplied() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ConfigIsApplied");
            }
            public static string ConfigName() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ConfigName");
            }
            public static string ConfigTimestamp() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ConfigTimestamp");
            }
            public static string ConfirmShutdownComputer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.ConfirmShutdownComputer");
            }
            /// <summary>
            /// DatabaseOnNetworkDriveWarning resolves its own key. It is distinct from
            /// ApplyConfigNetworkDiskWarning in the same class, even though both names mention
            /// network storage.
            /// </summary>
            public static string DatabaseOnNetworkDriveWarning() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.DatabaseOnNetworkDriveWarning");
            }
            public static string DownloadingErrorLogs() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.DownloadingErrorLogs");
            }
            /// <summary>
            /// DriveConfFilesBlockedOrCorrupted and DriveConfFilesNotExists close the second class,
            /// and both keys follow their method names exactly. Any accessor added after them
            /// should use this class's prefix and keep the alphabetical position.
            /// </summary>
            public static string DriveConfFilesBlockedOrCorrupted() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.DriveConfFilesBlockedOrCorrupted");
            }
            public static string DriveConfFilesNotExists() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServerSettingsEditor.DriveConfFilesNotExists");
            }
        }
    }
}
