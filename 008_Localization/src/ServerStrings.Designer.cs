namespace Localization
{
	public static class ServerStrings
	{
		public static class ResetConfigStrings
		{
			public static string ResetConfigWindowTitle()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.ResetConfigWindow.WindowTitle");
			}
		}
		public static class StatusStrings
		{
			public static string StatusAboutServer()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.AboutServer");
			}
			public static string StatusArchiveCorrupted()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ArchiveCorrupted");
			}
			public static string StatusArchiveDeepness()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ArchiveDeepness");
			}
			public static string StatusArchiveRecordingDriveTypes()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ArchiveRecordingDriveTypes");
			}
			public static string StatusArchiveSize()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ArchiveSize");
			}
			public static string StatusBuyOnline()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.BuyOnline");
			}
			public static string StatusBuyOnlineToolTip()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.BuyOnlineToolTip");
			}
			public static string StatusConfigResetConfirm()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ConfigResetConfirm");
			}
			public static string StatusConfigurationName()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ConfigurationName");
			}
			public static string StatusConfiguratorRunButtonBalloon()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ConfiguratorRunButtonBalloon");
			}
			public static string StatusConfiguratorRunButtonHint()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ConfiguratorRunButtonHint");
			}
			public static string StatusConstantReplicationEnabled()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ConstantReplicationEnabled");
			}
			public static string StatusCurrentLogicalDisk()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.CurrentLogicalDisk");
			}
			public static string StatusCurrentState()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.CurrentState");
			}
			public static string StatusDemoVersionCloseConfirm()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.DemoVersionCloseConfirm");
			}
			public static string StatusDemoVersionInfo()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.DemoVersionInfo");
			}
			public static string StatusDemoVersionProgramName()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.DemoVersionProgramName");
			}
			public static string StatusDemoVersionTitle()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.DemoVersionTitle");
			}
			public static string StatusDuplicateDrives()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.DuplicateDrives");
			}
			public static string StatusEnterToBrirarel()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.EnterToBrirarel");
			}
			public static string StatusErrorsList()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ErrorsList");
			}
			public static string StatusExitConfirm()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ExitConfirm");
			}
			public static string StatusFaultyServerFound()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.FaultyServerFound");
			}
			public static string StatusInstallLicence()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.InstallLicence");
			}
			public static string StatusInstallLicenceTooltip()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.InstallLicenceTooltip");
			}
			public static string StatusLastTimeConfigApplied()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.LastTimeConfigApplied");
			}
			public static string StatusBrirarelConfigurator()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.BrirarelConfigurator");
			}
			public static string StatusMainDrives()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.MainDrives");
			}
			public static string StatusNvrBrirarelShellSwitch()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.NvrBrirarelShellSwitch");
			}
			public static string StatusNvrBrirarelShellSwitchBack()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.NvrBrirarelShellSwitchBack");
			}
			public static string StatusNvrShellSwitchRunBackButtonHit()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.NvrShellSwitchRunBackButtonHit");
			}
			public static string StatusNvrShellSwitchRunButtonHit()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.NvrShellSwitchRunButtonHit");
			}
			public static string StatusNvrUserHasNoRightsShutdown()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.NvrUserHasNoRightsShutdown");
			}
			public static string StatusNvrUserHasNoRightsShutdownReboot()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.NvrUserHasNoRightsShutdownReboot");
			}
			public static string StatusProcessOfGettingData()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ProcessOfGettingData");
			}
			public static string StatusRecordingSpeed()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.RecordingSpeed");
			}
			public static string StatusReplicationServer()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ReplicationServer");
			}
			public static string StatusReservedDrives()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ReservedDrives");
			}
			public static string StatusServerPort()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ServerPort");
			}
			public static string StatusServerVersion()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ServerVersion");
			}
			public static string StatusShowWindowMenuItem()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.ShowWindowMenuItem");
			}
			public static string StatusStartTime()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.StartTime");
			}
			public static string StatusStopNExitMenuItem()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.StopNExitMenuItem");
			}
			public static string StatusSystemSettings()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.SystemSettings");
			}
			public static string StatusUserHasNoRights()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.UserHasNoRights");
			}
			public static string StatusWhereToPurchase()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.WhereToPurchase");
			}
			public static string StatusWindowTitle()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.WindowTitle");
			}
			public static string StatusWrongUserOrPassword()
			{
				return LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("MelteRoG.StatusWindow.WrongUserOrPassword");
			}
		}
	}
}
