namespace Localization {

    public static partial class GuiStrings {

        public static partial class MainWindowStrings {

            public static string PlansButton => LocalizationStore.GetInstance().GetString("GUI.MainWindow.PlansButton");

            public static string PlansButtonHint => LocalizationStore.GetInstance().GetString("GUI.MainWindow.PlansButtonHint");

            public static string Reload => LocalizationStore.GetInstance().GetString("GUI.MainWindow.Reload");

            public static string SearchButton => LocalizationStore.GetInstance().GetString("GUI.MainWindow.SearchButton");

            public static string SearchButtonHint => LocalizationStore.GetInstance().GetString("GUI.MainWindow.SearchButtonHint");

            public static string SessionFormatMaybeChanged => LocalizationStore.GetInstance().GetString("GUI.MainWindow.SessionFormatMaybeChanged");

            public static string SessionSaveError => LocalizationStore.GetInstance().GetString("GUI.MainWindow.SessionSaveError");

            public static string SettingsResetSuccess => LocalizationStore.GetInstance().GetString("GUI.MainWindow.SettingsResetSuccess");

            public static string UserAlarmStarting => LocalizationStore.GetInstance().GetString("GUI.MainWindow.UserAlarmStarting");

            public static string UserAlarmStopping => LocalizationStore.GetInstance().GetString("GUI.MainWindow.UserAlarmStoppping");

            public static string UserHaveNoRightsToCloseClient => LocalizationStore.GetInstance().GetString("GUI.MainWindow.UserHaveNoRightsToCloseClient");

            public static string WindowTitle => LocalizationStore.GetInstance().GetString("GUI.MainWindow.WindowTitle");

            public static string WrongUsernameOrPassword => LocalizationStore.GetInstance().GetString("GUI.MainWindow.WrongUsernameOrPassword");
        }

        public static class McMessageBoxStrings {

            public static string CancelButton => LocalizationStore.GetInstance().GetString("GUI.McMessageBox.CancelButton");

            public static string NoButton => LocalizationStore.GetInstance().GetString("GUI.McMessageBox.NoButton");

            public static string OkButton => LocalizationStore.GetInstance().GetString("GUI.McMessageBox.OKButton");

            public static string SaveButton => LocalizationStore.GetInstance().GetString("GUI.McMessageBox.SaveButton");

            public static string YesButton => LocalizationStore.GetInstance().GetString("GUI.McMessageBox.YesButton");
        }

        public static class MessengerStrings {

            public static string AttachCurrentView => LocalizationStore.GetInstance().GetString("GUI.Messenger.AttachCurrentView");

            public static string ConfirmMessage => LocalizationStore.GetInstance().GetString("GUI.Messenger.ConfirmMessage");

            public static string EmptyRecipientsList => LocalizationStore.GetInstance().GetString("GUI.Messenger.EmptyRecipientsList");

            public static string GridTypeName => LocalizationStore.GetInstance().GetString("GUI.Messenger.GridTypeName");

            public static string MessageNotYetConfirmed => LocalizationStore.GetInstance().GetString("GUI.Messenger.MessageHasNotYetBeenConfirmed");

            public static string MessageIsConfirmed => LocalizationStore.GetInstance().GetString("GUI.Messenger.MessageIsConfirmed");

            public static string MessageIsUnconfirmed => LocalizationStore.GetInstance().GetString("GUI.Messenger.MessageIsUnconfirmed");

            public static string MessageSender => LocalizationStore.GetInstance().GetString("GUI.Messenger.MessageSender");

            public static string OpenAttachedView => LocalizationStore.GetInstance().GetString("GUI.Messenger.OpenAttachedView");

            public static string Receiver => LocalizationStore.GetInstance().GetString("GUI.Messenger.Receiver");

            public static string SendNotification => LocalizationStore.GetInstance().GetString("GUI.Messenger.SendNotification");

            public static string WindowTitle => LocalizationStore.GetInstance().GetString("GUI.Messenger.WindowTitle");
        }

        public static class MinMaxSizeEditorStrings {

            public static string MaxSize => LocalizationStore.GetInstance().GetString("GUI.MinMaxSizeEditor.MaxSize");

            public static string MinSize => LocalizationStore.GetInstance().GetString("GUI.MinMaxSizeEditor.MinSize");
        }

        public static class MonitoringGridStrings {

            public static string CamerasCountNull => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.CamerasCountNull");

            public static string CantWorkWithCell => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.CantWorkWithCell");

            public static string ChannelProportion => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.ChannelProportion");

            public static string HideItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.HideItem");

            public static string OpenInBrowserItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.OpenInBrowserItem");

            public static string SelectChannelItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.SelectChannelItem");

            public static string SelectPlansItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.SelectPlansItem");

            public static string ShowCameraOnThePlan => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.ShowCameraOnThePlan");

            public static string ToArchiveItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.ToArchiveItem");

            public static string ToDeviceArchiveItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.ToDeviceArchiveItem");

            public static string ToRealTimeItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.ToRealTimeItem");

            public static string ToSdCardArchiveItem => LocalizationStore.GetInstance().GetString("GUI.MonitoringGrid.ToSDCardArhiveItem");
        }

        public static class PasswordEditorStrings {
            public static string ChangedSuccessfully => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.ChangedSuccessfully");

            public static string ChangeFailed => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.ChangeFailed");

            public static string ChangePassword => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.ChangePassword");

            public static string ConfirmPassword => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.ConfirmPassword");

            public static string EmptyPassword => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.EmptyPassword");

            public static string NewPassword => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.NewPassword");

            public static string NotSupported => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.NotSupported");

            public static string OldPassword => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.OldPassword");

            public static string PasswordMismatch => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.PasswordMismatch");

            public static string WrongPassword => LocalizationStore.GetInstance().GetString("GUI.PasswordEditor.WrongPassword");
        }

        public static class PlansViewerStrings {

            public static string AdditionalDisplaySettings => LocalizationStore.GetInstance().GetString("GUI.PlansViewer.AdditionalDisplaySettings");

            public static string ApplyButtonText => LocalizationStore.GetInstance().GetString("GUI.PlansViewer.ApplyButtonText");

            public static string PlansFullScreen => LocalizationStore.GetInstance().GetString("GUI.PlansViewer.PlansFullScreen");

            public static string PluginsSettingsExpanderTitle => LocalizationStore.GetInstance().GetString("GUI.PlansViewer.PluginsSettingsExpanderTitle");

            public static string RtFieldOfViewPictureProviderName => LocalizationStore.GetInstance().GetString("GUI.PlansViewer.RtFieldOfViewPictureProviderName");

            public static string SelectPlan => LocalizationStore.GetInstance().GetString("GUI.PlansViewer.SelectPlan");
        }

        public static class PluginLicensingStrings {

            public static string CompletePlateRecogTrialLicenseExpiringNotificationDescriptionHeader => LocalizationStore.GetInstance().GetString("GUI.PluginLicensing.CompletePlateRecogTrialLicenseExpiringNotificationDescriptionHeader");

            public static string OnServer => LocalizationStore.GetInstance().GetString("GUI.PluginLicensing.OnServer");

            public static string TrialLicenseExpiringShortText => LocalizationStore.GetInstance().GetString("GUI.PluginLicensing.TrialLicenseExpiringNotificationShortText");
        }

        public static class PresetStrings {

            public static string Day => LocalizationStore.GetInstance().GetString("GUI.Presets.Day");

            public static string Hour => LocalizationStore.GetInstance().GetString("GUI.Presets.Hour");

            public static string Minute => LocalizationStore.GetInstance().GetString("GUI.Presets.Minute");

            public static string Month => LocalizationStore.GetInstance().GetString("GUI.Presets.Month");

            public static string Today => LocalizationStore.GetInstance().GetString("GUI.Presets.Today");

            public static string Week => LocalizationStore.GetInstance().GetString("GUI.Presets.Week");

            public static string Yesterday => LocalizationStore.GetInstance().GetString("GUI.Presets.Yesterday");
        }

        public static class PtzControlStrings {

            public static string DifferentPriorityLevelWarning => LocalizationStore.GetInstance().GetString("GUI.PTZcontrol.DifferentPriorityLevelWarning");

            public static string SamePriorityLevelWarning => LocalizationStore.GetInstance().GetString("GUI.PTZcontrol.SamePriorityLevelWarning");
        }

        public static class QueueCounterStrings {

            public static class ClientMenuItemStrings {
                public static string ItemName => LocalizationStore.GetInstance().GetString("GUI.QueueCounter.ClientMenuItemQC.ItemName");

                public static string Title => LocalizationStore.GetInstance().GetString("GUI.QueueCounter.ClientMenuItemQC.Title");
            }
        }

        public static class RegionSelectorStrings {

            public static string Archive => LocalizationStore.GetInstance().GetString("GUI.RegionSelector.Archive");

            public static string Header => LocalizationStore.GetInstance().GetString("GUI.RegionSelector.Header");

            public static string Object => LocalizationStore.GetInstance().GetString("GUI.RegionSelector.Object");

            public static string RealTime => LocalizationStore.GetInstance().GetString("GUI.RegionSelector.RealTime");
        }

        public static class ReportStrings {

            public static string BuildReport => LocalizationStore.GetInstance().GetString("GUI.Report.BuildReport");

            public static string CancelReportBuilding => LocalizationStore.GetInstance().GetString("GUI.Report.CancelReportBuilding");

            public static string ChannelsWithZones => LocalizationStore.GetInstance().GetString("GUI.Report.ChanelsWithZones");

            public static string ExportAsJpeg => LocalizationStore.GetInstance().GetString("GUI.Report.ExportAsJPEG");

            public static string ExportReport => LocalizationStore.GetInstance().GetString("GUI.Report.ExportReport");

            public static string MessageBigTime => LocalizationStore.GetInstance().GetString("GUI.Report.MessageBigTime");

            public static string MessageInvalidFileExtension => LocalizationStore.GetInstance().GetString("GUI.Report.MessageInvalidFileExtension");

            public static string MessageNoChannels => LocalizationStore.GetInstance().GetString("GUI.Report.MessageNoChannels");

            public static string MessageNoData => LocalizationStore.GetInstance().GetString("GUI.Report.MessageNoData");

            public static string MessageNoSaveFileDialog => LocalizationStore.GetInstance().GetString("GUI.Report.MessageNoSaveFileDialog");

            public static string MessageNoThread => LocalizationStore.GetInstance().GetString("GUI.Report.MessageNoThread");

            public static string MessageNoZones => LocalizationStore.GetInstance().GetString("GUI.Report.MessageNoZones");

            public static string MessageReportBuildFail => LocalizationStore.GetInstance().GetString("GUI.Report.MessageReportBuildFail");

            public static string MessageWrongTime => LocalizationStore.GetInstance().GetString("GUI.Report.MessageWrongTime");

            public static string PanelButtonLabel => LocalizationStore.GetInstance().GetString("GUI.Report.PanelButtonLabel");

            public static string PrintReport => LocalizationStore.GetInstance().GetString("GUI.Report.PrintReport");

            public static string SaveOnPlan => LocalizationStore.GetInstance().GetString("GUI.Report.SaveOnPlan");

            public static string SelectReport => LocalizationStore.GetInstance().GetString("GUI.Report.SelectReport");

            public static string TimeInterval => LocalizationStore.GetInstance().GetString("GUI.Report.TimeInterval");

            public static string WrongStep => LocalizationStore.GetInstance().GetString("GUI.Report.WrongStep");
            public static class TimePresetStrings {

                public static string Day => LocalizationStore.GetInstance().GetString("GUI.Report.TimePreset.Day");

                public static string Hour => LocalizationStore.GetInstance().GetString("GUI.Report.TimePreset.Hour");

                public static string Minute => LocalizationStore.GetInstance().GetString("GUI.Report.TimePreset.Minute");

                public static string Month => LocalizationStore.GetInstance().GetString("GUI.Report.TimePreset.Mounth");

                public static string Step => LocalizationStore.GetInstance().GetString("GUI.Report.TimePreset.Step");

                public static string Week => LocalizationStore.GetInstance().GetString("GUI.Report.TimePreset.Week");
            }
        }

        public static partial class RtVideoViewerStrings {

            public static string ArchiveEnableRecordingItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveEnableRecordingItem");

            public static string ArchiveRecording12HoursItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording12hoursItem");

            public static string ArchiveRecording15MinItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording15minItem");

            public static string ArchiveRecording1MinItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording1minItem");

            public static string ArchiveRecording24HoursItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording24hoursItem");

            public static string ArchiveRecording2hoursItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording2hoursItem");

            public static string ArchiveRecording5MinItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording5minItem");

            public static string ArchiveRecording60MinItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording60minItem");

            public static string ArchiveRecording6HoursItem => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRecording6hoursItem");

            public static string ArchiveRemainingRecordingTime => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ArchiveRemainingRecordingTime");

            public static string ClientLimitExceed => LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ClientLimitExceed");
        }
    }
}
