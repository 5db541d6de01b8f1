namespace Localization {
    public static partial class GuiStrings {
        public static partial class ClientViewKeys {
            public static string DeleteView() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.DeleteView");
            }
            
            public static string EmptyViewWithAlarmCell() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.EmptyViewWithAlarmCell");
            }
            
            public static string MyLocalView() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.MyLocalView");
            }
            
            public static string NewViewCreated() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.NewViewCreated");
            }
            
            public static string NonEditableView() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.NonEditableView");
            }
            
            public static string NounCameras() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.NounCameras");
            }
            
            public static string ViewCopy() {
                return LocalizationStore.Instance().GetString("GUI.ClientViews.ViewCopy");
            }
        }
        
        public static class ColorPickerKeys {
            public static string MoreColors() {
                return LocalizationStore.Instance().GetString("GUI.ColorPicker.MoreColors");
            }
        }
        
        public static class ContactsMessageKeys {
            public static string Call() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.Call");
            }
            
            public static string HelpOnline() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.HelpOnline");
            }
            
            public static string NeedConsult() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.NeedConsult");
            }
            
            public static string NewProject() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.NewProject");
            }
            
            public static string NoMoreHelp() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.NoMoreHelp");
            }
            
            public static string OpenPage() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.OpenPage");
            }
            
            public static string Phone() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.Phone");
            }
            
            public static string PhoneFree() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.PhoneFree");
            }
            
            public static string Racp() {
                return LocalizationStore.Instance().GetString("GUI.ContactsMessageControl.Racp");
            }
        }
        
        public static class CrossCameraTrackingKeys {
            public static string BrowseChosen() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.BrowseChosen");
            }
            
            public static string BrowseChosenToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.BrowseChosenToolTip");
            }
            
            public static string BrowseOnThePlan() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.BrowseOnThePlan");
            }
            
            public static string CameraFilter() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CameraFilter");
            }
            
            public static string CameraNotBindedOnAnyPlan() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CameraNotBindedOnAnyPlan");
            }
            
            public static string ChannelsFilterCancel() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.ChannelsFilterCancel");
            }
            
            public static string ChannelsFilterTitle() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.ChannelsFilterTitle");
            }
            
            public static string ContinueVideoTrajectoryPlay() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.ContinueVideoTrajectoryPlay");
            }
            
            public static string CrossCameraTrackingDescription() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CrossCameraTrackingDescription");
            }
            
            public static string CrossCameraTrackingIncompatibleServer() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CrossCameraTrackingIncompatibleServer");
            }
            
            public static string CrossCameraTrackingStartedError() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CrossCameraTrackingStartedError");
            }
            
            public static string CrossCameraTrackingText() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CrossCameraTrackingText");
            }
            
            public static string CrossCameraTrackingToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.CrossCameraTrackingToolTip");
            }
            
            public static string EditChosen() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.EditChosen");
            }
            
            public static string EndOfArchiveReached() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.EndOfArchiveReached");
            }
            
            public static string HelpBrowseChosen() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpBrowseChosen");
            }
            
            public static string HelpContinueSelectPatterns() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpContinueSelectPatterns");
            }
            
            public static string HelpEndOfArchiveReached() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpEndOfArchiveReached");
            }
            
            public static string HelpPatternsNotFound() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpPatternsNotFound");
            }
            
            public static string HelpSelectPatterns() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpSelectPatterns");
            }
            
            public static string HelpSlideShow() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpSlideShow");
            }
            
            public static string HelpStartFound() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpStartFound");
            }
            
            public static string HelpStartNotFound() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpStartNotFound");
            }
            
            public static string HelpVideo() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpVideo");
            }
            
            public static string HelpVideoTrajectory() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpVideoTrajectory");
            }
            
            public static string HelpVideoTrajectoryForClose() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.HelpVideoTrajectoryForClose");
            }
            
            public static string Minutes() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.Minutes");
            }
            
            public static string NextTwoMinutes() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.NextTwoMinutes");
            }
            
            public static string NextTwoMinutesToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.NextTwoMinutesToolTip");
            }
            
            public static string PatternsCountToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PatternsCountToolTip");
            }
            
            public static string PatternsLoading() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PatternsLoading");
            }
            
            public static string PatternsNotFound() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PatternsNotFound");
            }
            
            public static string PauseVideoTrajectoryPlay() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PauseVideoTrajectoryPlay");
            }
            
            public static string PrepositionOf() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PrepositionOf");
            }
            
            public static string Preview() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.Preview");
            }
            
            public static string PreviousTwoMinutes() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PreviousTwoMinutes");
            }
            
            public static string PreviousTwoMinutesToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.PreviousTwoMinutesToolTip");
            }
            
            public static string RefineButtonToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.RefineButtonToolTip");
            }
            
            public static string RefineSearchButton() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.RefineSearchButton");
            }
            
            public static string RepeatVideoTrajectoryPlay() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.RepeatVideoTrajectoryPlay");
            }
            
            public static string SelectedObject() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.SelectedObject");
            }
            
            public static string ServerIncompatible() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.ServerIncompatible");
            }
            
            public static string ShowToolTipHelp() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.ShowToolTipHelp");
            }
            
            public static string SlideShow() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.SlideShow");
            }
            
            public static string SlideShowToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.SlideShowToolTip");
            }
            
            public static string SlideShowToolTipDisabled() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.SlideShowToolTipDisabled");
            }
            
            public static string StartTrackingBack() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.StartTrackingBack");
            }
            
            public static string StartTrackingForward() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.StartTrackingForward");
            }
            
            public static string StartVideoExport() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.StartVideoExport");
            }
            
            public static string Trajectory() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.Trajectory");
            }
            
            public static string Video() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.Video");
            }
            
            public static string VideoExport() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.VideoExport");
            }
            
            public static string VideoExportFinished() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.VideoExportFinished");
            }
            
            public static string VideoToolTip() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.VideoToolTip");
            }
            
            public static string VideoToolTipDisabled() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.VideoToolTipDisabled");
            }
            
            public static string VideoTrajectory() {
                return LocalizationStore.Instance().GetString("GUI.CrossCameraTracking.VideoTrajectory");
            }
        }
        
        public static class CrowdCounterKeys {
            public static class ClientMenuItemKeys {
                public static string ItemName() {
                    return LocalizationStore.Instance().GetString("GUI.CrowdCounter.ClientMenuItemCC.ItemName");
                }
                
                public static string Title() {
                    return LocalizationStore.Instance().GetString("GUI.CrowdCounter.ClientMenuItemCC.Title");
                }
            }
            
            public static class MainWindowKeys {
                public static string ButtonBuildReport() {
                    return LocalizationStore.Instance().GetString("GUI.CrowdCounter.MainWindowCC.ButtonBuildReport");
                }
                
                public static string ZoneSelect() {
                    return LocalizationStore.Instance().GetString("GUI.CrowdCounter.MainWindowCC.ZoneSelect");
                }
            }
        }
        
        public static class DayActiveIntervalSelectorKeys {
            public static string DateTimeEnd() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.DateTimeEnd");
            }
            
            public static string DateTimeStart() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.DateTimeStart");
            }
            
            public static string EveryDay() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.EveryDay");
            }
            
            public static string Friday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Friday");
            }
            
            public static string FromA() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.FromA");
            }
            
            public static string Monday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Monday");
            }
            
            public static string Saturday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Saturday");
            }
            
            public static string Sunday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Sunday");
            }
            
            public static string Thursday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Thursday");
            }
            
            public static string ToB() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.ToB");
            }
            
            public static string Tuesday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Tuesday");
            }
            
            public static string Wednesday() {
                return LocalizationStore.Instance().GetString("GUI.DayActiveIntervalSelector.Wednesday");
            }
        }
        
        public static class DemoQuestionaryKeys {
            public static string ReviewBrirarel() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.ReviewBrirarel");
            }
            
            public static string SendBtn() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.SendBtn");
            }
            
            public static string SendErrorOccured() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.SendErrorOccured");
            }
            
            public static string SendSucces() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.SendSucces");
            }
            
            public static string Star1() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.Star1");
            }
            
            public static string Star2() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.Star2");
            }
            
            public static string Star3() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.Star3");
            }
            
            public static string Star4() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.Star4");
            }
            
            public static string Star5() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.Star5");
            }
            
            public static string UserCommentLabel() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.UserCommentLabel");
            }
            
            public static string UserQuestion() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.UserQuestion");
            }
            
            public static string UserQuestionLabel() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.UserQuestionLabel");
            }
            
            public static string UserQuestionQuestion() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.UserQuestionQuestion");
            }
            
            public static string WaitWindowText() {
                return LocalizationStore.Instance().GetString("GUI.DemoQuestionary.WaitWindowText");
            }
        }
        
        public static class DigitalSignatureKeys {
            public static string CertificatePrivateKeyNotFound() {
                return LocalizationStore.Instance().GetString("GUI.DigitalSignature.CertificatePrivateKeyNotFound");
            }
        }
        
        public static class DoorphoneLogKeys {
            public static string DoorphoneLogCaption() {
                return LocalizationStore.Instance().GetString("GUI.DoorphoneLog.DoorphoneLogCaption");
            }
        }
        
        public static partial class EasyCrossCameraTrackingKeys {
            public static string CheckedObj() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.CheckedObj");
            }
            
            public static string Close() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.Close");
            }
            
            public static string ComfirmObj() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.ComfirmObj");
            }
            
            public static string CountOfComfirmObj() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.CountOfComfirmObj");
            }
            
            public static string EmptyPlan() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.EmptyPlan");
            }
            
            public static string EndOfArchive() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.EndOfArchive");
            }
            
            public static string ExportVideo() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.ExportVideo");
            }
            
            public static string FindOtherPeopleOrNext() {
                return LocalizationStore.Instance().GetString("GUI.EasyCrossCameraTracking.FindOtherPeopleOrNext");
            }
        }
    }
}
