/*
 * Turns fixed translation keys into display text: every method here asks the shared
 * LocalizationStore instance for one hard-coded key and returns whatever GetString gives back.
 * Static classes, some nested, group the keys by the prefix they share, so callers choose a string
 * by class path and method name instead of spelling out a key. Nothing is cached or kept in
 * fields, and each call fetches the store instance again, so a result reflects the store at the
 * moment of the call. No method takes arguments, and no order of calls is needed among them.
 */
namespace Localization
{
    /// <summary>
    /// Has no methods of its own, so every status window string is reached through the nested path
    /// StatusResources.MainWindowStatus.
    /// </summary>
    public static class StatusResources
    {
        /// <summary>
        /// Keys here all share the prefix "BrirarelStatusInfo.MainWindow.", and the method name
        /// matches the last key segment, so a renamed method must not change its key unless the
        /// translation store changes too.
        /// </summary>
        public static class MainWindowStatus
        {
            /// <summary>
            /// Every method in this class has the same shape: one GetInstance call, then one
            /// GetString call with a literal key. The class does not handle a key missing from the
            /// store, so whatever GetString returns for an unknown key reaches the caller
            /// unchanged.
            /// </summary>
            public static string ArchiveDepth() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ArchiveDepth");

            public static string ArchiveDisk() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ArchiveDisk");

            public static string ArchiveDiskType() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ArchiveDiskType");

            public static string ArchiveSize() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ArchiveSize");

            public static string ArchiveWriteSpeed() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ArchiveWriteSpeed");

            public static string ConfigurationName() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ConfigurationName");

            public static string ConfirmDlgText() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ConfirmDlgText");

            public static string ConstantReplicationEnabled() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ConstantReplicationEnabled");

            public static string CurrentState() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.CurrentState");

            public static string CurrentUserCantShutdown() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.CurrentUserCantShutdown");

            /// <summary>
            /// Drive, Drives, OneDrive and MultiplyDrives are four separate keys, not forms of one
            /// string. Nothing here takes a count, so the caller has to choose the singular or
            /// plural text itself.
            /// </summary>
            public static string Drive() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.Drive");

            public static string Drives() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.Drives");

            public static string DuplicateDrives() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.DuplicateDrives");

            public static string InstallLicence() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.InstallLicence");

            public static string InstallLicenceTooltip() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.InstallLicenceTooltip");

            public static string LastServerProblem() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.LastServerProblem");

            public static string LastTimeConfigurationApplied() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.LastTimeConfigurationApplied");

            /// <summary>
            /// This key is spelled with "License", while the two install keys above use "Licence".
            /// Each literal must match the store exactly as written, so making the spelling
            /// consistent in method names must leave the keys unchanged.
            /// </summary>
            public static string LicenseNotInstalled() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.LicenseNotInstalled");

            public static string MainDrives() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.MainDrives");

            public static string MenuItemClose() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.MenuItemClose");

            public static string MenuItemShow() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.MenuItemShow");

            public static string MsgServerNotAvailable() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.MsgServerNotAvailable");

            public static string MultiplyDrives() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.MultiplyDrives");

            public static string OneDrive() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.OneDrive");

            public static string Other() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.Other");

            public static string ProcessOfGettingData() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ProcessOfGettingData");

            /// <summary>
            /// ClientMainWindowStrings also has a ProgramName method, but it reads a different key.
            /// The two can return different text, and only the class path decides which one is
            /// read.
            /// </summary>
            public static string ProgramName() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ProgramName");

            public static string ReplicationServer() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ReplicationServer");

            public static string ReservedDrives() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ReservedDrives");

            public static string ReservedModeActivated() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ReservedModeActivated");

            public static string RunConfigurator() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.RunConfigurator");

            public static string RunConfiguratorTooltip() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.RunConfiguratorTooltip");

            public static string ServerActive() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerActive");

            public static string ServerBlocked() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerBlocked");

            public static string ServerInitTime() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerInitTime");

            public static string ServerIsStopped() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerIsStopped");

            public static string ServerNotConfigured() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerNotConfigured");

            public static string ServerPort() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerPort");

            public static string ServerVersion() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.ServerVersion");

            public static string SmartStatus() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.SmartStatus");

            /// <summary>
            /// The three SMART status labels are separate keys with no parameters. Any disk count
            /// or per-disk result shown next to them has to be combined by the caller.
            /// </summary>
            public static string SmartStatusLabelFail() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.SmartStatusLabelFail");

            public static string SmartStatusLabelOneDiskGood() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.SmartStatusLabelOneDiskGood");

            public static string SmartStatusLabelSomeDisksGood() => LocalizationStore.GetInstance().GetString("BrirarelStatusInfo.MainWindow.SmartStatusLabelSomeDisksGood");
        }
    }
    /// <summary>
    /// These keys use the flat prefix "BrirarelWebServer." with no window segment, unlike the
    /// status window keys above.
    /// </summary>
    public static class WebServerStrings
    {
        /// <summary>
        /// Each method's name matches the last segment of its key, as in the status window class.
        /// Renaming a key in the store therefore means changing only the literal here.
        /// </summary>
        public static string Connect() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.Connect");

        public static string Port() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.Port");

        /// <summary>
        /// StatusYes and StatusNo, like SwitchOn and SwitchOff further down, are independent keys
        /// with no shared logic. A caller that shows a true or false state must pick one member of
        /// the pair itself.
        /// </summary>
        public static string StatusNo() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.StatusNo");

        public static string StatusYes() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.StatusYes");

        public static string SwitchOff() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.SwitchOff");

        public static string SwitchOn() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.SwitchOn");

        public static string WebServer() => LocalizationStore.GetInstance().GetString("BrirarelWebServer.WebServer");
    }
    /// <summary>
    /// Groups the keys under the agent prefix. Its direct methods read two-segment keys, and the
    /// nested settings class adds a third segment between the prefix and the name.
    /// </summary>
    public static class MonitorAgentStrings
    {
        public static string CameraAddress() => LocalizationStore.GetInstance().GetString("McMonitorAgent.CameraAddress");

        public static string LabelArchiveError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelArchiveError");

        public static string LabelCameraError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelCameraError");

        /// <summary>
        /// Each overload and error label has its own key, named exactly like the method. Adding a
        /// new label therefore needs a new key in the store as well as a new method here.
        /// </summary>
        public static string LabelCpuOverload() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelCpuOverload");

        public static string LabelDvrHddError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelDvrHddError");

        public static string LabelIOError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelIOError");

        public static string LabelIsAvailableError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelIsAvailableError");

        public static string LabelNtwOverload() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelNtwOverload");

        public static string LabelRamOverload() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelRamOverload");

        public static string LabelRTError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelRTError");

        public static string LabelServerUrl() => LocalizationStore.GetInstance().GetString("McMonitorAgent.LabelServerUrl");

        /// <summary>
        /// MailSubject and SubjectCameraError are distinct keys. A caller cannot derive one from
        /// the other.
        /// </summary>
        public static string MailSubject() => LocalizationStore.GetInstance().GetString("McMonitorAgent.MailSubject");

        public static string ServerAddress() => LocalizationStore.GetInstance().GetString("McMonitorAgent.ServerAddress");

        public static string SubjectCameraError() => LocalizationStore.GetInstance().GetString("McMonitorAgent.SubjectCameraError");

        /// <summary>
        /// The class name adds "Agent", but the key segment it maps to is just SettingsControl. The
        /// client side has its own SettingsControl segment under a different prefix, so the two
        /// groups never share a key.
        /// </summary>
        public static class AgentSettingsControlStrings
        {
            public static string ServerAddressIncorrectMsg() => LocalizationStore.GetInstance().GetString("McMonitorAgent.SettingsControl.ServerAddressIncorrectMsg");

            public static string ServerAlreadyExistMsg() => LocalizationStore.GetInstance().GetString("McMonitorAgent.SettingsControl.ServerAlreadyExistMsg");
        }
    }
    /// <summary>
    /// Collects keys under the client prefix. Its direct members read two-segment keys, and each
    /// nested class adds one segment named after a window or control.
    /// </summary>
    public static class ClientStrings
    {
        public static string Auth() => LocalizationStore.GetInstance().GetString("McMonitorClient.Auth");

        /// <summary>
        /// Unlike most methods in this group, this name is not the last key segment: Surveillance
        /// reads the key that ends in "Surv". Searching the store for the method name will not find
        /// its entry.
        /// </summary>
        public static string Surveillance() => LocalizationStore.GetInstance().GetString("McMonitorClient.Surv");

        /// <summary>
        /// The class name ends in Strings, but the key segment it reads is MailSettings alone.
        /// </summary>
        public static class MailSettingsStrings
        {
            public static string TestButtonCaption() => LocalizationStore.GetInstance().GetString("McMonitorClient.MailSettings.TestButtonCaption");

            public static string TitleMailSettings() => LocalizationStore.GetInstance().GetString("McMonitorClient.MailSettings.TitleMailSettings");
        }

        /// <summary>
        /// Uses the segment MainWindow, the same word as the status window keys, but under the
        /// client prefix. Same-named methods in the two classes therefore resolve to different
        /// entries.
        /// </summary>
        public static class ClientMainWindowStrings
        {
            public static string DisableSettings() => LocalizationStore.GetInstance().GetString("McMonitorClient.MainWindow.DisableSettings");

            public static string Observation() => LocalizationStore.GetInstance().GetString("McMonitorClient.MainWindow.Observation");

            public static string ProgramName() => LocalizationStore.GetInstance().GetString("McMonitorClient.MainWindow.ProgramName");

            public static string Settings() => LocalizationStore.GetInstance().GetString("McMonitorClient.MainWindow.Settings");

            public static string WindowTitle() => LocalizationStore.GetInstance().GetString("McMonitorClient.MainWindow.WindowTitle");
        }

        /// <summary>
        /// The largest group in the file. Method names match their key segments except for the
        /// three TbChLb entries below, whose keys keep a lower-case first letter.
        /// </summary>
        public static class ObserveControlStrings
        {
            public static string ActiveState() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.ActiveState");

            public static string ArchSwitchOff() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.ArchSwitchOff");

            public static string BlockState() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.BlockState");

            public static string ChanNum() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.ChanNum");

            public static string DontWork() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.DontWork");

            public static string ErrorArchive() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.ErrorArchive");

            public static string FuncSwitchedOff() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.FuncSwitchedOff");

            public static string HighLoad() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.HighLoad");

            public static string Information() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.Information");

            public static string IsCheckingNow() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.IsCheckingNow");

            public static string LabelAvailableNo() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.LabelAvailableNo");

            public static string LabelAvailableYes() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.LabelAvailableYes");

            public static string LabelFirmwareLb() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.LabelFirmwareLb");

            public static string LabelSoundLb() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.LabelSoundLb");

            /// <summary>
            /// Returns only the unit text. No number is formatted here, so joining the unit to a
            /// size value is left to the caller.
            /// </summary>
            public static string Mb() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.Mb");

            public static string NoData() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.NoData");

            public static string NoLicense() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.NoLicense");

            public static string NormalLoad() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.NormalLoad");

            public static string NotConfig() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.NotConfig");

            public static string ServerDisconnect() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.ServerDisconnect");

            public static string SmartDisabled() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.SmartDisabled");

            /// <summary>
            /// The key segment is "tbChLb", lower-case at the start, while the method is TbChLb.
            /// The literal must keep that exact case. TbChLb2 and TbChLb3 are separate keys, not
            /// formatted variants of this one.
            /// </summary>
            public static string TbChLb() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.tbChLb");

            public static string TbChLb2() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.tbChLb2");

            public static string TbChLb3() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.tbChLb3");

            public static string UnknownState() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.UnknownState");

            public static string Work() => LocalizationStore.GetInstance().GetString("McMonitorClient.ObserveControl.Work");
        }

        /// <summary>
        /// Maps to the SettingsControl segment under the client prefix. ApplyConfig and DontApply
        /// are separate keys rather than one string with a flag.
        /// </summary>
        public static class ClientSettingsControlStrings
        {
            public static string ApplyConfig() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.ApplyConfig");

            public static string CbChannelAlarm() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.CbChannelAlarm");

            public static string CbOutput() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.CbOutput");

            public static string DontApply() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.DontApply");

            public static string DvrDisk() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.DvrDisk");

            public static string LbInterval() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.LbInterval");

            /// <summary>
            /// Both the method name and its key keep the spelling "Adress". The key literal has to
            /// stay that way to match the store, even if the method is renamed. The dialog body and
            /// its title are two separate keys.
            /// </summary>
            public static string NewServerAdressInputDialog() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.NewServerAdressInputDialog");

            public static string NewServerAdressInputDialogTitle() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.NewServerAdressInputDialogTitle");

            public static string TitleSmsSettings() => LocalizationStore.GetInstance().GetString("McMonitorClient.SettingsControl.TitleSmsSettings");
        }

        /// <summary>
        /// The class is written Snmp, but its key segment is the upper-case "SNMPSettings". The
        /// literal's case must be kept when the class is edited.
        /// </summary>
        public static class SnmpSettingsStrings
        {
            public static string Title() => LocalizationStore.GetInstance().GetString("McMonitorClient.SNMPSettings.Title");
        }
    }
    /// <summary>
    /// Sits under its own "Monitoring." prefix, outside both the client and agent groups, and holds
    /// a single key.
    /// </summary>
    public static class MonitoringStrings
    {
        public static string ErrorInstallServer() => LocalizationStore.GetInstance().GetString("Monitoring.ErrorInstallServer");
    }
}
