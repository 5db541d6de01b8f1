namespace Localization {
    public static partial class PluginStrings {
        [global::System.Runtime.CompilerServices.SpecialName]
        public static string NeuralNetworkErrorText() {
            return global::Localizer.GetInstance().GetString("Plugins.NeuralNetworkError");
        }
        
        [global::System.Runtime.CompilerServices.SpecialName]
        public static string NeuroLibFullName() {
            return global::Localizer.GetInstance().GetString("Plugins.NeuroLibFull");
        }
        
        [global::System.Runtime.CompilerServices.SpecialName]
        public static string NeuroLibShortName() {
            return global::Localizer.GetInstance().GetString("Plugins.NeuroLibShort");
        }
        
        [global::System.Runtime.CompilerServices.SpecialName]
        public static string ServerConnectionErrorText() {
            return global::Localizer.GetInstance().GetString("Plugins.ServerConnectionError");
        }
        
        public static class AbandonedObjectStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectEventName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.AbandonedObjectEventName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectVisibility() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.AbandonedObjectVis");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AppTime() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.AppTime");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime10Min() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme10min");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime90Sec() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme1halfmin");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime1Min() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme1min");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime2Min() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme2min");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime30Sec() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme30sec");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime3Min() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme3min");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionTime5Min() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionTme5min");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DetectionZoneEditing() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.DetectionZoneEditing");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MaxObjectSize() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.MaxObjectSize");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MinObjectSize() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.MinObjectSize");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PluginName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.PluginName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Sensitivity() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.Sensitivity");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SensitivityHigh() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.SensitivityHigh");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SensitivityLow() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.SensitivityLow");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SensitivityMax() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.SensitivityMax");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SensitivityMedium() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.SensitivityMedium");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SensitivityMin() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.SensitivityMin");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SetName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.Set");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowAbandonedObjects() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.ShowAbandonedObjects");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SizeWindowTitle() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.SizeWindowTitle");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Time() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.Time");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoneSettings() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.ZoneSettings");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoneWindowTitle() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObject.ZoneWindowTitle");
            }
        }
        
        public static class AbandonedObjectDetectorStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectAlertComment() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedObjectAlertEventComment");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectAlertEventName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedObjectAlertEventName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectEventComment() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedObjectEventComment");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectEventName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedObjectEventName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectString() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedObjectString");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedObjectWarningEventName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedObjectWarningEventName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AbandonedTimeSetName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.AbandonedTimeSetName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BoundarySizesSetComment() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.BoundarySizesSetComment");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BoundarySizesSetMaxHeightName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.BoundarySizesSetMaxHeightName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BoundarySizesSetMaxWidthName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.BoundarySizesSetMaxWidthName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BoundarySizesSetMinHeightName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.BoundarySizesSetMinHeightName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BoundarySizesSetMinWidthName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.BoundarySizesSetMinWidthName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BoundarySizesSetName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.BoundarySizesSetName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string IndoorSceneType() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.IndoorSceneType");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string OutdoorSceneType() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.OutdoorSceneType");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PluginName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.PluginName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SettingsWindowName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.SettigsWindowName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SettingsFullWindowName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.SettingsFullWindowName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowAbandonedObjectsOption() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.ShowAbanObjects");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string TextAlert() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.TextAlert");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string TextWarning() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.TextWarning");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoneDefaultName() {
                return global::Localizer.GetInstance().GetString("Plugins.AbandonedObjectDetector.ZoneDefaultName");
            }
        }
        
        public static class ActivityMonitoringStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ActiveZoneEventComment() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ActiveZoneEventComment");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ActiveZoneName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ActiveZoneName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ActivityLength() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ActivityLen");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string CameraName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.CameraName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ExportReport() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ExportReport");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InactiveZoneEventComment() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.InactiveZoneEventComment");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InactiveZoneName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.InactiveZoneName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InactivityEnd() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.InactivityEnd");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InactivityLength() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.InactivityLen");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string InactivityStart() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.InactivityStart");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string LowActiveZoneName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.LowActiveZoneName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string OnIntervals() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.OnIntervals");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PluginName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.PluginName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ReportWindowName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ReportWindowName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowActiveZones() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ShowActiveZones");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportActivityEnd() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepActEnd");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportActivityStart() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepActStart");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportActivityTime() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepActTime");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportHeader() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepHead");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportInactivity() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepInactivity");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportTotal() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepTotal");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string XlsReportWorksheetTitle() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.XLSRepWSTitle");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoneName() {
                return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.ZoneName");
            }
            
            public static class GuiStrings {
                public static class ReportStrings {
                    [global::System.Runtime.CompilerServices.SpecialName]
                    public static string ShortName() {
                        return global::Localizer.GetInstance().GetString("Plugins.ActivityMonitoring.GUI.Report.ShortName");
                    }
                }
            }
        }
        
        public static class AndromedaStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AccountCodes() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.AccountCodes");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string EventCode() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.EventCode");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string GroupNumber() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.GroupNumber");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string IsDateTimeEnabled() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.IsDateTimeEnabled");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Name() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.Name");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Port() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.Port");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ServerAddress() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.ServerAddress");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoneCodes() {
                return global::Localizer.GetInstance().GetString("Plugins.Andromeda.ZoneCodes");
            }
        }
        
        public static class AutoZoomStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoZoomPluginName() {
                return global::Localizer.GetInstance().GetString("Plugins.AutoZoom.AutoZoomPluginName");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string MergeAllObjects() {
                return global::Localizer.GetInstance().GetString("Plugins.AutoZoom.MergeAllObjects");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SwitchAutoZoomOn() {
                return global::Localizer.GetInstance().GetString("Plugins.AutoZoom.SwitchAutoZoomOn");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ZoomCoefficient() {
                return global::Localizer.GetInstance().GetString("Plugins.AutoZoom.ZoomCoefficient");
            }
        }
        
        public static partial class CameraStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string DoublePanorama() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.DoublePanorama");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Overview() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.Overview");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Panorama() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.Panorama");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string QuadCeiling() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.QuadCeiling");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string QuadPanorama() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.QuadPanorama");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string QuadView() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.QuadView");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string QuadWall() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.QuadWall");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SingleCeiling() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.SingleCeiling");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SingleWall() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.SingleWall");
            }
            
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string TriplePanoramaAndOverview() {
                return global::Localizer.GetInstance().GetString("Plugins.Cameras.TriplePanoramaAndOverview");
            }
            
            public static partial class CameraNetworkPortStrings {
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string ActiCamControlPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.ActiCamControlPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string ActiCamControlPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.ActiCamControlPortName");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string ActiCamStreamPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.ActiCamStreamPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string ActiCamStreamPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.ActiCamStreamPortName");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string AlternativeRtspPort() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.AlternativeRtspPort");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string BewardBSeriesDataPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.BewardBSeriesDataPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string BewardBSeriesDataPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.BewardBSeriesDataPortName");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string BspDetectionPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.BSPDetectionPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string BspDetectionPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.BSPDetectionPortName");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string DahuaTcpPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.DahuaTcpPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string DahuaTcpPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.DahuaTcpPortName");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string DetectionPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.DetectionPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string DetectionPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.DetectionPortName");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string EcholotAudioPortComment() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.EcholotAudioPortComment");
                }
                
                [global::System.Runtime.CompilerServices.SpecialName]
                public static string EcholotAudioPortName() {
                    return global::Localizer.GetInstance().GetString("Plugins.Cameras.NetworkPorts.EcholotAudioPortName");
                }
            }
        }
    }
}
