namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class MonitoringStrings
        {
            public static string CheckUncheckAll()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.CheckUnckeckAll");
            }

            public static string Configured()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Configured");
            }

            public static string ConfigureMonitoring()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ConfigureMonitoring");
            }

            public static string EmailSendingTypes()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.EmailSendingTypes");
            }

            public static string EmailSettingsMonitoringHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.EmailSettingsMonitoringHeader");
            }

            public static string EmailSettingsMonitoringHeaderHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.EmailSettingsMonitoringHeaderHelp");
            }

            public static string EmailSettingsMonitoringHeaderHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.EmailSettingsMonitoringHeaderHelpHeader");
            }

            public static string EmailSettingsWindowHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.EmailSettingsWindowHeader");
            }

            public static string EmailToSend()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.EmailToSend");
            }

            public static string ErrorGetEmailSettings()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ErrorGetEmailSettings");
            }

            public static string ErrorSaveMonitoringEmail()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ErrorSaveMonitoringEmail");
            }

            public static string FiveSeconds()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.FiveSec");
            }

            public static string GoogleOauth()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.GoogleOauth");
            }

            public static string Interval()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Interval");
            }

            public static string IntervalInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.IntervalInfo");
            }

            public static string Language()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Language");
            }

            public static string ManyAddressesHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ManyAddressesHelp");
            }

            public static string ManyAddressesHelpHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ManyAddressesHelpHeader");
            }

            public static string Monitor()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Mon");
            }

            public static string MonitorDescription()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.MonDescription");
            }

            public static string MonitoringOn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.MonitoringOn");
            }

            public static string MonitoringTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.MonitoringTitle");
            }

            public static string NonMonitoringAddress()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.NonMonitoringAddress");
            }

            public static string NotConfigured()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.NotConfigured");
            }

            public static string OpenEmailSettingsWindow()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.OpenEmailSettingsWindow");
            }

            public static string OthersProblems()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.OthersProblems");
            }

            public static string PasswordToEmail()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.PasswordToEmail");
            }

            public static string PushHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.PushHelp");
            }

            public static string PutAddress()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.PutAddress");
            }

            public static string PutAddressHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.PutAddressHelp");
            }

            public static string PutPassword()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.PutPassword");
            }

            public static string PutPasswordHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.PutPasswordHelp");
            }

            public static string RecommendedValue()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.RecommendedValue");
            }

            public static string ThirtySeconds()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Sec30");
            }

            public static string FortyFiveSeconds()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Sec45");
            }

            public static string ServerForMonitoring()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ServerForMonitoring");
            }

            public static string ServersForMonitoring()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ServersForMonitoring");
            }

            public static string ServersProblems()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.ServersProblems");
            }

            public static string SmtpAddressServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.SmtpAddressServer");
            }

            public static string SmtpAuthType()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.SmtpAuthType");
            }

            public static string SmtpServerPort()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.SmtpServerPort");
            }

            public static string TenSeconds()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.TenSec");
            }

            public static string Title()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.Title");
            }

            public static string TwoSeconds()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.TwoSec");
            }

            public static string UsersSmtp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.UsersSmtp");
            }

            public static string VerifyConnection()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.VerifyConnection");
            }

            public static string YandexOauth()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.Monitoring.YandexOauth");
            }
        }

        public static class NetworkDriveEditorStrings
        {
            public static string AddNetworkDiskError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.AddNetworkDiskError");
            }

            public static string ApplySettingsConfirm()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.ApplySettingsConfirm");
            }

            public static string Attention()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.Attention");
            }

            public static string EmptyAuthInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.EmptyAuthInfo");
            }

            public static string EmptyDriveLetterError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.EmptyDriveLetterError");
            }

            public static string EmptyPathError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.EmptyPathError");
            }

            public static string WindowTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.NetworkDriveEditorWnd.WindowTitle");
            }
        }

        public static partial class PermissionsEditorStrings
        {
            public static string ActiveDirectory()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Ad");
            }

            public static string AddActiveDirectoryUserHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddActiveDirectoryUserHint");
            }

            public static string AddAndModify()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddAndModify");
            }

            public static string AddGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddGroup");
            }

            public static string AddGroupHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddGroupHint");
            }

            public static string AddingGroupHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddingGroupHeader");
            }

            public static string AddingUserHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddingUserHeader");
            }

            public static string AddPassword()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddPassword");
            }

            public static string AddUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddUser");
            }

            public static string AddUserHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AddUserHint");
            }

            public static string Admin()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Admin");
            }

            public static string AdminGroupComment()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AdminGroupComment");
            }

            public static string AdminsGroupName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AdminsGroupName");
            }

            public static string AdminUnchangablePermission()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AdminUnchangablePermission");
            }

            public static string AllAnalitics()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllAnalitics");
            }

            public static string Allgrids()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Allgrids");
            }

            public static string AllGrids()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllGrids");
            }

            public static string AllGroups()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllGroups");
            }

            public static string AllObjectsAndCamerasHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllObjectsAndCamerasHeader");
            }

            public static string AllPlans()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllPlans");
            }

            public static string AllSecmaps()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllSecmaps");
            }

            public static string AllSecmapsHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllSecmapsHeader");
            }

            public static string AllServers()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllServers");
            }

            public static string AllSystemRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllSystemRigths");
            }

            public static string AllUsersInUnifiedLog()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllUsersInUnifiedLog");
            }

            public static string AllUserWillBeRemovedWithGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AllUserWillBeRemovedWithGroup");
            }

            public static string AnaliticsRightsName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AnaliticsRightsName");
            }

            public static string AnaliticsStageName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AnaliticsStageName");
            }

            public static string ApplyPassword()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ApplyPassword");
            }

            public static string Archive()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Archive");
            }

            public static string ArchMarksAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchMarksAccess");
            }

            public static string AttachToGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AttachToGroup");
            }

            public static string AvailableCameras()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AvailableCameras");
            }

            public static string AvailableRights()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.AvailableRights");
            }

            public static string BackButton()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.BackButton");
            }

            public static string BotUserWillBeRemoved()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.BotUserWillBeRemoved");
            }

            public static string CameraAccessHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CameraAccessHeader");
            }

            public static string CamerasRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CamerasRigths");
            }

            public static string CanAcceptAlarmWithoutConfirmation()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAcceptAlarmWithoutConfirmation");
            }

            public static string CanAcceptAlarmWithoutConfirmationHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAcceptAlarmWithoutConfirmationHint");
            }

            public static string CanAccessExpertMode()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAccessExpertMode");
            }

            public static string CanAccessGis()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAccessGis");
            }

            public static string CanAccessNewCamera()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAccessNewCamera");
            }

            public static string CanAccessToAllUsersInUnifiedLog()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAccessToAllUsersInUnifiedLog");
            }

            public static string CanAccessUnifiedLog()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanAccessUnifiedLog");
            }

            public static string CanBrowsingVideowall()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanBrowsingVideowall");
            }

            public static string CancelEditing()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CancelEditing");
            }

            public static string CanChangDataFromIntellectualPlugins()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanChangDataFromIntellectualPlugins");
            }

            public static string CanChangeChannelsModeRight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanChangeChannelsModeRight");
            }

            public static string CanChangeDataFromIntellectualPluginsHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanChangeDataFromIntellectualPluginsHint");
            }

            public static string CanChangeViews()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanChangeViews");
            }

            public static string CanCloseRight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanCloseRight");
            }

            public static string CanConfigRight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanConfigRight");
            }

            public static string CanConfigureChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanConfigureChannels");
            }

            public static string CanConfigureVideowall()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanConfigureVideowall");
            }

            public static string CanConfigureWorkplace()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanConfigureWorkplace");
            }

            public static string CanConnectToMobileServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanConnectToMobileServer");
            }

            public static string CanManageRec()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanManageRec");
            }

            public static string CanPTZRight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanPTZRight");
            }

            public static string CanReceiveMobilePush()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanReceiveMobilePush");
            }

            public static string CanReceiveMobilePushToolTip()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanReceiveMobilePushToolTip");
            }

            public static string CanReceiveSound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanReceiveSound");
            }
        }
    }
}
