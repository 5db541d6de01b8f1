/*
 * Exposes UI and server message texts as static read-only properties, grouped into nested static
 * classes for the server library, plugins, status info and the system tray. Every getter does the
 * same thing: it calls LocalizationStore.Instance(), passes a fixed dot-separated key to GetString
 * and returns that result unchanged. Nothing is cached or stored here, so each read does a fresh
 * lookup, and these classes share no state and need no call order. The class nesting mostly
 * mirrors the key prefixes. The key literal, not the class path, decides which entry is requested.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Localization
{
    #region ServerLib

    /// <summary>
    /// Groups texts whose keys start with "ServerLib.". Direct members use two-segment keys such as
    /// "ServerLib.ConfigIsNotSet", and the nested classes add a third segment between the prefix
    /// and the entry name.
    /// </summary>
    public static class ServerLibStrings
    {
        /// <summary>
        /// The key segment here is "CheckLogicDriveRequestProcessor", not the class name's
        /// "CheckLogicDriveProcessor". Searching the resources by class name will not find this
        /// entry, so keep the literal as it is unless the resource key is renamed too.
        /// </summary>
        public static class CheckLogicDriveProcessorStrings
        {
            /// <summary>
            /// This is the only member of the group, and reading it resolves
            /// "ServerLib.CheckLogicDriveRequestProcessor.Begin" at the moment of the read.
            /// </summary>
            public static string Begin
            {
                // Instance() is called on every access rather than held in a field, so each read
                // uses whatever the store returns at that moment.
                get { return LocalizationStore.Instance().GetString("ServerLib.CheckLogicDriveRequestProcessor.Begin"); }
            }
        }

        /// <summary>
        /// In this group each key ends in the property's own name. Renaming the property leaves the
        /// key unchanged. Editing the key changes which entry is fetched, and callers still
        /// compile.
        /// </summary>
        public static string ConfigIsNotSet
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.ConfigIsNotSet"); }
        }

        public static string ConfigIsSame
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.ConfigIsSame"); }
        }

        public static string HtmlServerInfoResponse
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.HtmlServerInfoResponse"); }
        }

        public static string HtmlServerNotConfigured
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.HtmlServerNotConfigured"); }
        }

        /// <summary>
        /// Like the other direct members, this is a plain text lookup: no licence or architecture
        /// check happens in this class.
        /// </summary>
        public static string IncorrectLicence32BitOn64BitServer
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.IncorrectLicence32BitOn64BitServer"); }
        }

        /// <summary>
        /// The 1 and 2 suffixes name two separate keys. Each is fetched on its own and nothing here
        /// combines them, so a caller that needs both must read both properties.
        /// </summary>
        public static string IncorrectMaxArchiveSize1
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.IncorrectMaxArchiveSize1"); }
        }

        public static string IncorrectMaxArchiveSize2
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.IncorrectMaxArchiveSize2"); }
        }

        /// <summary>
        /// Same 1/2 pairing as the maximum-size keys, with its own two entries under
        /// "ServerLib.IncorrectMinArchiveSize1" and "...2".
        /// </summary>
        public static string IncorrectMinArchiveSize1
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.IncorrectMinArchiveSize1"); }
        }

        public static string IncorrectMinArchiveSize2
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.IncorrectMinArchiveSize2"); }
        }

        public static string IncorrectServerId
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.IncorrectServerId"); }
        }

        public static string MsgFileIsNotSet
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.MsgFileIsNotSet"); }
        }

        public static string MsgFileNotRegistered
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.MsgFileNotRegistered"); }
        }

        /// <summary>
        /// NewConfigIsOlderThanCurrent and NewServerConfigIsVersionProblem are separate keys. Which
        /// one is shown is decided by the caller, not by these getters, which only forward their
        /// fixed key.
        /// </summary>
        public static string NewConfigIsOlderThanCurrent
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.NewConfigIsOlderThanCurrent"); }
        }

        public static string NewServerConfigIsVersionProblem
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.NewServerConfigIsVersionProblem"); }
        }

        public static string ServerIsAlreadyBinded
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.ServerIsAlreadyBinded"); }
        }

        public static string UnavailableArchiveDrive
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.UnavailableArchiveDrive"); }
        }

        /// <summary>
        /// The property and its key share the spelling "UnknowClosingRequest". Changing one without
        /// the other changes which entry is requested.
        /// </summary>
        public static string UnknowClosingRequest
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.UnknowClosingRequest"); }
        }

        public static string UnknownInfoChannel
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.UnknownInfoChannel"); }
        }

        public static string WrongCommonConfigSchema
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.WrongCommonConfigSchema"); }
        }

        public static string WrongServerNetworkDiskSettings
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.WrongServerNetworkDiskSettings"); }
        }

        public static string WrongServerSettingsSchema
        {
            get { return LocalizationStore.Instance().GetString("ServerLib.WrongServerSettingsSchema"); }
        }

        /// <summary>
        /// Nested group for keys under "ServerLib.ServerWorker.", where each member adds one
        /// segment to that prefix.
        /// </summary>
        public static class ServerWorkerStrings
        {
            public static string ConfiguratorWrongVersion
            {
                get { return LocalizationStore.Instance().GetString("ServerLib.ServerWorker.ConfiguratorWrongVersion"); }
            }

            /// <summary>
            /// NewWebClientLink, WebClientLink and WebClientWithInstallLink are three distinct
            /// keys. This class returns each text as GetString gives it and does not build or
            /// format any link itself.
            /// </summary>
            public static string NewWebClientLink
            {
                get { return LocalizationStore.Instance().GetString("ServerLib.ServerWorker.NewWebClientLink"); }
            }

            public static string WebClientLink
            {
                get { return LocalizationStore.Instance().GetString("ServerLib.ServerWorker.WebClientLink"); }
            }

            public static string WebClientWithInstallLink
            {
                get { return LocalizationStore.Instance().GetString("ServerLib.ServerWorker.WebClientWithInstallLink"); }
            }

            /// <summary>
            /// The key "ServerLib.ServerWorker.WrongType" has three segments, so it is a different
            /// entry from any two-segment "ServerLib." key.
            /// </summary>
            public static string WrongType
            {
                get { return LocalizationStore.Instance().GetString("ServerLib.ServerWorker.WrongType"); }
            }
        }
    }

    #endregion

    #region Plugins

    public static partial class PluginStrings
    {
        public static partial class SiemensKeys
        {
            /// <summary>
            /// Keys here use the segment "Plugin" under "Plugins.Siemens.", while the class is
            /// named SiemensPluginInfoStrings and sits inside SiemensKeys, so the class path and
            /// the key path differ.
            /// </summary>
            public static class SiemensPluginInfoStrings
            {
                public static string Description
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.Description"); }
                }

                public static string EventCode
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.EventCode"); }
                }
                public static string EventId
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.EventId"); }
                }
                public static string ItemFullPath
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.ItemFullPath"); }
                }
                public static string ItemName
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.ItemName"); }
                }
                /// <summary>
                /// PluginName maps to "Plugins.Siemens.Plugin.Name", not "...PluginName". It is the
                /// one member of this group whose final key segment differs from its property name.
                /// </summary>
                public static string PluginName
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.Name"); }
                }
                public static string SenderObjectType
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.SenderObjectType"); }
                }
                public static string TechnicalText
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.Plugin.TechnicalText"); }
                }
            }

            public static partial class OpcCodeKeys
            {
                /// <summary>
                /// Each of the three members here drops the "Code" suffix in its key, so
                /// TestUnResetCode reads "Plugins.Siemens.OpcCodes.TestUnReset". The same holds for
                /// UndefinedCode and VitalityFaultCode.
                /// </summary>
                public static string TestUnResetCode
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.OpcCodes.TestUnReset"); }
                }
                /// <summary>
                /// UndefinedCode only fetches its own key, and nothing in this class substitutes it
                /// for another code's text.
                /// </summary>
                public static string UndefinedCode
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.OpcCodes.Undefined"); }
                }
                public static string VitalityFaultCode
                {
                    get { return LocalizationStore.Instance().GetString("Plugins.Siemens.OpcCodes.VitalityFault"); }
                }
            }
        }

        /// <summary>
        /// Keys under "Plugins.SmokeFireDetector.". The property names cover event names and
        /// comments, radio-button captions and dialog button labels, all fetched the same way.
        /// </summary>
        public static class SmokeFireDetectorStrings
        {
            /// <summary>
            /// Cancel and Save are looked up under this plugin's own prefix rather than a shared
            /// one, so editing them here does not affect labels in other groups.
            /// </summary>
            public static string Cancel
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.Cancel"); }
            }

            public static string FireDetectorRadioButton
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.FireDetectorRadioButton"); }
            }

            /// <summary>
            /// FireEventComment and SmokeEventComment pair with FireEventName and SmokeEventName by
            /// name only; each of the four is fetched by its own key.
            /// </summary>
            public static string FireEventComment
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.FireEventComment"); }
            }

            public static string FireEventName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.FireEventName"); }
            }

            public static string MotionDetectorWarningFull
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.MotionDetectorWarningFull"); }
            }

            public static string MotionDetectorWarningShort
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.MotionDetectorWarningShort"); }
            }

            /// <summary>
            /// The property is SmokeFireDetectorPluginName, but the key ends in "PluginName", so
            /// the prefix in the property name is not part of the key.
            /// </summary>
            public static string SmokeFireDetectorPluginName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.PluginName"); }
            }

            /// <summary>
            /// PossibleFireEventName and PossibleSmokeEventName are keys separate from
            /// FireEventName and SmokeEventName. No text here is derived from another by adding a
            /// word.
            /// </summary>
            public static string PossibleFireEventName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.PossibleFireEventName"); }
            }

            public static string PossibleSmokeEventName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.PossibleSmokeEventName"); }
            }

            public static string RadioButtonTitle
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.RadioButtonTitle"); }
            }

            public static string Save
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.Save"); }
            }

            public static string ShowFireEvents
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.ShowFireEvents"); }
            }

            public static string ShowSmokeEvents
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.ShowSmokeEvents"); }
            }

            public static string SmokeAndFireDetectorRadioButton
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.SmokeAndFireDetectorRadioButton"); }
            }

            public static string SmokeDetectorRadioButton
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.SmokeDetectorRadioButton"); }
            }

            public static string SmokeEventComment
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.SmokeEventComment"); }
            }

            public static string SmokeEventName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.SmokeEventName"); }
            }
        }

        /// <summary>
        /// Keys under "Plugins.Tampering.". Five kinds (CoveredCamera, Defocusing, Lightering,
        /// MovedCamera, SwitchLight) each come as a Name key and a Message key, and every one is
        /// read separately.
        /// </summary>
        public static class TamperingStrings
        {
            public static string CoveredCameraMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.CoveredCameraMessage"); }
            }

            public static string CoveredCameraName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.CoveredCameraName"); }
            }
            public static string DefocusingMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.DefocusingMessage"); }
            }

            public static string DefocusingName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.DefocusingName"); }
            }

            public static string EventName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.EventName"); }
            }

            public static string LighteringMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.LighteringMessage"); }
            }

            public static string LighteringName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.LighteringName"); }
            }

            public static string MovedCameraMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.MovedCameraMessage"); }
            }

            public static string MovedCameraName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.MovedCameraName"); }
            }

            /// <summary>
            /// Probable is a standalone key, and nothing here combines it with any Name or Message
            /// text.
            /// </summary>
            public static string Probable
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.Probable"); }
            }

            public static string SettingsForm
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.SettingsForm"); }
            }

            public static string SwitchLightMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.SwitchLightMessage"); }
            }

            public static string SwitchLightName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.SwitchLightName"); }
            }

            public static string TamperingDetectedEventComment
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.TamperingDetectedEventComment"); }
            }

            /// <summary>
            /// TamperingDetectedMessage and TamperingNotDetectedMessage are two independent keys,
            /// so the caller picks one by its own condition; this class does not choose between
            /// them.
            /// </summary>
            public static string TamperingDetectedMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.TamperingDetectedMessage"); }
            }

            public static string TamperingNotDetectedMessage
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.TamperingNotDetectedMessage"); }
            }

            /// <summary>
            /// Here the key keeps the full property name "TamperingPluginName", unlike the Siemens
            /// group ("Plugin.Name") and the smoke/fire group ("PluginName").
            /// </summary>
            public static string TamperingPluginName
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tampering.TamperingPluginName"); }
            }
        }

        /// <summary>
        /// Keys under "Plugins.Tracking.". Bus, Car, Truck, Train and RoadTrain each have a
        /// separate singular and plural key, kept as distinct entries rather than built by adding a
        /// suffix.
        /// </summary>
        public static class TrackingStrings
        {
            public static string AllVehicles
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.AllVehicles"); }
            }
            public static string Animal
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Animal"); }
            }
            /// <summary>
            /// Bicycle and Bikes form a differently named pair: the plural key is "Bikes", not
            /// "Bicycles", so it cannot be built from the singular. Motorcycle and Animal have no
            /// plural key here.
            /// </summary>
            public static string Bicycle
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Bicycle"); }
            }
            public static string Bikes
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Bikes"); }
            }
            public static string Bus
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Bus"); }
            }
            public static string Buses
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Buses"); }
            }
            public static string Car
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Car"); }
            }
            public static string Cars
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Cars"); }
            }
            /// <summary>
            /// CategoriesHint and VehiclesHint are plain text keys; this class holds no list of
            /// categories or vehicles.
            /// </summary>
            public static string CategoriesHint
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.CategoriesHint"); }
            }
            public static string Motorcycle
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Motorcycle"); }
            }
            public static string Objects
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Objects"); }
            }
            public static string People
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.People"); }
            }
            public static string RoadTrain
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.RoadTrain"); }
            }
            public static string RoadTrains
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.RoadTrains"); }
            }
            public static string Train
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Train"); }
            }
            public static string Trains
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Trains"); }
            }
            public static string Truck
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Truck"); }
            }
            public static string Trucks
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.Trucks"); }
            }
            public static string VehiclesHint
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.VehiclesHint"); }
            }
            /// <summary>
            /// VehicleType is singular in both property and key, and distinct from the per-kind
            /// entries above.
            /// </summary>
            public static string VehicleType
            {
                get { return LocalizationStore.Instance().GetString("Plugins.Tracking.VehicleType"); }
            }
        }

        /// <summary>
        /// Keys under "Plugins.WorkTimeTracking.". AllTimeSpentInZone and FirstEntrance each have a
        /// matching "Hint" key, and HintAddition is a separate entry; each is fetched on its own.
        /// </summary>
        public static class WorkTimeTrackingStrings
        {
            public static string AllTimeSpentInZone
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.AllTimeSpentInZone"); }
            }

            public static string AllTimeSpentInZoneHint
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.AllTimeSpentInZoneHint"); }
            }

            public static string ExitTime
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.ExitTime"); }
            }

            public static string FirstEntrance
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.FirstEntrance"); }
            }

            public static string FirstEntranceHint
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.FirstEntranceHint"); }
            }

            /// <summary>
            /// From and To are separate keys, and this class does not join them into a range label.
            /// </summary>
            public static string From
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.From"); }
            }

            public static string HintAddition
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.HintAddition"); }
            }

            /// <summary>
            /// IntervalsAreInvalid is only text. No interval check happens here, so the caller
            /// decides when to show it.
            /// </summary>
            public static string IntervalsAreInvalid
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.IntervalsAreInvalid"); }
            }

            public static string LastExit
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.LastExit"); }
            }

            /// <summary>
            /// MaxInHours and MinInHours are label keys; no hour values or limits are stored or
            /// computed in this class.
            /// </summary>
            public static string MaxInHours
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.MaxInHours"); }
            }

            public static string MessageNoZones
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.MessageNoZones"); }
            }

            public static string MinInHours
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.MinInHours"); }
            }

            public static string NumberOfViolations
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.NumberOfViolations"); }
            }

            public static string Regulations
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.Regulations"); }
            }

            public static string SettingsParams
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.SettingsParams"); }
            }

            public static string StayCount
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.StayCount"); }
            }

            public static string TimeInZone
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.TimeInZone"); }
            }

            public static string To
            {
                get { return LocalizationStore.Instance().GetString("Plugins.WorkTimeTracking.To"); }
            }
        }
    }

    #endregion

    #region StatusInfo

    /// <summary>
    /// A single nested group under "StatusInfo.", whose two-level nesting mirrors the key
    /// "StatusInfo.MainWindow.LicenseNotInstalled".
    /// </summary>
    public static class StatusInfoStrings
    {
        public static class MainWindowStrings
        {
            /// <summary>
            /// This is a text lookup only; whether a licence is installed is not checked here.
            /// </summary>
            public static string LicenseNotInstalled
            {
                get { return LocalizationStore.Instance().GetString("StatusInfo.MainWindow.LicenseNotInstalled"); }
            }
        }
    }

    #endregion

    #region SystemTray

    /// <summary>
    /// Top-level group with one two-segment key. Like the other groups, it holds no state.
    /// </summary>
    public static class SystemTrayStrings
    {
        /// <summary>
        /// ToolTipHint is looked up on every read. A caller that stores the returned string keeps
        /// that value and does not see later lookup results.
        /// </summary>
        public static string ToolTipHint
        {
            get { return LocalizationStore.Instance().GetString("SystemTray.ToolTipHint"); }
        }
    }

    #endregion
}
