#pragma warning disable 1591

namespace Localization {
    public static partial class GuiStrings {
        public static partial class RtVideoViewerStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DrawMotionRectsItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.DrawMotionRectsItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ErrorPrintArchive() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ErrorPrintArchive");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ErrorPrintHeader() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ErrorPrintHeader");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ErrorSaveArchive() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ErrorSaveArchive");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ErrorSaveHeader() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ErrorSaveHeader");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ErrorSaveRt() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ErrorSaveRt");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string FindTime() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.FindTime");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InterceptHint() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.InterceptHint");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string IsGuardChannel() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.IsGuardChannel");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ManualRecordMenuAction() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ManualRecordMenuAction");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MicrophoneIsHoldable() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.MicrophoneIsHoldable");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MicrophoneIsToggable() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.MicrophoneIsToggable");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MotionDetectedHint() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.MotionDetectedHint");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MotionDetectionStreamLostHint() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.MotionDetectionStreamLostHint");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PlaySoundItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.PlaySoundItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PresetItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.PresetItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PtzItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.PtzItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string QuickRecord() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.QuickRecord");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string RunningScenario() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.RunningScenario");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SetInAlarmModeItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SetInAlarmModeItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SetPresetNumberHint() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SetPresetNumberHint");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SetPresetNumberItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SetPresetNumberItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SoundMenuAction() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SoundMenuAction");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SoundMenuActionOff() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SoundMenuActionOff");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SoundMenuActionOn() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SoundMenuActionOn");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SoundStreamLostHint() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.SoundStreamLostHint");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string TakeOffAlarmMode() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.TakeOffAlarmMode");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ToArchiveMc() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ToArchiveMc");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ToursItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ToursItem");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string UserScenarioHeader() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.UserScenarioHeader");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string VideoStreamLostHint() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.VideoStreamLostHint");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoomItem() {
                return LocalizationStore.GetInstance().GetString("GUI.RTVideoViewer.ZoomItem");
            }
        }
        
    }
}

namespace Localization {
    public static partial class GuiStrings {
        public static class ScenarioScheduleStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ActionShouldBeRunned() {
                return LocalizationStore.GetInstance().GetString("GUI.ScenarioSchedule.ActionShouldBeRunned");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ActionShouldNotBeRunned() {
                return LocalizationStore.GetInstance().GetString("GUI.ScenarioSchedule.ActionShouldNotBeRunned");
            }
        }
        
    }
}

namespace Localization {
    public static partial class GuiStrings {
        public static class ScrollableListViewStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string LoadingNext() {
                return LocalizationStore.GetInstance().GetString("GUI.ScrollableListView.LoadingNext");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string LoadingPrev() {
                return LocalizationStore.GetInstance().GetString("GUI.ScrollableListView.LoadingPrev");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Pause() {
                return LocalizationStore.GetInstance().GetString("GUI.ScrollableListView.Pause");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string UnPause() {
                return LocalizationStore.GetInstance().GetString("GUI.ScrollableListView.UnPause");
            }
        }
        
    }
}

namespace Localization {
    public static partial class GuiStrings {
        public static class SelectGridChannelsStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Auto() {
                return LocalizationStore.GetInstance().GetString("GUI.SelectGridChannels.Auto");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ChannelSelectorHeader() {
                return LocalizationStore.GetInstance().GetString("GUI.SelectGridChannels.ChannelSelectorHeader");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string FromContextMenu() {
                return LocalizationStore.GetInstance().GetString("GUI.SelectGridChannels.FromContextMenu");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string FromWindow() {
                return LocalizationStore.GetInstance().GetString("GUI.SelectGridChannels.FromWindow");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SelectChannelModeInfo() {
                return LocalizationStore.GetInstance().GetString("GUI.SelectGridChannels.SelectChannelModeInfo");
            }
        }
        
    }
}

namespace Localization {
    public static partial class GuiStrings {
        public static partial class SelfDiagnostics {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ArchiveSaveProblemFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ArchiveSaveProblemFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ArchiveSaveProblemShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ArchiveSaveProblemShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ClientMemoryOverloadRecomendation() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ClientMemoryOverloadRecomendation");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ClientMemoryOverloadShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ClientMemoryOverloadShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ConfigurationSettingsChangedFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ConfigurationSettingsChangedFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ConfigurationSettingsChangedShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ConfigurationSettingsChangedShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ConfiguratorButtonTitle() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ConfiguratorButtonTitle");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ConfiguratorWindowTitle() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ConfiguratorWindowTitle");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DecodingErrorsDetectedFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.DecodingErrorsDetectedFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DecodingErrorsDetectedShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.DecodingErrorsDetectedShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DeviceConnectionLostRecomendation() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.DeviceConnectionLostRecomendation");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DeviceConnectionLostShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.DeviceConnectionLostShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string HighCpuConsumptionDetectedFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HighCpuConsumptionDetectedFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string HighCpuConsumptionDetectedShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HighCpuConsumptionDetectedShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string IncompatibilityDetectedFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.IncompatibilityDetectedFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string IncompatibilityDetectedShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.IncompatibilityDetectedShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InterserverReservingProblemDetectedFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.InterserverReservingProblemDetectedFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InterserverReservingProblemDetectedShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.InterserverReservingProblemDetectedShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MissedCallDoorphone() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.MissedCallDoorphone");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string NoProblemsDetected() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.NoProblemsDetected");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PossibleProxyModeNotActivatedFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.PossibleProxyModeNotActivatedFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PossibleProxyModeNotActivatedShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.PossibleProxyModeNotActivatedShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ProblemResolved() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ProblemResolved");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Recomendations() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.Recomendations");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ServerHasIssuesStatus() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.ServerHasIssuesStatus");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SkippedAlarmFull() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.SkippedAlarmFull");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SkippedAlarmShort() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.SkippedAlarmShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SwitchOffNotifications() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.SwitchOffNotifications");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SwitchOffNotificationsGuide() {
                return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.SwitchOffNotificationsGuide");
            }
        }
        
    }
}

namespace Localization {
    public static partial class GuiStrings {
        public static partial class SelfDiagnostics {
            public static partial class HelpfulNotes {
                public static class ApplicationCrashNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ApplicationCrash.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ApplicationCrash.Recommendations");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ApplicationCrash.Title");
                    }
                }
                public static class ArchiveQueueSizeNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ArchiveQueueSize.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ArchiveQueueSize.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ArchiveQueueSize.Title");
                    }
                }
                public static class ArchiveStatusNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ArchiveStatus.Title");
                    }
                }
                public static class DeviceLostConnectionNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.DeviceLostConnection.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.DeviceLostConnection.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.DeviceLostConnection.Title");
                    }
                }
                public static class DeviceNoAuthNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.DeviceNoAuth.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.DeviceNoAuth.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.DeviceNoAuth.Title");
                    }
                }
                public static class FaceDatabaseUpdateNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.FaceDatabaseUpdate.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.FaceDatabaseUpdate.Title");
                    }
                }
                public static class ProcessCpuOverloadNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ProcessCpuOverload.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ProcessCpuOverload.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string ShortTitle() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ProcessCpuOverload.ShortTitle");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ProcessCpuOverload.Title");
                    }
                }
                public static class ServerDoesNotResponseNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServerDoesNotResponse.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServerDoesNotResponse.Recommendations");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string RecommendationWebClient() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServerDoesNotResponse.RecommendationWebClient");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServerDoesNotResponse.Title");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string WebClientLinkText() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServerDoesNotResponse.WebClientLinkText");
                    }
                }
                public static class ServiceHasNotAnsweredNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServiceHasNotAnswered.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServiceHasNotAnswered.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServiceHasNotAnswered.Title");
                    }
                }
                public static class ServiceIsNotInstalledNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServiceIsNotInstalled.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServiceIsNotInstalled.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Title() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.ServiceIsNotInstalled.Title");
                    }
                }
                public static partial class TotalCpuOverloadNotes {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Description() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalCpuOverload.Description");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string Recommendations() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalCpuOverload.Recommendatios");
                    }
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string ShortTitle() {
                        return LocalizationStore.GetInstance().GetString("GUI.SelfDiagnostics.HelpfulNotes.TotalCpuOverload.ShortTitle");
                    }
                }
            }
        }
    }
}
#pragma warning restore 1591
