namespace Localization
{
	public static class ServerStrings
	{
		public static class ResetConfigStrings
		{
			public static string ResetConfigWindowTitle()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.ResetConfigWindow.WindowTitle");
			}
		}
		public static class StatusStrings
		{
			public static string StatusAboutServer()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.AboutServer");
			}
			public static string StatusArchiveCorrupted()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ArchiveCorrupted");
			}
			public static string StatusArchiveDeepness()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ArchiveDeepness");
			}
			public static string StatusArchiveRecordingDriveTypes()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ArchiveRecordingDriveTypes");
			}
			public static string StatusArchiveSize()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ArchiveSize");
			}
			public static string StatusBuyOnline()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.BuyOnline");
			}
			public static string StatusBuyOnlineToolTip()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.BuyOnlineToolTip");
			}
			public static string StatusConfigResetConfirm()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ConfigResetConfirm");
			}
			public static string StatusConfigurationName()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ConfigurationName");
			}
			public static string StatusConfiguratorRunButtonBalloon()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ConfiguratorRunButtonBalloon");
			}
			public static string StatusConfiguratorRunButtonHint()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ConfiguratorRunButtonHint");
			}
			public static string StatusConstantReplicationEnabled()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ConstantReplicationEnabled");
			}
			public static string StatusCurrentLogicalDisk()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.CurrentLogicalDisk");
			}
			public static string StatusCurrentState()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.CurrentState");
			}
			public static string StatusDemoVersionCloseConfirm()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.DemoVersionCloseConfirm");
			}
			public static string StatusDemoVersionInfo()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.DemoVersionInfo");
			}
			public static string StatusDemoVersionProgramName()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.DemoVersionProgramName");
			}
			public static string StatusDemoVersionTitle()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.DemoVersionTitle");
			}
			public static string StatusDuplicateDrives()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.DuplicateDrives");
			}
			public static string StatusEnterToBrirarel()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.EnterToBrirarel");
			}
			public static string StatusErrorsList()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ErrorsList");
			}
			public static string StatusExitConfirm()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ExitConfirm");
			}
			public static string StatusFaultyServerFound()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.FaultyServerFound");
			}
			public static string StatusInstallLicence()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.InstallLicence");
			}
			public static string StatusInstallLicenceTooltip()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.InstallLicenceTooltip");
			}
			public static string StatusLastTimeConfigApplied()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.LastTimeConfigApplied");
			}
			public static string StatusBrirarelConfigurator()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.BrirarelConfigurator");
			}
			public static string StatusMainDrives()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.MainDrives");
			}
			public static string StatusNvrBrirarelShellSwitch()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.NvrBrirarelShellSwitch");
			}
			public static string StatusNvrBrirarelShellSwitchBack()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.NvrBrirarelShellSwitchBack");
			}
			public static string StatusNvrShellSwitchRunBackButtonHit()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.NvrShellSwitchRunBackButtonHit");
			}
			public static string StatusNvrShellSwitchRunButtonHit()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.NvrShellSwitchRunButtonHit");
			}
			public static string StatusNvrUserHasNoRightsShutdown()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.NvrUserHasNoRightsShutdown");
			}
			public static string StatusNvrUserHasNoRightsShutdownReboot()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.NvrUserHasNoRightsShutdownReboot");
			}
			public static string StatusProcessOfGettingData()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ProcessOfGettingData");
			}
			public static string StatusRecordingSpeed()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.RecordingSpeed");
			}
			public static string StatusReplicationServer()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ReplicationServer");
			}
			public static string StatusReservedDrives()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ReservedDrives");
			}
			public static string StatusServerPort()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ServerPort");
			}
			public static string StatusServerVersion()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ServerVersion");
			}
			public static string StatusShowWindowMenuItem()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.ShowWindowMenuItem");
			}
			public static string StatusStartTime()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.StartTime");
			}
			public static string StatusStopNExitMenuItem()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.StopNExitMenuItem");
			}
			public static string StatusSystemSettings()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.SystemSettings");
			}
			public static string StatusUserHasNoRights()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.UserHasNoRights");
			}
			public static string StatusWhereToPurchase()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.WhereToPurchase");
			}
			public static string StatusWindowTitle()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.WindowTitle");
			}
			public static string StatusWrongUserOrPassword()
			{
				return LocalizationStore.GetInstance().GetString("MelteRoG.StatusWindow.WrongUserOrPassword");
			}
		}
	}
}
