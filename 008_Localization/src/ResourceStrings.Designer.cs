namespace Localization {
    public static class ResourceStrings {
        public static class AutoSaveStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveCode() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Code");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveDate() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Date");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveFilial() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Filial");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveId() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Id");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveIn() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.In");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveInside() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Inside");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveOut() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Out");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveRegion() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Region");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AutoSaveTime() {
                return LocalizationStore.GetInstance().GetString("Tracker.AutoSave.Time");
            }
        }

        public static class PluginStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BackPlugin() {
                return LocalizationStore.GetInstance().GetString("Tracker.Plugins.Back");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string BodyPlugin() {
                return LocalizationStore.GetInstance().GetString("Tracker.Plugins.Body");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string LegsPlugin() {
                return LocalizationStore.GetInstance().GetString("Tracker.Plugins.Legs");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PcCountingPluginName() {
                return LocalizationStore.GetInstance().GetString("Tracker.Plugins.PCCountingPluginName");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string TrackerPluginName() {
                return LocalizationStore.GetInstance().GetString("Tracker.Plugins.TrackerPluginName");
            }
        }

        public static class VisualisatorStrings {
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AlarmLowFpsMessage1() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.AlarmLowFpsMsg1");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AlarmLowFpsMessage2() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.AlarmLowFpsMsg2");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string AlarmLowFpsMessageShort() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.AlarmLowFpsMsgShort");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Entering() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.Entering");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Entrance() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.Entrance");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Exit() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.Exit");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Exiting() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.Exiting");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string NnEngineErrorHeader() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.NNEngineErrorHeader");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string PeopleCounting() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.PeopleCounting");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string SetTime0Pc() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.SetTime0PC");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowIntersectionLinePc() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.ShowIntersectionLinePC");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowObjects() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.ShowObjects");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowTracks() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.ShowTracks");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowTracksPc() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.ShowTracksPC");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowWarningMessages() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.ShowWarningMessages");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string ShowZones() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.ShowZones");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string Tracking() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.Tracking");
            }
            [global::System.Runtime.CompilerServices.SpecialName]
            public static string TrackingAlertEventComment() {
                return LocalizationStore.GetInstance().GetString("Tracker.Visualisator.TrackingAlertEventComment");
            }
        }
    }
}
