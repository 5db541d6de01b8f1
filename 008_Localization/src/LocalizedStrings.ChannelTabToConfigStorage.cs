/*
 * Supplies the configurator's display text. Each accessor takes the localization store's singleton
 * and asks it for one string by a fixed dotted key. The nested static classes group accessors by
 * screen or component, and each key carries the matching "Configurator.<Group>." prefix so a group
 * and its keys stay aligned. No state is kept here: every call fetches the store again, so a
 * result follows whatever the store holds at call time. No call order is needed beyond the store
 * being able to answer. Method names usually mirror the key's last segment, but where they differ,
 * only the literal key decides the lookup.
 */
namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class ChannelTabStrings
        {
            /// <summary>
            /// In the ChannelTab group, every key is "Configurator.ChannelTab." followed by exactly
            /// the method name. Here a key can be rebuilt from the method name alone, which does
            /// not hold for all the groups below.
            /// </summary>
            public static string PersonalMonitoring()
            {
                // GetInstance is called on every request rather than kept in a field. Nothing from
                // one call carries into the next, and the text returned is whatever the store
                // gives for this key at that moment.
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PersonalMonitoring");
            }

            /// <summary>
            /// Perspective, PerspectiveMustBeActive and PerspectiveSettings share a stem but are
            /// three independent store entries. Editing one literal leaves the other two untouched.
            /// </summary>
            public static string Perspective()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.Perspective");
            }

            /// <summary>
            /// Passes the text back without any check of its own. Deciding when a
            /// perspective-related message applies is left entirely to whoever calls this accessor.
            /// </summary>
            public static string PerspectiveMustBeActive()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PerspectiveMustBeActive");
            }

            public static string PerspectiveSettings()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PerspectiveSettings");
            }

            public static string PlansHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlansHeader");
            }

            /// <summary>
            /// PlatesComplete and PlatesLight are two separate keys under the same stem. Which one
            /// is shown is not decided here, since neither accessor takes an argument.
            /// </summary>
            public static string PlatesComplete()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlatesComplete");
            }

            public static string PlatesLight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlatesLight");
            }

            /// <summary>
            /// The four PlatformDisabledFeatures accessors share one long key prefix. Only the
            /// final segment (WillDisableWarning, WindowHeaderGroupCameras, WindowHeaderOneCamera,
            /// WindowTitle) tells them apart, so a typo there would select a different or unknown
            /// entry.
            /// </summary>
            public static string PlatformDisabledFeaturesWillDisableWarning()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlatformDisabledFeaturesWillDisableWarning");
            }

            /// <summary>
            /// Separate keys exist for the group-of-cameras and one-camera headers. These accessors
            /// take no count, so choosing between them by the number of cameras happens outside
            /// this class.
            /// </summary>
            public static string PlatformDisabledFeaturesWindowHeaderGroupCameras()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlatformDisabledFeaturesWindowHeaderGroupCameras");
            }

            public static string PlatformDisabledFeaturesWindowHeaderOneCamera()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlatformDisabledFeaturesWindowHeaderOneCamera");
            }

            public static string PlatformDisabledFeaturesWindowTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.PlatformDisabledFeaturesWindowTitle");
            }

            public static string RightOnChannel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.RightOnChannel");
            }

            public static string Sabotage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.Sabotage");
            }

            /// <summary>
            /// Returns only the label text for the save action. Nothing in this method saves or
            /// touches any configuration.
            /// </summary>
            public static string SaveConfig()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SaveConfig");
            }

            public static string Scenario()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.Scenario");
            }

            /// <summary>
            /// SecondThinningLayerHelp and SecondThinningStage are different keys despite the
            /// shared "SecondThinning" start. Note "Layer" in one and "Stage" in the other when
            /// matching them to resource entries.
            /// </summary>
            public static string SecondThinningLayerHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SecondThinningLayerHelp");
            }

            public static string SecondThinningStage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SecondThinningStage");
            }

            public static string ServersList()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.ServersList");
            }

            public static string SettingsSuccessCleaned()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SettingsSuccessCleaned");
            }

            public static string SmokeFire()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SmokeFire");
            }

            public static string SoundDetector()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SoundDetector");
            }

            /// <summary>
            /// Like PerspectiveMustBeActive above, this is a plain message string. The rule it
            /// words is not enforced here, since the method only performs a lookup.
            /// </summary>
            public static string SoundMustBeActive()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.SoundMustBeActive");
            }

            public static string TrialLicenseInformation()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.TrialLicenseInformation");
            }

            /// <summary>
            /// Takes no arguments and returns the store's text unchanged. If the entry holds a
            /// placeholder for the number of days, filling it in is up to the caller, not this
            /// accessor.
            /// </summary>
            public static string TrialLicenseLeftDays()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.TrialLicenseLeftDays");
            }

            public static string UnavailableForVideoAnalyticsServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.UnavailableForVideoAnalyticsServer");
            }

            public static string UseOnlyIFramesHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.UseOnlyIFramesHelp");
            }

            public static string ZonesAndSizes()
            {
                // Last member of the ChannelTab group. The key follows the same
                // prefix-plus-method-name rule as every other accessor in this group.
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelTab.ZonesAndSizes");
            }
        }

        /// <summary>
        /// Accessors for "Configurator.CheckChannelsStatesForm." keys. Unlike ChannelTab, several
        /// method names here do not equal the key's last segment, so when editing, copy the literal
        /// key rather than deriving it from the method name.
        /// </summary>
        public static class CheckChannelsStatesFormStrings
        {
            /// <summary>
            /// AlternativeRtspUrl, MainRtspUrl, SecondAlternativeRtspUrl and
            /// ThirdAlternativeRtspUrl are four independent entries. The plain "Alternative" key
            /// has no ordinal in its name, while the later ones spell Second and Third in both
            /// method and key.
            /// </summary>
            public static string AlternativeRtspUrl()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.AlternativeRtspUrl");
            }

            /// <summary>
            /// The method spells the number as a word, but the key ends in the digit:
            /// ExportDialogFilterOne reads "ExportDialogFilter1". Renaming the method is harmless,
            /// while changing the literal changes which entry is read.
            /// </summary>
            public static string ExportDialogFilterOne()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.ExportDialogFilter1");
            }

            /// <summary>
            /// Same word-to-digit pairing as the previous accessor: ExportDialogFilterTwo maps to
            /// key segment "ExportDialogFilter2".
            /// </summary>
            public static string ExportDialogFilterTwo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.ExportDialogFilter2");
            }

            public static string ExportError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.ExportError");
            }

            /// <summary>
            /// The key segment is "ExportErrorTtitle", which is not the method name. The store
            /// matches the literal exactly, so it must stay spelled as the store's entry is.
            /// </summary>
            public static string ExportErrorTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.ExportErrorTtitle");
            }

            public static string MainRtspUrl()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.MainRtspUrl");
            }

            public static string SecondAlternativeRtspUrl()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.SecondAlternativeRtspUrl");
            }

            /// <summary>
            /// Unlike the four RTSP URL entries, this key has no "Url" stem. It is a standalone
            /// message in the same form group.
            /// </summary>
            public static string StreamFormatNotSelected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.StreamFormatNotSelected");
            }

            public static string ThirdAlternativeRtspUrl()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckChannelsStatesForm.ThirdAlternativeRtspUrl");
            }
        }

        /// <summary>
        /// Accessors for "Configurator.CheckServersStatesForm." keys. As in ChannelTab, each of the
        /// five method names equals its key's last segment exactly.
        /// </summary>
        public static class CheckServersStatesFormStrings
        {
            public static string InCheckingStatus()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckServersStatesForm.InCheckingStatus");
            }

            /// <summary>
            /// ServerBelongsToAnotherSystem and ServerIsNotConfigured are distinct message keys.
            /// Nothing here tests a server's state; only the wording is fetched.
            /// </summary>
            public static string ServerBelongsToAnotherSystem()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckServersStatesForm.ServerBelongsToAnotherSystem");
            }

            public static string ServerInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckServersStatesForm.ServerInfo");
            }

            public static string ServerIsNotConfigured()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckServersStatesForm.ServerIsNotConfigured");
            }

            /// <summary>
            /// WindowTitle is a short, common name, but the group prefix keeps it separate from any
            /// other form's title key in the store.
            /// </summary>
            public static string WindowTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CheckServersStatesForm.WindowTitle");
            }
        }

        /// <summary>
        /// Accessors for "Configurator.CommonConfigEditor." keys. Tab accessors drop the key's
        /// "Name" suffix, so ApplyConfigTab reads "ApplyConfigTabName". Help accessors reorder the
        /// key: AddCameraHelpButtonText reads "ConfiguratorHelpButtonTextAddCamera".
        /// </summary>
        public static class CommonConfigEditorStrings
        {
            public static string ApplyConfigTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ApplyConfigTabName");
            }

            public static string ChannelsTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ChannelsTabName");
            }

            public static string CheckingConfigIntegrityError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.CheckingConfigIntegrityError");
            }

            public static string CloseConfirm()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.CloseConfirm");
            }

            /// <summary>
            /// The three help-button accessors all read keys starting "ConfiguratorHelpButtonText"
            /// and put the subject last in the key but first in the method name. Searching the
            /// resources for the method name will not find the entry.
            /// </summary>
            public static string AddCameraHelpButtonText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpButtonTextAddCamera");
            }

            public static string ArchiveSettingsHelpButtonText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpButtonTextArchiveSettings");
            }

            public static string SaveChangesHelpButtonText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpButtonTextSaveChanges");
            }

            /// <summary>
            /// Help headers use keys starting "ConfiguratorHelpHeader", and help texts use
            /// "ConfiguratorHelpText". A header and its body are separate lookups, and pairing them
            /// is not done here.
            /// </summary>
            public static string ArchiveOnSystemDriveHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpHeaderArchiveOnSystemDrive");
            }

            public static string BadDrivesHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpHeaderBadDrives");
            }

            public static string ConfigChangedHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpHeaderConfigChanged");
            }

            public static string NoArchiveDrivesHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpHeaderNoArchiveDrives");
            }

            public static string NoCamerasHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpHeaderNoCameras");
            }

            public static string ArchiveOnSystemDriveHelpText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpTextArchiveOnSystemDrive");
            }

            /// <summary>
            /// The text key says BadArchive while the header key above says BadDrives. The two
            /// segments differ, so each must be edited on its own literal.
            /// </summary>
            public static string BadArchiveHelpText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpTextBadArchive");
            }

            public static string ConfigChangedHelpText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpTextConfigChanged");
            }

            public static string NoCamerasHelpText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ConfiguratorHelpTextNoCameras");
            }

            public static string MapsTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.MapsTabName");
            }

            /// <summary>
            /// Off and On are two plain lookups. Nothing here turns a boolean into one of them; the
            /// caller picks the accessor.
            /// </summary>
            public static string Off()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.Off");
            }

            public static string On()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.On");
            }

            public static string OtherSettingsTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.OtherSettingsTabName");
            }

            public static string PlansTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.PlansTabName");
            }

            public static string ServersTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.ServersTabName");
            }

            /// <summary>
            /// The key segment uses "UsersNGroups", and the method name spells it out as
            /// UsersAndGroups. The literal, not the method name, is what the store matches.
            /// </summary>
            public static string UsersAndGroupsTab()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.CommonConfigEditor.UsersNGroupsTabName");
            }
        }

        public static partial class ConfigStorageStrings
        {
            /// <summary>
            /// First ConfigStorage accessor. Keys use "Configurator.ConfigStorage.", and most names
            /// match the last segment, with exceptions marked below.
            /// </summary>
            public static string AboutMainServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AboutMainServer");
            }

            public static string ActualAddress()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ActualAddress");
            }

            public static string Actualization()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Actualization");
            }

            public static string ActualizationHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ActualizationHeader");
            }

            public static string AdaptersList()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AdaptersList");
            }

            public static string AddingServerIncorrectLicense()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AddingServerIncorrectLicense");
            }

            /// <summary>
            /// SecondAddress maps to key segment "Address2". The method name moves the number to
            /// the front as a word, so the two do not read alike.
            /// </summary>
            public static string SecondAddress()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Address2");
            }

            public static string AddSystem()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AddSystem");
            }

            /// <summary>
            /// Returns the connecting word on its own. Any joining of items into a phrase with it
            /// happens outside this class.
            /// </summary>
            public static string And()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.And");
            }

            public static string Attention()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Attention");
            }

            public static string AuthFor()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AuthFor");
            }

            public static string AutoSearch()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AutoSearch");
            }

            public static string AutoSearchHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.AutoSearchHeader");
            }

            public static string Back()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Back");
            }

            /// <summary>
            /// BackSecond maps to key "Back2". It is a separate entry from Back above, so the two
            /// may hold different text.
            /// </summary>
            public static string BackSecond()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Back2");
            }

            public static string BindableAddressGui()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.BindableAddressGui");
            }

            public static string BindSystemHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.BindSystemHeader");
            }

            public static string ButtonAddServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ButtonAddServer");
            }

            public static string ButtonChangeIp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ButtonChangeIp");
            }

            public static string ButtonChangePort()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ButtonChangePort");
            }

            /// <summary>
            /// The key segment is "ButtonMaikMain", identical to the method name. Both must change
            /// together only if the store's entry changes.
            /// </summary>
            public static string ButtonMaikMain()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ButtonMaikMain");
            }

            public static string ButtonUnbindServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ButtonUnbindServer");
            }

            public static string Cancel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Cancel");
            }

            public static string CanDetachServerWithNetworkLicense()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CanDetachServerWithNetworkLicense");
            }

            public static string CanDetachServerWithRegularAndReservedChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CanDetachServerWithRegularAndReservedChannels");
            }

            public static string CantChangePortMainServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantChangePortMainServer");
            }

            /// <summary>
            /// CantDetachMainServerGui starts a six-entry series. The first key has no suffix, and
            /// the following five end in digits 2 to 6, which the method names spell as words Two
            /// to Six.
            /// </summary>
            public static string CantDetachMainServerGui()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantDetachMainServerGui");
            }

            /// <summary>
            /// Maps to "CantDetachMainServerGui2". Each member of the series is independent, and
            /// nothing here joins them into one message.
            /// </summary>
            public static string CantDetachMainServerGuiTwo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantDetachMainServerGui2");
            }

            public static string CantDetachMainServerGuiThree()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantDetachMainServerGui3");
            }

            public static string CantDetachMainServerGuiFour()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantDetachMainServerGui4");
            }

            public static string CantDetachMainServerGuiFive()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantDetachMainServerGui5");
            }

            /// <summary>
            /// Maps to "CantDetachMainServerGui6", the last of the series.
            /// </summary>
            public static string CantDetachMainServerGuiSix()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantDetachMainServerGui6");
            }

            public static string CantFindServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantFindServer");
            }

            /// <summary>
            /// The key segment is "CantFixDisconncted", not the method name. The literal must match
            /// the store's entry character for character.
            /// </summary>
            public static string CantFixDisconnected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CantFixDisconncted");
            }

            /// <summary>
            /// ChangeIpHeaderTwo and ChangeIpTitleTwo read keys ending in the digit 2
            /// ("ChangeIpHeader2", "ChangeIpTitle2"). The method names spell the number as a word.
            /// </summary>
            public static string ChangeIpHeaderTwo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ChangeIpHeader2");
            }

            public static string ChangeIpTitleTwo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ChangeIpTitle2");
            }

            /// <summary>
            /// ChangeMainServerUrl and ChangeMainServerUrlOption are separate entries. Both only
            /// return text; no address is changed by these calls.
            /// </summary>
            public static string ChangeMainServerUrl()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ChangeMainServerUrl");
            }

            public static string ChangeMainServerUrlOption()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ChangeMainServerUrlOption");
            }

            public static string ChangesForOfflineServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ChangesForOfflineServer");
            }

            public static string ChooseHost()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ChooseHost");
            }

            public static string ClientName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ClientName");
            }

            public static string ClosingNvr()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ClosingNvr");
            }

            public static string CollapseAllTooltip()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.CollapseAllTooltip");
            }

            public static string ConfigIsNotActual()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ConfigIsNotActual");
            }

            public static string ConfigureSelectedServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ConfigureSelectedServer");
            }

            /// <summary>
            /// The "Help" variant is its own key, separate from ConfigureSelectedServer above, and
            /// is fetched independently.
            /// </summary>
            public static string ConfigureSelectedServerHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ConfigureSelectedServerHelp");
            }

            public static string ConfName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ConfName");
            }

            public static string Connect()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.Connect");
            }

            /// <summary>
            /// Last ConfigStorage accessor. Like the rest, it returns whatever the store gives for
            /// its key and holds nothing between calls.
            /// </summary>
            public static string ConnectedServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ConfigStorage.ConnectedServer");
            }
        }
    }
}
