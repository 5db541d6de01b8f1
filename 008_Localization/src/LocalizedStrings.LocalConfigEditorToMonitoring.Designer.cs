using System.Text;

namespace Localization{
    public static partial class LocalizedStrings{
        public static partial class LocalConfigEditorStrings{

            public static string UnicastOnly(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UnicastOnly");
            }


            public static string UseLongTimeMaxReceiveBuffering(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UseLongTimeMaxReceiveBuffering");
            }


            public static string UseNetworkId(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UseNetworkId");
            }


            public static string UseRenderAlarm(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UseRenderAlarm");
            }


            public static string UseRenderAlarmHint(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UseRenderAlarmHint");
            }


            public static string UseSmoothRender(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UseSmoothRender");
            }


            public static string UseSmoothRenderHint(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.UseSmoothRenderHint");
            }


            public static string VideoAutoMode(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoAutoMode");
            }


            public static string VideoMaxMode(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoMaxMode");
            }


            public static string VideoMinMode(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoMinMode");
            }


            public static string VideoOptimaMode(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoOptimaMode");
            }


            public static string VideoSaveProportions(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoSaveProprotions");
            }


            public static string VideoStretch(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoStretch");
            }


            public static string WindowMode(){
                return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.WindowMode");
            }

            
            public static class VideoViewerCaptionStrings{

                public static string FontSizeTitle(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.FontSizeTitle");
                }


                public static string FontSizeTitleHint(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.FontSizeTitleHint");
                }


                public static string HorizontalAlignmentCenter(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.HorizontalAlignmentCenter");
                }


                public static string HorizontalAlignmentLeft(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.HorizontalAlignmentLeft");
                }


                public static string HorizontalAlignmentRight(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.HorizontalAlignmentRight");
                }


                public static string HorizontalAlignmentTitle(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.HorizontalAlignmentTitle");
                }


                public static string VerticalAlignmentBottom(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.VerticalAlignmentBottom");
                }


                public static string VerticalAlignmentCenter(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.VerticalAlignmentCenter");
                }


                public static string VerticalAlignmentTitle(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.VerticalAlignmentTitle");
                }


                public static string VerticalAlignmentTop(){
                    return LocalizationStore.GetCurrent().GetString("Configurator.LocalConfigEditor.VideoViewerCaption.VerticalAlignmentTop");
                }
            }
        }
        public static class MainMenuStrings{

            public static string AboutCamerasInFolder(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AboutCamerasInFolder");
            }


            public static string ActionsCount(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ActionsCount");
            }


            public static string AddCamera(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AddCamera");
            }


            public static string AddSensor(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AddDatchik");
            }


            public static string AddRelay(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AdddRele");
            }


            public static string AddingTasks(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AddingTasks");
            }


            public static string Additional(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Additional");
            }


            public static string AddTask(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AddTask");
            }


            public static string AddTransit(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AddTransit");
            }


            public static string AllCamerasWasOn(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AllCamerasWasOn");
            }


            public static string AnyUnsavedChanges(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AnyUnsavedChanges");
            }


            public static string AutoChangeInterval(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AutoChangeInterval");
            }


            public static string AutoChangeSettings(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AutoChangeSettings");
            }


            public static string AutoChangeViews(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.AutoChangeViews");
            }


            public static string CameraDoesntContainsScenario(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.CameraDoesntContainsScenario");
            }


            public static string Cameras(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Cameras");
            }


            public static string CamerasDoesntContainsTasks(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.CamerasDoesntContainsTasks");
            }


            public static string CamerasInView(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.CamerasInView");
            }


            public static string CannotSet(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.CannotSet");
            }


            public static string ChooseMulticastCameras(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ChooseMulticastCameras");
            }


            public static string ClearAllTasks(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ClearAllTasks");
            }


            public static string ClearPlan(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ClearPlan");
            }


            public static string ConditionCount(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ConditionCount");
            }


            public static string Count(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Count");
            }


            public static string CountingParams(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.CountingParams");
            }


            public static string EditPlan(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.EditPlan");
            }


            public static string ForAllCameras(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ForAllCameras");
            }


            public static string GroupName(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.GroupName");
            }


            public static string Integrations(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Integrations");
            }


            public static string MulticastWarning(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.MulticastWarning");
            }


            public static string NewTask(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.NewTask");
            }


            public static string OpenCameraSettings(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.OpenCameraSettings");
            }


            public static string OpenIoSettings(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.OpenIoSettings");
            }


            public static string OpenPerspective(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.OpenPerspective");
            }


            public static string OpenPlan(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.OpenPlan");
            }


            public static string OpenReplicationSettings(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.OpenreplicationSettings");
            }


            public static string Scenario(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Scenario");
            }


            public static string SetCamerasOnPlan(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.SetCamerasOnPlan");
            }


            public static string SetDetectionZone(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.SetDetectionZone");
            }


            public static string SetMinMaxSizes(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.SetMinMaxSizes");
            }


            public static string SetSchedule(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.SetSchedule");
            }


            public static string SetZonesAndSizes(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.SetZonesAndSizes");
            }


            public static string SizesSetter(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.SizesSetter");
            }


            public static string StopTestCamera(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.StopTestCamera");
            }


            public static string Success(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Success");
            }


            public static string TaskList(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.TaskList");
            }


            public static string Tasks(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Tasks");
            }


            public static string Test(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.Test");
            }


            public static string TestCamera(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.TestCamera");
            }


            public static string ViewContains(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ViewContains");
            }


            public static string ViewSettings(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ViewSettings");
            }


            public static string ZeroCamerasInFolder(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ZeroCamerasInFolder");
            }


            public static string ZeroViews(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ZeroViews");
            }


            public static string ZeroViewsAndAutoChange(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MainMenu.ZeroViewsAndAutoChange");
            }
        }
        public static class MapsConfigEditorStrings{

            public static string Delete(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.Delete");
            }


            public static string DeleteMapFromTemplate(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.DeleteMapFromTemplate");
            }


            public static string DeleteProfileHint(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.DeleteProfileHint");
            }


            public static string EditPermission(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.EditPermission");
            }


            public static string MoveDown(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.MoveDown");
            }


            public static string MoveUp(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.MoveUp");
            }


            public static string NewProfileDefaultName(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.NewProfileDefaultName");
            }


            public static string NewTemplateDefaultName(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.NewTemplateDefaultName");
            }


            public static string Rename(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MapsConfigEditor.Rename");
            }
        }
        public static class MdTestStrings{

            public static string NoConnectionLabel(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDtest.NoConnectionLabel");
            }
        }
        public static class MdZoneEditorStrings{

            public static string AddNewZoneTooltip(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.AddNewZoneTooltip");
            }


            public static string DeleteZoneTooltip(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.DeleteZoneTooltip");
            }


            public static string DrawZoneTooltip(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.DrawZoneToolTip");
            }


            public static string InteractiveSizeSetterWindowName(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.InteractiveSizeSetterWindowName");
            }


            public static string MaximalObjectHeight(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MaximalObjectHeight");
            }


            public static string MaximalObjectWidth(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MaximalObjectWidth");
            }


            public static string MaxObjectsSizeLimitsHeader(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MaxObjectsSizeLimitsHeader");
            }


            public static string MinimalObjectHeight(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MinimalObjectHeight");
            }


            public static string MinimalObjectSizeDialogTitle(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MinimalObjectSizeDialogTitle");
            }


            public static string MinimalObjectWidth(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MinimalObjectWidth");
            }


            public static string MinObjectsSizeLimitsHeader(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.MinObjectsSizeLimitsHeader");
            }


            public static string ObjectsSizeLimits(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.ObjectsSizeLimits");
            }


            public static string Zone(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MDZoneEditor.Zone");
            }
        }
        public static class MobileServerExtraSettingsStrings{

            public static string IsMobilePushEnabled(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MobileServerExtraSettings.IsMobilePushEnabled");
            }
        }
        public static class MobileServerExtraSettingsWindowStrings{

            public static string SubTitle(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MobileServerExtraSettingsWindow.SubTitle");
            }


            public static string Title(){
                return LocalizationStore.GetCurrent().GetString("Configurator.MobileServerExtraSettingsWindow.Title");
            }
        }
        public static partial class MonitoringStrings{

            public static string Address(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.Address");
            }


            public static string AddressesToSend(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.AddressesToSend");
            }


            public static string Apply(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.Apply");
            }


            public static string ApplyAndClose(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.ApplyAndClose");
            }


            public static string CamerasProblems(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.Camerasproblems");
            }


            public static string ChangeOauth(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.ChangeOauth");
            }


            public static string CheckConnection(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.CheckConnection");
            }


            public static string CheckConnectionFailureMessage(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.CheckConnectionFailureMessage");
            }


            public static string CheckConnectionSuccessMessage(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.CheckConnectionSuccessMessage");
            }


            public static string CheckConnectionTitle(){
                return LocalizationStore.GetCurrent().GetString("Configurator.Monitoring.CheckConnectionTitle");
            }
        }
    }
}
