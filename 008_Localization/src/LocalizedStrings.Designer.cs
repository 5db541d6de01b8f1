namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ChannelSettingsEditorStrings {
            public static string TooltipWarningWrongAlt() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningWrongAlt");
            }

            public static string TooltipWarningWrongMain() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningWrongMain");
            }

            public static string TooltipWarningWrongResolution() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningWrongResolution");
            }

            public static string TooltipWarningWrongResolutionOk() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningWrongResolutionOk");
            }

            public static string TypeNotSelected() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.TypeNotSelected");
            }

            public static string UnsupportedCameraHint() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UnsupportedCameraHint");
            }

            public static string UseAlternativeH264Decoder() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseAlternativeH264Decoder");
            }

            public static string UseAlternativeH264DecoderHint() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseAlternativeH264DecoderHint");
            }

            public static string UseAltStream() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseAltStream");
            }

            public static string UseDeviceArchive() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDeviceArchive");
            }

            public static string UseDeviceArchiveDisableMcArchive() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDeviceArchiveDisableMcArchive");
            }

            public static string UseDeviceArchiveDvr() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDeviceArchiveDVR");
            }

            public static string UseDeviceArchiveDvrHint() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDeviceArchiveDVRHint");
            }

            public static string UseDeviceArchiveSd() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDeviceArchiveSD");
            }

            public static string UseDeviceArchiveSdHint() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDeviceArchiveSDHint");
            }

            public static string UseDxvaDisabledHint() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseDxvaDisabledHint");
            }

            public static string UseEmailNotification() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseEmailNotification");
            }

            public static string UseHttpProxyServer() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseHttpProxyServer");
            }

            public static string UseHttpProxyServerHint() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseHttpProxyServerHint");
            }

            public static string UseKeepAliveSettings() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseKeepAliveSettings");
            }

            public static string UseSdArchiveTitle() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.UseSDArchiveTitle");
            }

            public static string VideoRegistratorWithLicense() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.VideoRegistratorWithLicense");
            }

            public static string VideoServer() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Videoserver");
            }

            public static string VideoStreamAdditionalOptions() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.VideoStreamAddionalOptions");
            }

            public static string VideoStreamSettings() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.VideoStreamSettings");
            }

            public static string Washer() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Washer");
            }

            public static string WasherAdjust() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.WasherAdjust");
            }

            public static string WasherParametersAdjust() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.WasherParametersAdjust");
            }

            public static string ZoneDefaultName() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ZoneDefaultName");
            }
            public static class CameraHelpStrings {
                public static string BrandHeader() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.BrandHeader");
                }

                public static string BrandLine1() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.BrandLine1");
                }

                public static string BrandLine2() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.BrandLine2");
                }

                public static string BrandLine3() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.BrandLine3");
                }

                public static string BrandLine4() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.BrandLine4");
                }

                public static string BrandLine5() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.BrandLine5");
                }

                public static string ModelHeader() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.ModelHeader");
                }

                public static string ModelLine1() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.ModelLine1");
                }

                public static string ModelLine2() {
                    return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelp.ModelLine2");
                }
            }
        }

        public static class ChannelsGroupEditorStrings {
            public static string AddFirstCamera() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.AddFirstCamera");
            }

            public static string ApplyToCameras() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ApplyToCameras");
            }

            public static string ApplyToNChannels() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ApplyToNChannels");
            }

            public static string ArchiveIsSpecific() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ArchiveIsSpezific");
            }

            public static string ArchiveIsSpecificNeedUseMcArchive() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ArchiveIsSpezificNeedUseMcArchive");
            }

            public static string ArchiveTimeSettingsForNChannels() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ArchiveTimeSettingsForNChannels");
            }

            public static string Cancel() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.Cancel");
            }

            public static string CanIncreaseServerCpu() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.CanIncreaseServerCpu");
            }

            public static string ChannelsCounterName() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ChannelsCounterName");
            }

            public static string ChannelsForEditing() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ChannelsForEditing");
            }

            public static string DeviceArchive() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.DeviceArchive");
            }

            public static string DeviceMotionDetector() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.DeviceMotionDetector");
            }

            public static string EditAllChannels() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.EditAllChannels");
            }

            public static string EnabledChannelsCounterName() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.EnabledChannelsCounterName");
            }

            public static string Fps() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.Fps");
            }

            public static string GroupEditorExplanation() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.GroupEditorExplanation");
            }

            public static string InteractiveSearch() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.InteractiveSearch");
            }

            public static string KeepData() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.KeepData");
            }

            public static string NoCamerasInFolder() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.NoCamerasInFolder");
            }

            public static string OptimalFps() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.OptimalFps");
            }

            public static string RootObjectName() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.RootObjectName");
            }

            public static string SaveData() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.SaveData");
            }

            public static string ThinningSettingsAreIncorrect() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.ThinningSettingsAreIncorrect");
            }

            public static string WindowTitle() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsGroupEditor.WindowTitle");
            }
        }

        public static partial class ChannelTabStrings {
            public static string AbandonedObjects() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AbadonedObjects");
            }

            public static string AboutPerspective() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AboutPerspective");
            }

            public static string AddArchiveMarksCategory() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AddArchiveMarksCategory");
            }

            public static string AddSecondaryChannel() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AddSecCh");
            }

            public static string AddSecondaryObject() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AddSecObj");
            }

            public static string AllCamerasIsOffHelp() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AllCamerasIsOffHelp");
            }

            public static string AllCamerasIsOnHelp() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AllCamerasIsOnHelp");
            }

            public static string AnalyseTempIsNotSet() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AnalyseTempIsNotSet");
            }

            public static string AnalyseStream() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AnalyStream");
            }

            public static string Analytics() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Analytics");
            }

            public static string AnalyticsHeader() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AnalyticsHeader");
            }

            public static string ArchiveRecordTempIsNotSet() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.ArchRecTempIsNotSet");
            }

            public static string AutoSearchCamera() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AutoSearchCamera");
            }

            public static string AutoZoom() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.AutoZoom");
            }

            public static string BuildHierarchy() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.BuildHierarchy");
            }

            public static string CameraHasRotationModeWithAnalytics() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.CameraHasRotationModeWithAnalytics");
            }

            public static string CameraIsOffHelp() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.CameraIsOffHelp");
            }

            public static string CameraIsOnHelp() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.CameraIsOnHelp");
            }

            public static string Cameras() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Cameras");
            }

            public static string Cancel() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Cancel");
            }

            public static string ChannelsTable() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.ChannelsTable");
            }

            public static string Checking() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Checking");
            }

            public static string Collapse() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Collapse");
            }

            public static string CopyForPaste() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.CopyForPaste");
            }

            public static string Counting() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Counting");
            }

            public static string Counting3d() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Counting3d");
            }

            public static string Crowds() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Crowds");
            }

            public static string DefaultZone() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.DefaultZone");
            }

            public static string DetectorType() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.DetectorType");
            }

            public static string Expand() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Expand");
            }

            public static string FaceDetector() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.FaceDetector");
            }

            public static string FaceDetectorSettings() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.FaceDetectorSettings");
            }

            public static string FacesComplete() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.FacesComplete");
            }

            public static string FirstThinningLayerHelp() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.FirstThinningLayerHelp");
            }

            public static string FirstThinningStage() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.FirstThinningStage");
            }

            public static string FishEye() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.FishEye");
            }

            public static string Fps() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Fps");
            }

            public static string HeatMaps() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.HeatMaps");
            }

            public static string InteractiveSearch() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.InteractiveSearch");
            }

            public static string InteractiveSearchSettings() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.InteractiveSearchSettings");
            }

            public static string InternalMotionDetector() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.InternalMotionDetector");
            }

            public static string LoadConfig() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.LoadConfig");
            }

            public static string MotionDetectorMustBeActive() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.MotionDetectorMustBeActive");
            }

            public static string MotionObjects() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.MotionObjects");
            }

            public static string ObjectInfo() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.ObjectInfo");
            }

            public static string Ok() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Ok");
            }

            public static string OnCamera() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.OnCamera");
            }

            public static string OpenChannelsState() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.OpenChannelsState");
            }

            public static string OpenPerspectiveSettings() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.OpenPerspectiveSettings");
            }

            public static string OpenSettings() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.OpenSettings");
            }

            public static string Peoples() {
                return LocalizationStore.Instance().GetString("Configurator.ChannelTab.Peoples");
            }
        }
    }
}
