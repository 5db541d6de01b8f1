/*
 * Groups configurator captions and messages into nested static key classes, where each property
 * fetches one string from the current language by a hard-coded dotted key. The key usually equals
 * the prefix in the class's trailing comment plus the property name, but only the literal inside
 * each getter decides the lookup, so renaming a property or class changes no key. Nothing is
 * cached: every read calls GetString again on whatever CurrentLanguage returns at that moment. A
 * caption read after a language change therefore comes from the new language, while a string a
 * caller stored earlier keeps its old text.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class TrialLicensingKeys {
            public static partial class TrialLicenseInfoKeys { // Configurator.TrialLicensing.TrialLicenseInfo
                /// <summary>
                /// Callers write
                /// LocalizedStrings.TrialLicensingKeys.TrialLicenseInfoKeys.OneLicenseOnServer, but
                /// the key starts at Configurator. The LocalizedStrings part of the C# path never
                /// appears in any key string.
                /// </summary>
                public static string OneLicenseOnServer {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.OneLicenseOnServer");
                    }
                }
                /// <summary>
                /// The parking trio (Fps, Speed, Type) mirrors the road trio below, and each of the
                /// six is looked up as a separate entry with its own full key.
                /// </summary>
                public static string ParkingFps {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.ParkingFps");
                    }
                }
                public static string ParkingSpeed {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.ParkingSpeed");
                    }
                }
                /// <summary>
                /// Returns exactly what GetString yields for this key; the getter adds no
                /// formatting, trimming or fallback of its own.
                /// </summary>
                public static string ParkingType {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.ParkingType");
                    }
                }
                /// <summary>
                /// Road values use the same Configurator.TrialLicensing.TrialLicenseInfo prefix as
                /// the parking ones, differing only in the Road word, so a typo in either word
                /// selects a different entry.
                /// </summary>
                public static string RoadFps {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.RoadFps");
                    }
                }
                public static string RoadSpeed {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.RoadSpeed");
                    }
                }
                public static string RoadType {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.RoadType");
                    }
                }
                /// <summary>
                /// Last member of TrialLicenseInfoKeys; the two closing braces below end this class
                /// and TrialLicensingKeys, which changes the nesting of everything after.
                /// </summary>
                public static string TrialInfoType {
                    get {
                        return LocalizationStore.CurrentLanguage.GetString ("Configurator.TrialLicensing.TrialLicenseInfo.TrialInfoType");
                    }
                }
            }
        }
        /// <summary>
        /// Declared after TrialLicensingKeys has closed, so this class sits directly in
        /// LocalizedStrings and is reached as LocalizedStrings.UnblockServerKeys. Its key segment
        /// is UnblockServerWindow, not the class name.
        /// </summary>
        public static class UnblockServerKeys { // Configurator.UnblockServerWindow
            public static string UnblockServerQuestion {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UnblockServerWindow.UnblockServerQuestion");
                }
            }
        }
        /// <summary>
        /// The class name spells Address, but every key in it uses the segment
        /// UpnpIpAdressChangerWnd exactly as written. Lookup matches that literal, so changing its
        /// spelling in one getter makes that getter ask for a different key.
        /// </summary>
        public static class UpnpIpAddressChangerKeys { // Configurator.UpnpIpAdressChangerWnd
            public static string IPAdressGettingError {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UpnpIpAdressChangerWnd.IPAdressGettingError");
                }
            }
            /// <summary>
            /// NetworkSettingsChanged and NetworkSettingsChangeError below differ only by the
            /// trailing Error. They are distinct entries, so choosing the wrong property shows the
            /// other message.
            /// </summary>
            public static string NetworkSettingsChanged {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UpnpIpAdressChangerWnd.NetworkSettingsChanged");
                }
            }
            public static string NetworkSettingsChangeError {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UpnpIpAdressChangerWnd.NetworkSettingsChangeError");
                }
            }
            /// <summary>
            /// The three Wrong…Entered keys (gateway, IP address, mask) are separate entries, and
            /// each getter names only its own field's key.
            /// </summary>
            public static string WrongGatewayEntered {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UpnpIpAdressChangerWnd.WrongGatewayEntered");
                }
            }
            public static string WrongIpAdressEntered {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UpnpIpAdressChangerWnd.WrongIpAdressEntered");
                }
            }
            public static string WrongMaskEntered {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.UpnpIpAdressChangerWnd.WrongMaskEntered");
                }
            }
        }
        /// <summary>
        /// Largest group, with thirty properties, all under the Configurator.VideoAnalytics prefix
        /// and listed in alphabetical order by property name. As elsewhere, each value is resolved
        /// on every read.
        /// </summary>
        public static class VideoAnalyticsKeys { // Configurator.VideoAnalytics
            public static string AbandonedObjectInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.AbandonedObjectInfo");
                }
            }
            public static string ActiveModules {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.ActiveModules");
                }
            }
            public static string ActivityMonitoringInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.ActivityMonitoringInfo");
                }
            }
            public static string AllAnalytics {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.AllAnalytics");
                }
            }
            public static string AllAndAvailableModules {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.AllAndAvailableModules");
                }
            }
            public static string AnalyticsEventsTasks {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.AnalyticsEventsTasks");
                }
            }
            /// <summary>
            /// CamerasWithAnalytic and CamerasWithAnalytics, the next property, differ only by the
            /// final s. They are two independent keys, not singular and plural forms chosen by any
            /// count here.
            /// </summary>
            public static string CamerasWithAnalytic {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.CamerasWithAnalytic");
                }
            }
            public static string CamerasWithAnalytics {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.CamerasWithAnalytics");
                }
            }
            public static string CrowdCounterInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.CrowdCounterInfo");
                }
            }
            /// <summary>
            /// EmailInfo and PhoneNumberInfo sit among the module descriptions but follow the same
            /// pattern: a plain lookup with no parameters, so any placeholders in the stored text
            /// are left for the caller to fill.
            /// </summary>
            public static string EmailInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.EmailInfo");
                }
            }
            public static string EnabledCameras {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.EnabledCameras");
                }
            }
            public static string FaceDetectionInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.FaceDetectionInfo");
                }
            }
            public static string FaceRecognitionInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.FaceRecognitionInfo");
                }
            }
            /// <summary>
            /// FaceRecognitionVisitorStatisticsInfo is its own key, not a combination of
            /// FaceRecognitionInfo and another entry; the getter makes a single GetString call.
            /// </summary>
            public static string FaceRecognitionVisitorStatisticsInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.FaceRecognitionVisitorStatisticsInfo");
                }
            }
            public static string FishEyeInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.FishEyeInfo");
                }
            }
            public static string HardHatDetectorInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.HardHatDetectorInfo");
                }
            }
            public static string HeatMapsInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.HeatMapsInfo");
                }
            }
            public static string InteractiveSearchInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.InteractiveSearchInfo");
                }
            }
            /// <summary>
            /// Returns the stored text as is, with no formatting applied here.
            /// </summary>
            public static string LetterSubject {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.LetterSubject");
                }
            }
            public static string LoudSoundInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.LoudSoundInfo");
                }
            }
            public static string MaskDetectorInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.MaskDetectorInfo");
                }
            }
            public static string PeopleCounterInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.PeopleCounterInfo");
                }
            }
            public static string PhoneNumberInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.PhoneNumberInfo");
                }
            }
            public static string PlateRecognitionInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.PlateRecognitionInfo");
                }
            }
            public static string QueueCounterInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.QueueCounterInfo");
                }
            }
            /// <summary>
            /// Singular Analytic, matching CamerasWithAnalytic rather than CamerasWithAnalytics.
            /// </summary>
            public static string ReportsWithAnalytic {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.ReportsWithAnalytic");
                }
            }
            public static string ShelfFullnessInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.ShelfFullnessInfo");
                }
            }
            public static string SmokeFireDetectorInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.SmokeFireDetectorInfo");
                }
            }
            public static string TrackerInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.TrackerInfo");
                }
            }
            /// <summary>
            /// A string property of VideoAnalyticsKeys whose key is
            /// Configurator.VideoAnalytics.TrialLicenseInfo. It is unrelated to the
            /// TrialLicenseInfoKeys class above, whose keys use the
            /// Configurator.TrialLicensing.TrialLicenseInfo prefix.
            /// </summary>
            public static string TrialLicenseInfo {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoAnalytics.TrialLicenseInfo");
                }
            }
        }
        /// <summary>
        /// Unit labels for bit rate and frame rate. For example, reading BitRateUnit returns
        /// GetString("Configurator.VideoFrameViewer.BitRateUnit") from the language current at that
        /// instant, and reading again after a switch returns the new language's label.
        /// </summary>
        public static class VideoFrameViewerKeys { // Configurator.VideoFrameViewer
            public static string BitRateUnit {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoFrameViewer.BitRateUnit");
                }
            }
            public static string FrameRateUnit {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.VideoFrameViewer.FrameRateUnit");
                }
            }
        }
        /// <summary>
        /// Wizard channel-page messages. Like the other classes after TrialLicensingKeys, this
        /// class is nested directly in LocalizedStrings.
        /// </summary>
        public static class WizardChannelsPageKeys { // Configurator.WizardChannelsPage
            public static string ChannelSettings {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.ChannelSettings");
                }
            }
            /// <summary>
            /// Licence is spelled the same way in both the property name and the key of this entry
            /// and of ServerLicenceLimits, so those names and keys match each other.
            /// </summary>
            public static string ChannelsLicenceLimits {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.ChannelsLicenceLimits");
                }
            }
            /// <summary>
            /// EmptyManufacturerField, EmptyStreamFormat and ZeroChannelsCount are plain strings;
            /// the getters take no arguments and check no form state themselves.
            /// </summary>
            public static string EmptyManufacturerField {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.EmptyManufacturerField");
                }
            }
            public static string EmptyStreamFormat {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.EmptyStreamFormat");
                }
            }
            /// <summary>
            /// A fresh lookup on each read, so a name a caller has already assigned from it is not
            /// updated by later language changes.
            /// </summary>
            public static string NewChannelDefaultName {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.NewChannelDefaultName");
                }
            }
            public static string ServerLicenceLimits {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.ServerLicenceLimits");
                }
            }
            /// <summary>
            /// Last key of the channel-page group, read like the others with a single GetString
            /// call.
            /// </summary>
            public static string ZeroChannelsCount {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardChannelsPage.ZeroChannelsCount");
                }
            }
        }
        /// <summary>
        /// Wizard server-page messages, the last group in LocalizedStrings shown here, with keys
        /// under Configurator.WizardServersPage.
        /// </summary>
        public static class WizardServersPageKeys { // Configurator.WizardServersPage
            public static string BindServerConfirm {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardServersPage.BindServerConfirm");
                }
            }
            /// <summary>
            /// Same pattern as NewChannelDefaultName: text for a new item's default name, resolved
            /// again on every read.
            /// </summary>
            public static string NewServerDefaultName {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardServersPage.NewServerDefaultName");
                }
            }
            /// <summary>
            /// ServerChoose and BindServerConfirm return text only; the getters do no selection or
            /// binding themselves.
            /// </summary>
            public static string ServerChoose {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardServersPage.ServerChoose");
                }
            }
            /// <summary>
            /// Last property in the file, a plain lookup of
            /// Configurator.WizardServersPage.ServerMustBeConnected with no check of any server
            /// state.
            /// </summary>
            public static string ServerMustBeConnected {
                get {
                    return LocalizationStore.CurrentLanguage.GetString ("Configurator.WizardServersPage.ServerMustBeConnected");
                }
            }
        }
    }
}
