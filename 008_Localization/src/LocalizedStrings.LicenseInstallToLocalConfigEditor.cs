/*
 * Maps named, parameterless methods to text lookups in a shared store. Each method hands one fixed
 * dotted key to LocalizationStore.GetInstance().GetString and returns the result unchanged. Nested
 * static classes group the methods, and the middle part of each key names the group, as in
 * "Configurator.<group>.<entry>". The classes hold no fields and keep no cache, so every call goes
 * back to the store and returns whatever text it holds at that moment. No call order is needed
 * among these methods, because each lookup stands alone.
 */
namespace Localization
{
	public static partial class LocalizedStrings
	{
		public static partial class LicenseInstallWindowStrings
		{
			/// <summary>
			/// Every method in this group uses the prefix "Configurator.LicenseInstallWindow." plus
			/// an entry name. The instance is requested on each call rather than kept in a field,
			/// so two calls make two lookups and pick up anything the store changes in between.
			/// </summary>
			public static string UsbLicenseHint1WithNetworkLicensing()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbLicenseHint1WithNetworkLicensing");
			}

			/// <summary>
			/// The store's answer is passed straight through, with no null check, fallback text or
			/// trimming. Whatever GetString yields for an absent key reaches the caller as it is.
			/// </summary>
			public static string UsbLicenseInstallOpenFile()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbLicenseInstallOpenFile");
			}

			public static string UsbLicenseInstallRun()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbLicenseInstallRun");
			}

			/// <summary>
			/// The method takes no arguments, so it returns only the stored text. If that text
			/// carries placeholders, the caller has to fill them.
			/// </summary>
			public static string UsbUpdateNeedInternet()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UsbUpdateNeedInternet");
			}

			/// <summary>
			/// The key spells "Licence" the same way as the method name. The literal alone is the
			/// lookup value, so keep it when renaming.
			/// </summary>
			public static string UserHasNoRightsToInstallLicence()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.UserHasNoRightsToInstallLicence");
			}

			/// <summary>
			/// Each error text in this group has its own key, and no shared error prefix is built
			/// at runtime. Adding a new error message means adding both a method and a key.
			/// </summary>
			public static string VideoServerNotSupportOnlineActivationError()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.VideoServerNotSupportOnlineActivationError");
			}

			/// <summary>
			/// Like its neighbours, this method reads nothing but the store, so it can be called
			/// from any place that can reach LocalizationStore.
			/// </summary>
			public static string VideoServerUnavailableError()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicenseInstallWindow.VideoServerUnavailableError");
			}
		}

		/// <summary>
		/// This class is not declared partial, so all of its members sit in this block. Its keys
		/// share the prefix "Configurator.LicParamsViewer.", for example
		/// "Configurator.LicParamsViewer.ActiveDirectory".
		/// </summary>
		public static class LicParamsViewerStrings
		{
			public static string ActiveDirectory()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.ActiveDirectory");
			}

			public static string AlarmOnPlans()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.AlarmOnPlans");
			}

			public static string ArchiveThinning()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.ArchiveThinning");
			}

			/// <summary>
			/// Count-style labels such as this one return only the caption. The number itself is
			/// not part of the lookup and has to be joined by the caller.
			/// </summary>
			public static string AudioUnitsCount()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.AudioUnitsCount");
			}

			public static string DuplicateArchive()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.DuplicateArchive");
			}

			public static string DortevikIntegration()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.DortevikIntegration");
			}

			public static string FaceRecognLicenses()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.FaceRecognLicenses");
			}

			/// <summary>
			/// The method name has "Ip" but the key has "IPCameraLicenceCount" in upper case. Only
			/// the string literal goes to the store, so a rename of the method must leave the
			/// literal as it is.
			/// </summary>
			public static string IpCameraLicenceCount()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.IPCameraLicenceCount");
			}

			public static string JuniorAdmin()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.JuniorAdmin");
			}

			public static string Language()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.Language");
			}

			/// <summary>
			/// This entry is a separate key from TimeLimit further down. Each is looked up on its
			/// own, so changing the text of one does not change the other.
			/// </summary>
			public static string LicenceTimeNotLimited()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.LicenceTimeNotLimited");
			}

			public static string MaxClients()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.MaxClients");
			}

			public static string Messenger()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.Messenger");
			}

			public static string Monitoring()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.Monitoring");
			}

			public static string NetworkLicensing()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.NetworkLicensing");
			}

			/// <summary>
			/// The hint and the label NetworkLicensing are two independent keys. The hint text is
			/// not derived from the label.
			/// </summary>
			public static string NetworkLicensingHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.NetworkLicensingHint");
			}

			public static string PosTerminalChannelsCount()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.PosTerminalChannelsCount");
			}

			public static string PriorityPtz()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.PriorityPtz");
			}

			public static string ProductType()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.ProductType");
			}

			/// <summary>
			/// The method says "Ptz" while the key says "PTZUnitsCount". The lookup uses only the
			/// literal, so the casing there must stay as written.
			/// </summary>
			public static string PtzUnitsCount()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.PTZUnitsCount");
			}

			/// <summary>
			/// Like every method here, this one calls GetInstance anew. A change of store instance
			/// or content between calls shows up in the next result.
			/// </summary>
			public static string RegistratorChannels()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.RegistratorChannels");
			}

			public static string ReservedChannels()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.ReservedChannels");
			}

			public static string RestConfiguration()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.RestConfiguration");
			}

			public static string TimeLimit()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.TimeLimit");
			}

			public static string VideoAnalystServerLicense()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.VideoAnalystServerLicense");
			}

			/// <summary>
			/// This is the last entry of the group. The same key pattern continues in the next
			/// class, with a different middle segment.
			/// </summary>
			public static string Videowall()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LicParamsViewer.Videowall");
			}
		}

		/// <summary>
		/// This class is not declared partial either, so its members are complete here. Keys use
		/// the prefix "Configurator.LiveLogVisualizer.", for example
		/// "Configurator.LiveLogVisualizer.Connected".
		/// </summary>
		public static class LiveLogVisualizerStrings
		{
			/// <summary>
			/// AlternativeStream, SecondAlternativeStream and ThirdAlternativeStream are three
			/// distinct keys, not one text formatted with an ordinal. A further stream label would
			/// need its own method and key.
			/// </summary>
			public static string AlternativeStream()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.AlternativeStream");
			}

			public static string CameraConnectionLogDialogTitle()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.CameraConnectionLogDialogTitle");
			}

			public static string Connected()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.Connected");
			}

			public static string ConnectionAborted()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ConnectionAborted");
			}

			/// <summary>
			/// ConnectionAttempt and NextConnectionAttempt are separate keys. Neither is built from
			/// the other, so each must exist on its own for its lookup.
			/// </summary>
			public static string ConnectionAttempt()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ConnectionAttempt");
			}

			public static string ConnectionError()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ConnectionError");
			}

			public static string ConnectionLost()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ConnectionLost");
			}

			public static string Disconnecting()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.Disconnecting");
			}

			/// <summary>
			/// The method name reads "Io" and the key reads "IOType". Keep the upper-case literal,
			/// since only it is passed to GetString.
			/// </summary>
			public static string IoType()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.IOType");
			}

			public static string MainStream()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.MainStream");
			}

			public static string MotionDetectionType()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.MotionDetectionType");
			}

			public static string NextConnectionAttempt()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.NextConnectionAttempt");
			}

			public static string OutputSoundType()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.OutputSoundType");
			}

			/// <summary>
			/// Status texts in this group take no arguments. Any count or time attached to a log
			/// entry is added outside this method.
			/// </summary>
			public static string PacketLost()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.PacketLost");
			}

			public static string ReceivingError()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ReceivingError");
			}

			public static string SecondAlternativeStream()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.SecondAlternativeStream");
			}

			public static string SoundType()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.SoundType");
			}

			public static string ThirdAlternativeStream()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ThirdAlternativeStream");
			}

			/// <summary>
			/// The result is passed through unchanged, as in every accessor here. There is no
			/// special handling for errors compared with ordinary labels.
			/// </summary>
			public static string UnauthorizedError()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.UnauthorizedError");
			}

			public static string ViaHttpsPort()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.ViaHttpsPort");
			}

			public static string VideoType()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LiveLogVisualizer.VideoType");
			}
		}

		public static partial class LocalConfigEditorStrings
		{
			/// <summary>
			/// This group uses the prefix "Configurator.LocalConfigEditor.", for example
			/// "Configurator.LocalConfigEditor.AcceptAlarmsKey". Its class is declared partial,
			/// like LicenseInstallWindowStrings.
			/// </summary>
			public static string AcceptAlarmsKey()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.AcceptAlarmsKey");
			}

			public static string AlarmCellHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.AlarmCellHint");
			}

			public static string AlarmFullscreenDisabledWarning()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.AlarmFullscreenDisabledWarning");
			}

			public static string AlarmMonitorAutoResizeHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.AlarmMonitorAutoResizeHint");
			}

			public static string AutoAcceptAlarm()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.AutoAcceptAlarm");
			}

			/// <summary>
			/// The key contains "CanChangeInCLientVideoProportions" with a capital L, which differs
			/// from the method name. The literal is the lookup value, so renaming the method must
			/// not touch it.
			/// </summary>
			public static string CanChangeInClientVideoProportions()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.CanChangeInCLientVideoProportions");
			}

			public static string CertificateSettingWindowText()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.CertificateSettingWindowText");
			}

			public static string IsAlarmMonitorAutoResize()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsAlarmMonitorAutoResize");
			}

			public static string IsAlarmOnPlanEnabled()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsAlarmOnPlanEnabled");
			}

			public static string IsBufferingVisualization()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsBufferingVisualization");
			}

			/// <summary>
			/// IsBufferingVisualization, its Hint, its HintCaption and the WhenDraw entry are four
			/// separate keys. Each is fetched independently, so one of them can change without the
			/// others.
			/// </summary>
			public static string IsBufferingVisualizationHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsBufferingVisualizationHint");
			}

			public static string IsBufferingVisualizationHintCaption()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsBufferingVisualizationHintCaption");
			}

			public static string IsBufferingVisualizationWhenDraw()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsBufferingVisualizationWhenDraw");
			}

			public static string IsEnabledAlarmMonitorFullScreen()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsEnabledAlarmMonitorFullScreen");
			}

			public static string IsEnabledLocalChannelAlarm()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsEnabledLocalChannelAlarm");
			}

			public static string IsEnabledLocalChannelAlarmHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsEnabledLocalChannelAlarmHint");
			}

			public static string IsMonitoringAlarmCellEnabled()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsMonitoringAlarmCellEnabled");
			}

			public static string IsShowDebugVideoInfo()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsShowDebugVideoInfo");
			}

			public static string IsShowVideoInfo()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.IsShowVideoInfo");
			}

			/// <summary>
			/// The key spells "JoystickAxisesSensitivites" while the method is named
			/// JoystickAxisSensitivities. Only the literal reaches the store, so keep it as it
			/// stands.
			/// </summary>
			public static string JoystickAxisSensitivities()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.JoystickAxisesSensitivites");
			}

			public static string LanguageSettings()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.LanguageSettings");
			}

			public static string LastUsedViewSelection()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.LastUsedViewSelection");
			}

			/// <summary>
			/// Error texts such as this one and LocalConfigWasntSaved are plain lookups. Any
			/// exception detail has to be appended by the caller, because this method takes no
			/// input.
			/// </summary>
			public static string LoadingLocalConfigError()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.LoadingLocalConfigError");
			}

			public static string LocalConfigWasntSaved()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.LocalConfigWasntSaved");
			}

			public static string LocalSettingsSystemName()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.LocalSettingsSystemName");
			}

			/// <summary>
			/// The Messenger entries each map to their own key under the same prefix.
			/// MessengerHistoryStorageTime and MessengerHistoryStorageTimeIsEnabled are distinct
			/// keys even though one name extends the other.
			/// </summary>
			public static string MessengerHistoryStorageTime()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerHistoryStorageTime");
			}

			public static string MessengerHistoryStorageTimeIsEnabled()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerHistoryStorageTimeIsEnabled");
			}

			public static string MessengerIsEnabled()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerIsEnabled");
			}

			public static string MessengerLogIsEnabled()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerLogIsEnabled");
			}

			public static string MessengerLogPath()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerLogPath");
			}

			public static string MessengerSelectFolder()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerSelectFolder");
			}

			public static string MessengerSelection()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerSelection");
			}

			public static string MessengerSettings()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerSettings");
			}

			public static string MessengerTimeOutSettings()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MessengerTimeOutSettings");
			}

			public static string MulticastOnly()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MulticastOnly");
			}

			/// <summary>
			/// The method is MulticastPreferred but the key reads "MulticastPreffered". The lookup
			/// depends on the literal alone, so the key spelling must be kept when the method is
			/// renamed.
			/// </summary>
			public static string MulticastPreferred()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MulticastPreffered");
			}

			public static string MultimonitoringInWindowedModeText()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MultimonitoringInWindowedModeText");
			}

			public static string MultimonitoringInWindowedModeTitle()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.MultimonitoringInWindowedModeTitle");
			}

			public static string NetworkIdHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkIdHint");
			}

			/// <summary>
			/// NetworkIdHint and NetworkIdHintCaption are looked up separately, so the caption is
			/// never derived from the hint text. NetworkProxyServersHintCaption follows the same
			/// pattern.
			/// </summary>
			public static string NetworkIdHintCaption()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkIdHintCaption");
			}

			public static string NetworkProxyServers()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkProxyServers");
			}

			public static string NetworkProxyServersHint1()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkProxyServersHint1");
			}

			public static string NetworkProxyServersHintCaption()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkProxyServersHintCaption");
			}

			public static string NetworkSettingsSection()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkSettingsSection");
			}

			public static string NetworkSettingsSectionHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.NetworkSettingsSectionHint");
			}

			/// <summary>
			/// Nothing here builds or checks this text. Any pattern syntax a file dialog filter
			/// needs has to be present in the stored entry itself.
			/// </summary>
			public static string OpenSoundFileDialogFilter()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.OpenSoundFileDialogFilter");
			}

			public static string OverviewMonitorHeader()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.OverviewMonitorHeader");
			}

			public static string PlaySoundInClientLabel()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.PlaySoundInClientLabel");
			}

			public static string PlaySoundOnlyForActiveRt()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.PlaySoundOnlyForActiveRt");
			}

			/// <summary>
			/// The tooltip has its own key apart from PlaySoundOnlyForActiveRt. Changing the label
			/// text leaves the tooltip text as it was.
			/// </summary>
			public static string PlaySoundOnlyForActiveRtTooltip()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.PlaySoundOnlyForActiveRtTooltip");
			}

			/// <summary>
			/// As with every entry in this file, the confirmation text is returned without
			/// parameters. The calling code decides what happens with the user's answer.
			/// </summary>
			public static string ResetSettingsConfirm()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.ResetSettingsConfirm");
			}

			public static string ShowChannelDescription()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.ShowChannelDescription");
			}

			public static string ShowChannelDescriptionHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.ShowChannelDescriptionHint");
			}

			public static string ShowMonitorsNumber()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.ShowMonitorsNumber");
			}

			public static string ShowSelfDiagnosticsNotifications()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.ShowSelfDiagnosticsNotifications");
			}

			public static string SoundFileIsntSelected()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.SoundFileIsntSelected");
			}

			public static string SoundSettingsHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.SoundSettingsHint");
			}

			/// <summary>
			/// This is the last accessor of the group. Like all the others, it performs a fresh
			/// store lookup on each call and keeps nothing between calls.
			/// </summary>
			public static string StartingViewsMatchFoundHint()
			{
				return LocalizationStore.GetInstance().GetString("Configurator.LocalConfigEditor.StartingViewsMatchFoundHint");
			}
		}
	}
}
