/*
 * Maps the server settings editor's message texts to lookups in a shared localization store. Each
 * accessor calls LocalizationStore.Instance() and passes one fixed dotted key to GetString, then
 * returns the result unchanged. The keys form a tree: the root prefix names the editor, and the
 * two nested classes each add one more segment before the entry name. No state is kept and the
 * calls need no set order, so callers can use any accessor at any time. Nothing is cached here, so
 * every call asks the store again and gets whatever it holds for that key at that moment.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;


namespace Localization
{
    public static partial class LocalizedStrings 
    {
        public static partial class ServerSettingsEditorStrings
        {
            /// <summary>
            /// Keys in this class are built by hand as the "Configurator.ServerSettingsEditor."
            /// prefix plus an entry name that usually matches the method name. For example, this
            /// method reads "Configurator.ServerSettingsEditor.DriveConfFilesNotMatch".
            /// </summary>
            public static string DriveConfFilesNotMatch()
            {
                // The key is a literal and is not derived from the method name at run time.
                // Renaming the method leaves the lookup as it is, while editing the string makes
                // the method read a different entry.
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DriveConfFilesNotMatch");
            }


            /// <summary>
            /// This is a separate lookup from the previous key, which has the same stem. Changing
            /// one of the two entries does not affect the other.
            /// </summary>
            public static string DriveConfFilesNotMatchInfo()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DriveConfFilesNotMatchInfo");
            }


            public static string DriveNotExists()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DriveNotExists");
            }


            public static string DrivesHardwareInfoRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DrivesHardwareInfoRequest");
            }


            public static string DrivesInfoRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DrivesInfoRequest");
            }


            /// <summary>
            /// The key uses the spelling "Dublicate", exactly as the method name does. Correcting
            /// the spelling in the key string would make GetString look up a different key than the
            /// one it reads now, so change it only together with the store's entry.
            /// </summary>
            public static string DublicateDriveId()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DublicateDriveId");
            }


            /// <summary>
            /// Uses the same "Dublicate" spelling in its key as DublicateDriveId. Any change to
            /// that spelling must be made to each of these keys and their store entries together.
            /// </summary>
            public static string DublicateDriveInfo()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DublicateDriveInfo");
            }


            public static string DublicateDriveName()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.DublicateDriveName");
            }


            public static string EmergencyDrive()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.EmergencyDrive");
            }


            public static string EnableDatabaseOnDrive()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.EnableDatabaseOnDrive");
            }


            public static string FirmwareTransfer()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.FirmwareTransfer");
            }


            public static string FirstReplicationFrameTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.FirstReplicationFrameTime");
            }


            /// <summary>
            /// Despite the verb in its name, this only returns a localized text. It performs no
            /// network query and has no side effects beyond the store lookup.
            /// </summary>
            public static string GetNetworkAdapters()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.GetNetworkAdapters");
            }


            /// <summary>
            /// Returns text only. Any request to the server is made by the caller, not here.
            /// </summary>
            public static string GetNetworkAdaptersRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.GetNetworkAdaptersRequest");
            }


            /// <summary>
            /// Returns the localized text for this key and does not fetch any time from a server.
            /// </summary>
            public static string GetServerTimeRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.GetServerTimeRequest");
            }


            public static string IncorrectArchivePath()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.IncorrectArchivePath");
            }


            public static string LastReplicationFrameTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LastReplicationFrameTime");
            }


            /// <summary>
            /// The key and the method name both use the spelling "Licence". The next three
            /// accessors follow the same spelling, so their keys stay consistent only if any
            /// renaming covers all four.
            /// </summary>
            public static string LicenceFileInstallError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LicenceFileInstallError");
            }


            public static string LicenceFileTransferCompleted()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LicenceFileTransferCompleted");
            }


            public static string LicenceFileTransferError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LicenceFileTransferError");
            }


            public static string LicenceFileWasntSelected()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LicenceFileWasntSelected");
            }


            public static string LinuxNVRLimits()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LinuxNVRLimits");
            }


            public static string LocalComputerCurrentTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LocalComputerCurrentTime");
            }


            public static string LogDownloadRequestError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LogDownloadRequestError");
            }


            /// <summary>
            /// The store's text is returned as it is, with no parsing or validation. Whatever
            /// format the caller needs must already be present in the stored entry.
            /// </summary>
            public static string LogsArchiveSaveDialogFilter()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LogsArchiveSaveDialogFilter");
            }


            public static string LogsArchiveSaveDialogTitle()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LogsArchiveSaveDialogTitle");
            }


            public static string LogsDownloadRequestSuccess()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.LogsDownloadRequestSuccess");
            }


            /// <summary>
            /// Returns a label string, not a server object or a role value.
            /// </summary>
            public static string MainServer()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.MainServer");
            }


            public static string MobileServerDescription()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.MobileServerDescription");
            }


            public static string NetworkSettingsHaveBeenApplied()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NetworkSettingsHaveBeenApplied");
            }


            public static string NewNetworkInterfaceSettingsApplied()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NewNetworkInterfaceSettingsApplied");
            }


            public static string NewNetworkInterfaceSettingsError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NewNetworkInterfaceSettingsError");
            }


            public static string NoSelectedDrives()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NoSelectedDrives");
            }


            public static string NotActualConfiguration()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NotActualConfiguration");
            }


            public static string NotChosen()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NotChosen");
            }


            public static string NotificationForDbOnNetworkDrive()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NotificationForDbOnNetworkDrive");
            }


            /// <summary>
            /// The key spells "NvrDIsk" with a capital I, so it differs from the method name's
            /// "NvrDisk". The lookup uses this literal text, so keep it as written unless the
            /// store's entry is renamed with it.
            /// </summary>
            public static string NvrDiskInUseByMcFormatError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NvrDIskInUseByMcFormatError");
            }


            /// <summary>
            /// The key begins with "NVR" in capitals, while the method name uses "Nvr". The literal
            /// key is what GetString receives.
            /// </summary>
            public static string NvrDriveFormatError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NVRDriveFormatError");
            }


            /// <summary>
            /// Like the preceding accessor, the key uses the "NVR" capitalization and not the
            /// method's "Nvr".
            /// </summary>
            public static string NvrDriveFormatSuccess()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NVRDriveFormatSuccess");
            }


            /// <summary>
            /// The key again uses "NVR" in capitals. The method name has no effect on which entry
            /// is read.
            /// </summary>
            public static string NvrDriveNotSelected()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NVRDriveNotSelected");
            }


            /// <summary>
            /// This is the last of the accessors whose key is written with "NVR" while the method
            /// name uses "Nvr".
            /// </summary>
            public static string NvrWrongPartitionForFormat()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.NVRWrongPartitionForFormat");
            }


            public static string OnLinuxDisabledTooltip()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.OnLinuxDisabledTooltip");
            }


            /// <summary>
            /// Returns the stored text unchanged. Nothing here builds or checks a filter pattern.
            /// </summary>
            public static string OpenLicenceDialogFilter()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.OpenLicenceDialogFilter");
            }


            public static string PortOpeningEnable()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.PortOpeningEnable");
            }


            public static string RemoteComputerCurrentTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.RemoteComputerCurrentTime");
            }


            /// <summary>
            /// This and the following Replication accessors each read their own key. They share no
            /// state, so any one of them can be called in any order.
            /// </summary>
            public static string ReplicationDeactivated()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationDeactivated");
            }


            public static string ReplicationDepth()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationDepth");
            }


            public static string ReplicationError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationError");
            }


            public static string ReplicationInfoRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationInfoRequest");
            }


            public static string ReplicationManualEnabled()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationManualEnabled");
            }


            public static string ReplicationProgressHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationProgressHint");
            }


            public static string ReplicationScheduleEnabled()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationScheduleEnabled");
            }


            /// <summary>
            /// Each replication status text has its own key, with the status name appended to the
            /// editor prefix.
            /// </summary>
            public static string ReplicationStatusInit()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationStatusInit");
            }


            public static string ReplicationStatusNotAllServersAvailable()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationStatusNotAllServersAvailable");
            }


            public static string ReplicationStatusWaitingByScheduler()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationStatusWaitingByScheduler");
            }


            public static string ReplicationStatusWaitingByTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationStatusWaitingByTime");
            }


            public static string ReplicationStatusWorkingNow()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationStatusWorkingNow");
            }


            public static string ReplicationTimeProgressHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReplicationTimeProgressHint");
            }


            public static string ReservedServer()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ReservedServer");
            }


            public static string RtspEnabledWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.RtspEnabledWarning");
            }


            public static string RtspForLinuxWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.RtspForLinuxWarning");
            }


            public static string RtspIsMjpegEnabled()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.RtspIsMjpegEnabled");
            }


            public static string RtspIsMjpegEnabledHelpCaption()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.RtspIsMjpegEnabledHelpCaption");
            }


            /// <summary>
            /// Returns label text and not an address value.
            /// </summary>
            public static string ServerAddress()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerAddress");
            }


            public static string ServerArchiveDepth()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerArchiveDepth");
            }


            public static string ServerArchiveFirstTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerArchiveFirstTime");
            }


            public static string ServerArchiveLastTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerArchiveLastTime");
            }


            public static string ServerBindRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerBindRequest");
            }


            public static string ServerInfoRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerInfoRequest");
            }


            public static string ServerInitTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerInitTime");
            }


            public static string ServerIsUnblocked()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerIsUnblocked");
            }


            /// <summary>
            /// Returns the localized warning text only. Nothing here checks or changes a port.
            /// </summary>
            public static string ServerPortChangeWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerPortChangeWarning");
            }


            public static string ServerResetRequestFailed()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerResetRequestFailed");
            }


            public static string ServerResetRequestSuccess()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerResetRequestSuccess");
            }


            public static string ServerSettingsWasntApplied()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerSettingsWasntApplied");
            }


            public static string ServerState()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerState");
            }


            public static string ServerUnavailable()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerUnavailable");
            }


            public static string ServerUnbindRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ServerUnbindRequest");
            }


            /// <summary>
            /// Returns a text only. Calling it does not change the system time.
            /// </summary>
            public static string SetSystemTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.SetSystemTime");
            }


            public static string SettingsType()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.SettingsType");
            }


            /// <summary>
            /// Returns a text only. Calling it does not shut anything down.
            /// </summary>
            public static string ShutdownComputer()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ShutdownComputer");
            }


            public static string SyncTimeAction()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.SyncTimeAction");
            }


            public static string SyncTimeTip()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.SyncTimeTip");
            }


            public static string UnblockServerFailed()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UnblockServerFailed");
            }


            public static string UnblockServerRequest()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UnblockServerRequest");
            }


            /// <summary>
            /// Returns the stored text unchanged, as the other dialog-filter accessors do.
            /// </summary>
            public static string UpdateFileDialogFilter()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UpdateFileDialogFilter");
            }


            public static string UpdateFileWasntSelected()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UpdateFileWasntSelected");
            }


            public static string UpdateTransferCompleted()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UpdateTransferCompleted");
            }


            public static string UpdateTransferError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UpdateTransferError");
            }


            /// <summary>
            /// Returns a caption string, not a setting value. Nothing here turns anything on or
            /// off.
            /// </summary>
            public static string UseUpnp()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.UseUpnp");
            }


            public static string WaitingServerResponse()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.WaitingServerResponse");
            }


            public static string WrongAddressMaskInput()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.WrongAddressMaskInput");
            }


            /// <summary>
            /// The key spells "Adress" with one d, while the method name spells "Address". Lookup
            /// uses the key literal as written.
            /// </summary>
            public static string WrongGatewayAddressInput()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.WrongGatewayAdressInput");
            }


            public static string WrongIpAddressInput()
            {
                return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.WrongIpAddressInput");
            }



            /// <summary>
            /// Keys in this nested class insert the segment "ArchiveOptionsExpander." between the
            /// editor prefix and the entry name. This class is not declared partial, so its members
            /// can only be declared here.
            /// </summary>
            public static class ArchiveOptionsExpanderStrings
            {
                /// <summary>
                /// For example, this method reads
                /// "Configurator.ServerSettingsEditor.ArchiveOptionsExpander.ArchiveAndDb", which
                /// is the root prefix, then the nested segment, then the name.
                /// </summary>
                public static string ArchiveAndDb()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.ArchiveAndDb");
                }


                public static string ArchiveOnly()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.ArchiveOnly");
                }


                public static string DbOnly()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.DbOnly");
                }


                public static string DriveArchiveMode()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.DriveArchiveMode");
                }


                /// <summary>
                /// Its key ends in "Duplicate", with the usual spelling. This is a different entry
                /// from the "Dublicate" keys in the outer class.
                /// </summary>
                public static string Duplicate()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.Duplicate");
                }


                public static string Emergency()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.Emergency");
                }


                public static string EmergencyAndDb()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.EmergencyAndDb");
                }


                /// <summary>
                /// Like its siblings, this returns display text only and holds no mode value.
                /// </summary>
                public static string NotUsed()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ArchiveOptionsExpander.NotUsed");
                }
            }


            public static partial class ExternalSystemSyncStrings
            {
                /// <summary>
                /// Keys in this nested class insert "ExternalSystemSync.", which is the class name
                /// without its "Strings" suffix. Because the class is partial, members declared
                /// elsewhere in the same class are meant to follow the same key pattern.
                /// </summary>
                public static string AlreadySynchronized()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.AlreadySynchronized");
                }


                public static string CantSynchronize()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.CantSynchronize");
                }


                public static string Complete()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.Complete");
                }


                /// <summary>
                /// Returns the stored unit text as it is. No number is inserted or formatted here,
                /// so any combining with a count happens in the caller.
                /// </summary>
                public static string Days()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.Days");
                }


                public static string Header()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.Header");
                }


                /// <summary>
                /// Works like Days: it returns the stored unit text with no arguments inserted.
                /// </summary>
                public static string Hours()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.Hours");
                }


                public static string LastStatusUpdate()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.LastStatusUpdate");
                }


                /// <summary>
                /// Like every accessor here, it makes one fresh store call and returns the result,
                /// with no fallback text supplied in this class.
                /// </summary>
                public static string Light()
                {
                    return LocalizationStore.Instance().GetString("Configurator.ServerSettingsEditor.ExternalSystemSync.Light");
                }
            }

        }
    
    }

}
