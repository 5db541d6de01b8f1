/*
 * Returns localized text for a fixed set of keys, each under the "Configurator.GeneralEditor."
 * prefix. Each method passes one literal key to LocalizationStore.GetInstance().GetString and
 * returns the result unchanged. Nothing is cached and no field is kept, so the methods share no
 * state and can be called in any order. Each call fetches the store instance again, so callers
 * always get what the store holds at that moment. The key literal, not the method name, is what
 * has to match a store entry character for character. Members are sorted alphabetically by method
 * name, ignoring case, which shows where a new accessor belongs.
 */
using System.Resources;
using System.Runtime;

namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class GeneralEditorStrings
        {
            /// <summary>
            /// The key segment after the prefix matches the method name here, so the store needs an
            /// entry spelled "LicenceServerLimitsError", with the British "Licence".
            /// </summary>
            public static string LicenceServerLimitsError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.LicenceServerLimitsError");
            }
            /// <summary>
            /// This key ends in "License" with an s, while the neighbouring key uses "Licence". The
            /// literal is passed unchanged, so the two spellings name different entries.
            /// </summary>
            public static string License()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.License");
            }
            /// <summary>
            /// The key uses upper-case "LPR" while the method name uses "Lpr". Renaming the method
            /// leaves the key untouched, and only the key text has to match the store.
            /// </summary>
            public static string LprObligatorySettingsNotAssigned()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.LPRObligatorySettingsNotAssigned");
            }
            /// <summary>
            /// This key has the same upper-case "LPR" as the obligatory-settings key above. The two
            /// keys differ only by the "Obligatory" segment.
            /// </summary>
            public static string LprSettingsNotAssigned()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.LPRSettingsNotAssigned");
            }
            /// <summary>
            /// MainServerTimeSyncFailed and MainServerTimeSynchronization share a prefix but are
            /// separate keys, and each call resolves exactly one of them.
            /// </summary>
            public static string MainServerTimeSyncFailed()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MainServerTimeSyncFailed");
            }
            public static string MainServerTimeSynchronization()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MainServerTimeSynchronization");
            }
            /// <summary>
            /// The "Max..." members from here on each fetch their own key. Some key names end in
            /// "LicenceError" or "LicenseError" and others stop at the feature name, and each
            /// method name repeats that ending exactly.
            /// </summary>
            public static string MaxAbandonedObjectChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxAbandonedObjectChannels");
            }
            public static string MaxAutoMarshal()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxAutoMarshal");
            }
            /// <summary>
            /// This key spells "LicenseError" with an s, while most other "Max...LicenceError" keys
            /// use "Licence". The literal must stay as written to reach the same entry.
            /// </summary>
            public static string MaxCameraBuiltInAnalystChannelsLicenseError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxCameraBuiltInAnalystChannelsLicenseError");
            }
            /// <summary>
            /// "MaxCamerasLicenceError" differs from the key above in both the plural "Cameras" and
            /// the Licence/License spelling, so the two keys can't be swapped.
            /// </summary>
            public static string MaxCamerasLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxCamerasLicenceError");
            }
            public static string MaxCompleteFaceRecognitionChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxCompleteFaceRecognitionChannelsLicenceError");
            }
            public static string MaxCrowdCountingChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxCrowdCountingChannels");
            }
            public static string MaxFaceDetectorChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxFaceDetectorChannelsLicenceError");
            }
            public static string MaxFireAndSmoke()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxFireAndSmoke");
            }
            public static string MaxFishEye()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxFishEye");
            }
            public static string MaxHardHatDetectionChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxHardHatDetectionChannelsLicenceError");
            }
            public static string MaxHeatMapChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxHeatMapChannels");
            }
            public static string MaxInteractiveSearchChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxInteractiveSearchChannelsLicenceError");
            }
            public static string MaxLightFaceRecognitionChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxLightFaceRecognitionChannelsLicenceError");
            }
            public static string MaxLoudSound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxLoudSound");
            }
            /// <summary>
            /// This key and "MaxPeopleCntChannelsLicenceError" below differ only by "3D". Swapping
            /// the two literals would return the other entry's text.
            /// </summary>
            public static string MaxPeopleCnt3DChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxPeopleCnt3DChannelsLicenceError");
            }
            public static string MaxPeopleCntChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxPeopleCntChannelsLicenceError");
            }
            public static string MaxPersonalControl()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxPersonalControl");
            }
            public static string MaxPlateRecognitionChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxPlateRecognitionChannelsLicenceError");
            }
            /// <summary>
            /// This is another key with "LicenseError" spelled with an s, which must stay that way
            /// to match its entry.
            /// </summary>
            public static string MaxPosTerminalChannelsLicenseError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxPosTerminalChannelsLicenseError");
            }
            /// <summary>
            /// The key writes "PTZ" in capitals while the method name uses "Ptz". The store sees
            /// only the capitalised form.
            /// </summary>
            public static string MaxPtzChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxPTZChannelsLicenceError");
            }
            public static string MaxQueueCounterChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxQueueCounterChannels");
            }
            public static string MaxReservedChannels()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxReservedChannels");
            }
            public static string MaxShelfFullnessChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxShelfFullnessChannelsLicenceError");
            }
            public static string MaxSoundChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxSoundChannelsLicenceError");
            }
            public static string MaxTrackingChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxTrackingChannelsLicenceError");
            }
            public static string MaxVisitorStatisticsFaceRecognitionChannelsLicenceError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.MaxVisitorStatisticsFaceRecognitionChannelsLicenceError");
            }
            /// <summary>
            /// Monitoring is the first key after the "Max..." group. Like every member, it keeps no
            /// reference to the store between calls, so nothing in this class needs resetting when
            /// the store's contents change.
            /// </summary>
            public static string Monitoring()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Monitoring");
            }
            /// <summary>
            /// The key segment "NewUltraError" is used exactly as the method name spells it.
            /// </summary>
            public static string NewUltraError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.NewUltraError");
            }
            public static string NoAltStreams()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.NoAltStreams");
            }
            /// <summary>
            /// The key is "NobodyCanChangeConfig", with a lower-case b after "No". Alphabetical
            /// order ignoring case is why it sits between NoAltStreams and NoChanges.
            /// </summary>
            public static string NobodyCanChangeConfig()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.NobodyCanChangeConfig");
            }
            public static string NoChanges()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.NoChanges");
            }
            public static string NoGroupsFoundError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.NoGroupsFoundError");
            }
            public static string Other()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Other");
            }
            /// <summary>
            /// The key uses "PC3DML" in capitals, so the method name's "Pc3Dml" casing is not what
            /// the lookup uses.
            /// </summary>
            public static string Pc3DmlLicense()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.PC3DMLLicense");
            }
            /// <summary>
            /// As with the key above, this one is written "PC3DNVR" in capitals, unlike the method
            /// name.
            /// </summary>
            public static string Pc3DnvrLicense()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.PC3DNVRLicense");
            }
            /// <summary>
            /// This key and "TrackingAndQueueCounterErrorMessage" further down are distinct
            /// entries, told apart only by the leading "PeopleCounter" segment.
            /// </summary>
            public static string PeopleCounterTrackingAndQueueCounterErrorMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.PeopleCounterTrackingAndQueueCounterErrorMessage");
            }
            public static string PeopleCountingUsingDeprecatedSettings()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.PeopleCountingUsingDeprecatedSettings");
            }
            public static string PerspectiveNotSet()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.PerspectiveNotSet");
            }
            public static string Plans()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Plans");
            }
            /// <summary>
            /// This key keeps "Ptz" in mixed case, unlike "MaxPTZChannelsLicenceError". Each key's
            /// casing has to be copied exactly as written.
            /// </summary>
            public static string PriorityPtzWarning()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.PriorityPtzWarning");
            }
            public static string ProfileSwitchers()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ProfileSwitchers");
            }
            public static string RegistratorChannelsError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.RegistratorChannelsError");
            }
            public static string ReplicationBindingErrors()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ReplicationBindingErrors");
            }
            public static string RestartButton()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.RestartButton");
            }
            public static string RotationWarning()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.RotationWarning");
            }
            public static string SaveCommonConfigDialogFilter()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.SaveCommonConfigDialogFilter");
            }
            /// <summary>
            /// The error text and its title come from two separate keys, SavingCommonConfigError
            /// and SavingCommonConfigErrorTitle, so each is fetched and returned on its own.
            /// </summary>
            public static string SavingCommonConfigError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.SavingCommonConfigError");
            }
            public static string SavingCommonConfigErrorTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.SavingCommonConfigErrorTitle");
            }
            public static string Section()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Section");
            }
            public static string Servers()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Servers");
            }
            public static string SourceName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.SourceName");
            }
            public static string SourceType()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.SourceType");
            }
            /// <summary>
            /// This key is the shorter of the two "...TrackingAndQueueCounterErrorMessage" keys and
            /// has no "PeopleCounter" prefix.
            /// </summary>
            public static string TrackingAndQueueCounterErrorMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.TrackingAndQueueCounterErrorMessage");
            }
            public static string TypeOfChange()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.TypeOfChange");
            }
            public static string UnbindedChannelFound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UnbindedChannelFound");
            }
            /// <summary>
            /// The key reads "UncofiguredTourFound", the same as the method name. It differs by one
            /// letter from the "Unconfigured" spelling in the next key, and the store must hold it
            /// in exactly this form.
            /// </summary>
            public static string UncofiguredTourFound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UncofiguredTourFound");
            }
            public static string UnconfiguredActionError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UnconfiguredActionError");
            }
            /// <summary>
            /// UncorrectChannelName and UncorrectConfiguredChannel share the "Uncorrect" prefix but
            /// are separate keys.
            /// </summary>
            public static string UncorrectChannelName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UncorrectChannelName");
            }
            public static string UncorrectConfiguredChannel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UncorrectConfiguredChannel");
            }
            public static string Users()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Users");
            }
            /// <summary>
            /// "UsersDuplicatesFound" uses the plural "Users", while the next key starts with the
            /// singular "User". Each literal must match its own entry.
            /// </summary>
            public static string UsersDuplicatesFound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UsersDuplicatesFound");
            }
            public static string UserWithoutGroupFound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UserWithoutGroupFound");
            }
            public static string UserWithoutRightToCreateViews()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.UserWithoutRightToCreateViews");
            }
            /// <summary>
            /// Four "VideoAnalysts..." keys follow. They differ in "AreIncompatible" versus
            /// "AreNotGuarantiedToWork" and in "WithEachOther" versus "WithPtz", and each one
            /// returns a different entry.
            /// </summary>
            public static string VideoAnalystsAreIncompatibleWithEachOther()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalystsAreIncompatibleWithEachOther");
            }
            /// <summary>
            /// "Ptz" stays in mixed case in this key and in the "...WorkWithPtz" key below.
            /// </summary>
            public static string VideoAnalystsAreIncompatibleWithPtz()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalystsAreIncompatibleWithPtz");
            }
            public static string VideoAnalystsAreNotGuarantiedToWorkTogether()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalystsAreNotGuarantiedToWorkTogether");
            }
            public static string VideoAnalystsAreNotGuarantiedToWorkWithPtz()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalystsAreNotGuarantiedToWorkWithPtz");
            }
            /// <summary>
            /// Three "VideoAnalyticsServerError..." keys differ only in the final segment: General,
            /// Replication or Reservation followed by "Binding".
            /// </summary>
            public static string VideoAnalyticsServerErrorGeneralBinding()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalyticsServerErrorGeneralBinding");
            }
            public static string VideoAnalyticsServerErrorReplicationBinding()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalyticsServerErrorReplicationBinding");
            }
            public static string VideoAnalyticsServerErrorReservationBinding()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalyticsServerErrorReservationBinding");
            }
            /// <summary>
            /// This key begins with the same "VideoAnalyticsServer" prefix as the binding errors
            /// above but continues with "OnWindows7OrOlderError" instead of "Error".
            /// </summary>
            public static string VideoAnalyticsServerOnWindows7OrOlderError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.VideoAnalyticsServerOnWindows7OrOlderError");
            }
            public static string Views()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Views");
            }
            /// <summary>
            /// Warning and WarningMessageStart are separate entries, and neither call combines its
            /// text with the other.
            /// </summary>
            public static string Warning()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.Warning");
            }
            public static string WarningMessageStart()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WarningMessageStart");
            }
            /// <summary>
            /// WasAdded, WasChanged and WasRemoved each return one separate text. This class does
            /// no joining or formatting of them with other strings.
            /// </summary>
            public static string WasAdded()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WasAdded");
            }
            public static string WasChanged()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WasChanged");
            }
            public static string WasRemoved()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WasRemoved");
            }
            /// <summary>
            /// WrongAnalyseAltStream and WrongAnalyseMainStream differ only by "Alt" versus "Main".
            /// </summary>
            public static string WrongAnalyseAltStream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WrongAnalyseAltStream");
            }
            public static string WrongAnalyseMainStream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WrongAnalyseMainStream");
            }
            public static string WrongLanguage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WrongLanguage");
            }
            public static string WrongMulticastGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.WrongMulticastGroup");
            }
            /// <summary>
            /// ZeroChannelsCount and ZeroServersCount are the last two members. Each fetches its
            /// own key, exactly as the earlier methods do.
            /// </summary>
            public static string ZeroChannelsCount()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ZeroChannelsCount");
            }
            public static string ZeroServersCount()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.GeneralEditor.ZeroServersCount");
            }
        }
    }
}
