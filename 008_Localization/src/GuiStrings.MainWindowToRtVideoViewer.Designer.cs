namespace Localization {

    public static partial class GuiStrings {

        public static partial class MainWindowStrings {

            public static string PlansButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.PlansButton");

            public static string PlansButtonHint => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.PlansButtonHint");

            public static string Reload => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.Reload");

            public static string SearchButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.SearchButton");

            public static string SearchButtonHint => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.SearchButtonHint");

            public static string SessionFormatMaybeChanged => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.SessionFormatMaybeChanged");

            public static string SessionSaveError => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.SessionSaveError");

            public static string SettingsResetSuccess => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.SettingsResetSuccess");

            public static string UserAlarmStarting => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.UserAlarmStarting");

            public static string UserAlarmStopping => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.UserAlarmStoppping");

            public static string UserHaveNoRightsToCloseClient => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.UserHaveNoRightsToCloseClient");

            public static string WindowTitle => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.WindowTitle");

            public static string WrongUsernameOrPassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MainWindow.WrongUsernameOrPassword");
        }

        public static class McMessageBoxStrings {

            public static string CancelButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.McMessageBox.CancelButton");

            public static string NoButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.McMessageBox.NoButton");

            public static string OkButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.McMessageBox.OKButton");

            public static string SaveButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.McMessageBox.SaveButton");

            public static string YesButton => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.McMessageBox.YesButton");
        }

        public static class MessengerStrings {

            public static string AttachCurrentView => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.AttachCurrentView");

            public static string ConfirmMessage => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.ConfirmMessage");

            public static string EmptyRecipientsList => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.EmptyRecipientsList");

            public static string GridTypeName => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.GridTypeName");

            public static string MessageNotYetConfirmed => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.MessageHasNotYetBeenConfirmed");

            public static string MessageIsConfirmed => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.MessageIsConfirmed");

            public static string MessageIsUnconfirmed => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.MessageIsUnconfirmed");

            public static string MessageSender => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.MessageSender");

            public static string OpenAttachedView => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.OpenAttachedView");

            public static string Receiver => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.Receiver");

            public static string SendNotification => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.SendNotification");

            public static string WindowTitle => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Messenger.WindowTitle");
        }

        public static class MinMaxSizeEditorStrings {

            public static string MaxSize => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MinMaxSizeEditor.MaxSize");

            public static string MinSize => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MinMaxSizeEditor.MinSize");
        }

        public static class MonitoringGridStrings {

            public static string CamerasCountNull => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.CamerasCountNull");

            public static string CantWorkWithCell => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.CantWorkWithCell");

            public static string ChannelProportion => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.ChannelProportion");

            public static string HideItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.HideItem");

            public static string OpenInBrowserItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.OpenInBrowserItem");

            public static string SelectChannelItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.SelectChannelItem");

            public static string SelectPlansItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.SelectPlansItem");

            public static string ShowCameraOnThePlan => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.ShowCameraOnThePlan");

            public static string ToArchiveItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.ToArchiveItem");

            public static string ToDeviceArchiveItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.ToDeviceArchiveItem");

            public static string ToRealTimeItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.ToRealTimeItem");

            public static string ToSdCardArchiveItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.MonitoringGrid.ToSDCardArhiveItem");
        }

        public static class PasswordEditorStrings {
            public static string ChangedSuccessfully => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.ChangedSuccessfully");

            public static string ChangeFailed => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.ChangeFailed");

            public static string ChangePassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.ChangePassword");

            public static string ConfirmPassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.ConfirmPassword");

            public static string EmptyPassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.EmptyPassword");

            public static string NewPassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.NewPassword");

            public static string NotSupported => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.NotSupported");

            public static string OldPassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.OldPassword");

            public static string PasswordMismatch => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.PasswordMismatch");

            public static string WrongPassword => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PasswordEditor.WrongPassword");
        }

        public static class PlansViewerStrings {

            public static string AdditionalDisplaySettings => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PlansViewer.AdditionalDisplaySettings");

            public static string ApplyButtonText => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PlansViewer.ApplyButtonText");

            public static string PlansFullScreen => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PlansViewer.PlansFullScreen");

            public static string PluginsSettingsExpanderTitle => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PlansViewer.PluginsSettingsExpanderTitle");

            public static string RtFieldOfViewPictureProviderName => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PlansViewer.RtFieldOfViewPictureProviderName");

            public static string SelectPlan => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PlansViewer.SelectPlan");
        }

        public static class PluginLicensingStrings {

            public static string CompletePlateRecogTrialLicenseExpiringNotificationDescriptionHeader => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PluginLicensing.CompletePlateRecogTrialLicenseExpiringNotificationDescriptionHeader");

            public static string OnServer => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PluginLicensing.OnServer");

            public static string TrialLicenseExpiringShortText => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PluginLicensing.TrialLicenseExpiringNotificationShortText");
        }

        public static class PresetStrings {

            public static string Day => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Day");

            public static string Hour => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Hour");

            public static string Minute => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Minute");

            public static string Month => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Month");

            public static string Today => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Today");

            public static string Week => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Week");

            public static string Yesterday => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Presets.Yesterday");
        }

        public static class PtzControlStrings {

            public static string DifferentPriorityLevelWarning => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PTZcontrol.DifferentPriorityLevelWarning");

            public static string SamePriorityLevelWarning => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.PTZcontrol.SamePriorityLevelWarning");
        }

        public static class QueueCounterStrings {

            public static class ClientMenuItemStrings {
                public static string ItemName => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.QueueCounter.ClientMenuItemQC.ItemName");

                public static string Title => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.QueueCounter.ClientMenuItemQC.Title");
            }
        }

        public static class RegionSelectorStrings {

            public static string Archive => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RegionSelector.Archive");

            public static string Header => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RegionSelector.Header");

            public static string Object => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RegionSelector.Object");

            public static string RealTime => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RegionSelector.RealTime");
        }

        public static class ReportStrings {

            public static string BuildReport => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.BuildReport");

            public static string CancelReportBuilding => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.CancelReportBuilding");

            public static string ChannelsWithZones => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.ChanelsWithZones");

            public static string ExportAsJpeg => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.ExportAsJPEG");

            public static string ExportReport => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.ExportReport");

            public static string MessageBigTime => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageBigTime");

            public static string MessageInvalidFileExtension => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageInvalidFileExtension");

            public static string MessageNoChannels => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageNoChannels");

            public static string MessageNoData => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageNoData");

            public static string MessageNoSaveFileDialog => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageNoSaveFileDialog");

            public static string MessageNoThread => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageNoThread");

            public static string MessageNoZones => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageNoZones");

            public static string MessageReportBuildFail => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageReportBuildFail");

            public static string MessageWrongTime => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.MessageWrongTime");

            public static string PanelButtonLabel => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.PanelButtonLabel");

            public static string PrintReport => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.PrintReport");

            public static string SaveOnPlan => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.SaveOnPlan");

            public static string SelectReport => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.SelectReport");

            public static string TimeInterval => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimeInterval");

            public static string WrongStep => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.WrongStep");
            public static class TimePresetStrings {

                public static string Day => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimePreset.Day");

                public static string Hour => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimePreset.Hour");

                public static string Minute => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimePreset.Minute");

                public static string Month => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimePreset.Mounth");

                public static string Step => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimePreset.Step");

                public static string Week => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.Report.TimePreset.Week");
            }
        }

        public static partial class RtVideoViewerStrings {

            public static string ArchiveEnableRecordingItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveEnableRecordingItem");

            public static string ArchiveRecording12HoursItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording12hoursItem");

            public static string ArchiveRecording15MinItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording15minItem");

            public static string ArchiveRecording1MinItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording1minItem");

            public static string ArchiveRecording24HoursItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording24hoursItem");

            public static string ArchiveRecording2hoursItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording2hoursItem");

            public static string ArchiveRecording5MinItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording5minItem");

            public static string ArchiveRecording60MinItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording60minItem");

            public static string ArchiveRecording6HoursItem => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRecording6hoursItem");

            public static string ArchiveRemainingRecordingTime => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ArchiveRemainingRecordingTime");

            public static string ClientLimitExceed => LocalizationStore.eaTonPXYahr().FCHoDKfwqTJ("GUI.RTVideoViewer.ClientLimitExceed");
        }
    }
}
