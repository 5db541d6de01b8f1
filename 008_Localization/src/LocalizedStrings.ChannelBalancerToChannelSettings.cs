/*
 * Supplies display text for the configurator's channel balancer, channels configuration editor and
 * channel settings editor. Each fixed resource key becomes one lookup on the shared localization
 * store. Every method takes no arguments and returns LocalizationStore.Instance().GetString for
 * one constant key, built as "Configurator." plus a group name, a dot, and an entry name that
 * matches the method name. The nested classes only group these lookups by key prefix and hold no
 * fields, so the store instance fetched on each call is the only state they touch. Nothing is
 * cached: repeated calls go back to the store, and the store alone decides what comes back for a
 * key it does not hold.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class ChannelBalancerStrings
        {
            /// <summary>
            /// SpecialNameAttribute, from System.Runtime.CompilerServices, sets the special-name
            /// flag on the method in metadata for tools that read it; it has no effect on the
            /// string the method returns, and every accessor in these classes carries it the same
            /// way.
            /// </summary>
            [SpecialNameAttribute]
            public static string PlateRecognitionCalvaraModuleLicenceExceeded()
            {
                // Instance() is called on every call instead of being kept in a field, so the
                // lookup always goes through whatever instance the store returns at that moment,
                // and text the store changes later shows up on the next call without any reset
                // here.
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.PlateRecognitionCalvaraModuleLicenceExceeded");
            }

            /// <summary>
            /// The key string, not the method name, selects the store entry, so renaming this
            /// method leaves the lookup unchanged, while editing the literal below makes it read a
            /// different entry.
            /// </summary>
            [SpecialNameAttribute]
            public static string PosTerminalModuleLicenceExceeded()
            {
                // The text is returned exactly as the store gives it; nothing here trims, formats
                // or substitutes values, so any wording or placeholders a caller relies on must
                // already be in the stored text.
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.PosTerminalModuleLicenceExceeded");
            }

            /// <summary>
            /// Keys in this class differ only after the "Configurator.ChannelBalancer." prefix; for
            /// example, this accessor reads "Configurator.ChannelBalancer.PtzModuleLicenceExceeded"
            /// and the one above reads the same prefix followed by
            /// "PosTerminalModuleLicenceExceeded".
            /// </summary>
            [SpecialNameAttribute]
            public static string PtzModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.PtzModuleLicenceExceeded");
            }

            /// <summary>
            /// Each licence message has its own key, so the text for one module can be changed in
            /// the store without touching the messages for other modules that share this prefix.
            /// </summary>
            [SpecialNameAttribute]
            public static string QueueCounterModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.QueueCounterModuleLicenceExceeded");
            }

            /// <summary>
            /// Adding a message for another module follows this pattern: one accessor with its own
            /// key, plus a matching entry in the store; an accessor whose key has no store entry
            /// returns whatever the store gives for a missing key.
            /// </summary>
            [SpecialNameAttribute]
            public static string ShelfFullnessModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.ShelfFullnessModuleLicenceExceeded");
            }

            /// <summary>
            /// The key is a compile-time constant, so the entry read never depends on channel,
            /// module state or caller input.
            /// </summary>
            [SpecialNameAttribute]
            public static string SmokeFireDetectionModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.SmokeFireDetectionModuleLicenceExceeded");
            }

            /// <summary>
            /// SoundDetectionModuleLicenceExceeded and SoundModuleLicenceExceeded, below, read two
            /// distinct keys, "...ChannelBalancer.SoundDetectionModuleLicenceExceeded" and
            /// "...ChannelBalancer.SoundModuleLicenceExceeded", so they can carry different text
            /// and neither falls back to the other.
            /// </summary>
            [SpecialNameAttribute]
            public static string SoundDetectionModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.SoundDetectionModuleLicenceExceeded");
            }

            [SpecialNameAttribute]
            public static string SoundModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.SoundModuleLicenceExceeded");
            }

            /// <summary>
            /// As with the other accessors, a caller that needs the text several times calls this
            /// method each time, and each call performs its own store lookup.
            /// </summary>
            [SpecialNameAttribute]
            public static string TrackingModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.TrackingModuleLicenceExceeded");
            }

            /// <summary>
            /// This key repeats the full method name after the prefix; any store entry for it has
            /// to use exactly this character sequence to be found.
            /// </summary>
            [SpecialNameAttribute]
            public static string VisitorStatisticsFaceRecognitionModuleLicenceExceeded()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelBalancer.VisitorStatisticsFaceRecognitionModuleLicenceExceeded");
            }
        }

        /// <summary>
        /// Unlike the other two nested classes, this one is not declared partial. By the language
        /// rules, all of its members must live in this single declaration, and every key it reads
        /// starts with "Configurator.ChannelsConfigEditor.".
        /// </summary>
        public static class ChannelsConfigEditorStrings
        {
            /// <summary>
            /// The menu item accessors in this class (add, copy, cut, paste, delete, rename, move,
            /// expand, collapse, load, save, open in browser) each read their own key, so a menu's
            /// labels come from as many separate store entries as it has items.
            /// </summary>
            [SpecialNameAttribute]
            public static string AddChannelMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.AddChannelMenuItem");
            }

            [SpecialNameAttribute]
            public static string AddSecurityObjectMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.AddSecurityObjectMenuItem");
            }

            /// <summary>
            /// A plain lookup like the others: any counts or names the caller wants to show
            /// alongside this text are not inserted here.
            /// </summary>
            [SpecialNameAttribute]
            public static string AllSecurityObjectsAndChannelsSelected()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.AllSecurityObjectsAndChannelsSelected");
            }

            /// <summary>
            /// The camera search hint, subtitle and title are three separate keys, so changing the
            /// title in the store leaves the hint and subtitle text as they were.
            /// </summary>
            [SpecialNameAttribute]
            public static string CameraSearchButtonHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CameraSearchButtonHint");
            }

            [SpecialNameAttribute]
            public static string CameraSearchSubTitle()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CameraSearchSubTitle");
            }

            [SpecialNameAttribute]
            public static string CameraSearchTitle()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CameraSearchTitle");
            }

            [SpecialNameAttribute]
            public static string ChannelName()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ChannelName");
            }

            /// <summary>
            /// The dialog filter text is passed through unchanged. Whatever structure the consuming
            /// dialog expects in it has to be present in the stored text for each language, because
            /// nothing here builds or checks it.
            /// </summary>
            [SpecialNameAttribute]
            public static string ChannelsConfigDialogFilter()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ChannelsConfigDialogFilter");
            }

            /// <summary>
            /// The load error and save error messages read different keys,
            /// "...ChannelsConfigEditor.ChannelsConfigLoadError" and
            /// "...ChannelsConfigEditor.ChannelsConfigSaveError", so the two failures can be
            /// reported with different wording.
            /// </summary>
            [SpecialNameAttribute]
            public static string ChannelsConfigLoadError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ChannelsConfigLoadError");
            }

            [SpecialNameAttribute]
            public static string ChannelsConfigSaveError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ChannelsConfigSaveError");
            }

            /// <summary>
            /// The key contains "Ballon" exactly as the method name spells it, and the store entry
            /// must be spelled the same way to be found.
            /// </summary>
            [SpecialNameAttribute]
            public static string ClickHereFindCamerasBallon()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ClickHereFindCamerasBallon");
            }

            [SpecialNameAttribute]
            public static string CollapseAllMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CollapseAllMenuItem");
            }

            /// <summary>
            /// There are four RTSP URL copy labels, one each for the alternative, main, second
            /// alternative and third alternative streams, each with its own key; another stream
            /// label would need another accessor and store entry.
            /// </summary>
            [SpecialNameAttribute]
            public static string CopyAltStreamRtspUrl()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CopyAltStreamRtspUrl");
            }

            [SpecialNameAttribute]
            public static string CopyMainStreamRtspUrl()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CopyMainStreamRtspUrl");
            }

            [SpecialNameAttribute]
            public static string CopyMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CopyMenuItem");
            }

            /// <summary>
            /// The same key pattern as the other RTSP copy labels, with
            /// "CopySecondAltStreamRtspUrl" as the entry name.
            /// </summary>
            [SpecialNameAttribute]
            public static string CopySecondAltStreamRtspUrl()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CopySecondAltStreamRtspUrl");
            }

            [SpecialNameAttribute]
            public static string CopyThirdAltStreamRtspUrl()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CopyThirdAltStreamRtspUrl");
            }

            [SpecialNameAttribute]
            public static string CutMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.CutMenuItem");
            }

            [SpecialNameAttribute]
            public static string DeleteMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.DeleteMenuItem");
            }

            /// <summary>
            /// The delete confirmation body and its title, below, are separate keys, so a dialog
            /// built from both makes two store lookups.
            /// </summary>
            [SpecialNameAttribute]
            public static string ElementDeleteConfirmDialog()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ElementDeleteConfirmDialog");
            }

            [SpecialNameAttribute]
            public static string ElementDeleteConfirmDialogTitle()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ElementDeleteConfirmDialogTitle");
            }

            /// <summary>
            /// This Error reads "Configurator.ChannelsConfigEditor.Error", while the Error accessor
            /// in ChannelSettingsEditorStrings reads "Configurator.ChannelSettingsEditor.Error".
            /// The two can hold different text, and callers choose between them by the class
            /// qualifier.
            /// </summary>
            [SpecialNameAttribute]
            public static string Error()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.Error");
            }

            [SpecialNameAttribute]
            public static string ExpandAllMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.ExpandAllMenuItem");
            }

            [SpecialNameAttribute]
            public static string LoadChannelsConfigMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.LoadChannelsConfigMenuItem");
            }

            /// <summary>
            /// The default zone name comes from the store like any label, so a name derived from it
            /// depends on the language active in the store when this is called.
            /// </summary>
            [SpecialNameAttribute]
            public static string MDZoneDefaultName()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.MDZoneDefaultName");
            }

            /// <summary>
            /// The move down label and its input gesture text, below, read different keys. The
            /// gesture text shown next to the item is therefore whatever the store holds for
            /// "...MoveDownMenuItemInputGesture", not a value derived from a key binding here.
            /// </summary>
            [SpecialNameAttribute]
            public static string MoveDownMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.MoveDownMenuItem");
            }

            [SpecialNameAttribute]
            public static string MoveDownMenuItemInputGesture()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.MoveDownMenuItemInputGesture");
            }

            [SpecialNameAttribute]
            public static string MoveUpMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.MoveUpMenuItem");
            }

            /// <summary>
            /// Same split as the move down pair: the label and the gesture text for moving up come
            /// from two independent store entries.
            /// </summary>
            [SpecialNameAttribute]
            public static string MoveUpMenuItemInputGesture()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.MoveUpMenuItemInputGesture");
            }

            /// <summary>
            /// A plain lookup with no arguments; any element name the caller wants to show with
            /// this text is not inserted here.
            /// </summary>
            [SpecialNameAttribute]
            public static string NeedDelete()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.NeedDelete");
            }

            [SpecialNameAttribute]
            public static string OpenInBrowserMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.OpenInBrowserMenuItem");
            }

            [SpecialNameAttribute]
            public static string PasteMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.PasteMenuItem");
            }

            [SpecialNameAttribute]
            public static string RenameMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.RenameMenuItem");
            }

            [SpecialNameAttribute]
            public static string SaveChannelsConfigMenuItem()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.SaveChannelsConfigMenuItem");
            }

            /// <summary>
            /// The last accessor in this class. Like the others, it is stateless and returns the
            /// store's text for one fixed key on every call.
            /// </summary>
            [SpecialNameAttribute]
            public static string SecurityObjectName()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelsConfigEditor.SecurityObjectName");
            }
        }

        public static partial class ChannelSettingsEditorStrings
        {
            /// <summary>
            /// This class is declared partial, and its keys all start with
            /// "Configurator.ChannelSettingsEditor.". The methods follow the same one-key, no-cache
            /// pattern as the other classes.
            /// </summary>
            [SpecialNameAttribute]
            public static string AdditionalSettings()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AdditionalSettings");
            }

            [SpecialNameAttribute]
            public static string AdditionalSettingsHeader()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AdditionalSettingsHeader");
            }

            /// <summary>
            /// The label and its tooltip, below, are separate keys, "...AllowChangeArchiveStream"
            /// and "...AllowChangeArchiveStreamTooltip", so a tooltip can be edited in the store
            /// without changing the label.
            /// </summary>
            [SpecialNameAttribute]
            public static string AllowChangeArchiveStream()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AllowChangeArchiveStream");
            }

            [SpecialNameAttribute]
            public static string AllowChangeArchiveStreamTooltip()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AllowChangeArchiveStreamTooltip");
            }

            [SpecialNameAttribute]
            public static string AlternativeStream()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AlternativeStream");
            }

            /// <summary>
            /// The "Format" entry name marks only the key; this method applies no formatting, and
            /// any arguments are filled in by the caller if the stored text expects them.
            /// </summary>
            [SpecialNameAttribute]
            public static string AltStreamFormat()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AltStreamFormat");
            }

            [SpecialNameAttribute]
            public static string AltStreamVideoLabel()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AltStreamVideoLabel");
            }

            [SpecialNameAttribute]
            public static string AnalyseOptimizedSpeed()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AnalyseOptimizedSpeed");
            }

            [SpecialNameAttribute]
            public static string AnalyseUseOnlyIFrames()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AnalyseUseOnlyIFrames");
            }

            [SpecialNameAttribute]
            public static string Analytics()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Analytics");
            }

            [SpecialNameAttribute]
            public static string Archive()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Archive");
            }

            /// <summary>
            /// The maximum and minimum deepness entries each come as a time label, an off-scale
            /// warning and a zero warning, six keys in all. Each is read independently, so the
            /// store has to provide all six for both messages to appear in every case.
            /// </summary>
            [SpecialNameAttribute]
            public static string ArchiveMaxDeepnessInDays()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMaxDeepnessInDays");
            }

            /// <summary>
            /// The key contains "OffSacale" exactly as the method name spells it; a store entry
            /// spelled any other way would not match this lookup.
            /// </summary>
            [SpecialNameAttribute]
            public static string ArchiveMaxDeepnessOffSacaleWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMaxDeepnessOffSacaleWarning");
            }

            [SpecialNameAttribute]
            public static string ArchiveMaxDeepnessTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMaxDeepnessTime");
            }

            [SpecialNameAttribute]
            public static string ArchiveMaxDeepnessZeroWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMaxDeepnessZeroWarning");
            }

            /// <summary>
            /// The minimum-side counterpart of the maximum off-scale warning, with its own key and
            /// the same spelling rule for the key text.
            /// </summary>
            [SpecialNameAttribute]
            public static string ArchiveMinDeepnessOffSacaleWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMinDeepnessOffSacaleWarning");
            }

            [SpecialNameAttribute]
            public static string ArchiveMinDeepnessTime()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMinDeepnessTime");
            }

            [SpecialNameAttribute]
            public static string ArchiveMinDeepnessZeroWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveMinDeepnessZeroWarning");
            }

            /// <summary>
            /// Only text is returned; whatever decides when this condition message is shown lives
            /// in the code that calls it.
            /// </summary>
            [SpecialNameAttribute]
            public static string ArchiveNotThinningConditionText()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveNotThinningConditionText");
            }

            [SpecialNameAttribute]
            public static string ArchiveStorageTimeHeader()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ArchiveStorageTimeHeader");
            }

            [SpecialNameAttribute]
            public static string AttentionMdNotEnabledButRecordIsOn()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.AttentionMdNotEnabledButRecordIsOn");
            }

            [SpecialNameAttribute]
            public static string BasicSettings()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.BasicSettings");
            }

            /// <summary>
            /// The unit label is plain text from the store. Nothing here converts or scales bit
            /// rate values, so a number shown next to it must already be in the unit the stored
            /// text names.
            /// </summary>
            [SpecialNameAttribute]
            public static string BitRateUnit()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.BitRateUnit");
            }

            [SpecialNameAttribute]
            public static string BrandNotSelected()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.BrandNotSelected");
            }

            [SpecialNameAttribute]
            public static string Camera()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Camera");
            }

            [SpecialNameAttribute]
            public static string CameraBuiltInMotionDetectorWarning()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraBuiltInMotionDetectorWarning");
            }

            [SpecialNameAttribute]
            public static string CameraConnectionIsStopped()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraConnectionIsStopped");
            }

            [SpecialNameAttribute]
            public static string CameraHelpTitle()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraHelpTitle");
            }

            [SpecialNameAttribute]
            public static string CameraNotListed()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraNotListed");
            }

            [SpecialNameAttribute]
            public static string CameraPositions()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraPositions");
            }

            [SpecialNameAttribute]
            public static string CameraSettingsChangeFailed()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraSettingsChangeFailed");
            }

            [SpecialNameAttribute]
            public static string CameraSettingsIsChanged()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CameraSettingsIsChanged");
            }

            /// <summary>
            /// Message text only. The rule this message describes is not enforced here; the
            /// accessor just returns the stored wording.
            /// </summary>
            [SpecialNameAttribute]
            public static string CannotTurnOffUseDeviceArchive()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CannotTurnOffUseDeviceArchive");
            }

            [SpecialNameAttribute]
            public static string ChannelIsNotConfiguredError()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ChannelIsNotConfiguredError");
            }

            [SpecialNameAttribute]
            public static string ChannelWasNotTestedAfterChangingSettings()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ChannelWasNotTestedAfterChangingSettings");
            }

            [SpecialNameAttribute]
            public static string ClearSettingsButtonCaption()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ClearSettingsButtonCaption");
            }

            [SpecialNameAttribute]
            public static string ClearSettingsButtonHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ClearSettingsButtonHint");
            }

            [SpecialNameAttribute]
            public static string ClearSettingsDialogText()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ClearSettingsDialogText");
            }

            [SpecialNameAttribute]
            public static string Connection()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Connection");
            }

            [SpecialNameAttribute]
            public static string CriticalErrorDuringTesting()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.CriticalErrorDuringTesting");
            }

            /// <summary>
            /// The unit word for days comes from the store, so any pluralisation a language needs
            /// must be handled in the stored text or by the caller, because this returns a single
            /// string.
            /// </summary>
            [SpecialNameAttribute]
            public static string Days()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Days");
            }

            [SpecialNameAttribute]
            public static string DefaultRtspTransport()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DefaultRtspTransport");
            }

            /// <summary>
            /// Three frequency modes, custom, optimal and "Standart", each have a caption key and a
            /// hint key, six lookups in all; the entry names keep the spelling shown in each method
            /// name.
            /// </summary>
            [SpecialNameAttribute]
            public static string DetectingCustomFrequencyCaption()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DetectingCustomFrequencyCaption");
            }

            [SpecialNameAttribute]
            public static string DetectingCustomFrequencyHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DetectingCustomFrequencyHint");
            }

            [SpecialNameAttribute]
            public static string DetectingOptimalFrequencyCaption()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DetectingOptimalFrequencyCaption");
            }

            [SpecialNameAttribute]
            public static string DetectingOptimalFrequencyHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DetectingOptimalFrequencyHint");
            }

            /// <summary>
            /// As elsewhere, the key repeats the method name's spelling, here
            /// "DetectingStandartFrequencyCaption", and that is the exact text the store must hold.
            /// </summary>
            [SpecialNameAttribute]
            public static string DetectingStandartFrequencyCaption()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DetectingStandartFrequencyCaption");
            }

            [SpecialNameAttribute]
            public static string DetectingStandartFrequencyHint()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DetectingStandartFrequencyHint");
            }

            [SpecialNameAttribute]
            public static string Device()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Device");
            }

            [SpecialNameAttribute]
            public static string DeviceAddressNotSpecified()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DeviceAddressNotSpecified");
            }

            [SpecialNameAttribute]
            public static string DeviceArchiveSynchronization()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DeviceArchiveSynchronization");
            }

            [SpecialNameAttribute]
            public static string DeviceLoginNotSpecified()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DeviceLoginNotSpecified");
            }

            [SpecialNameAttribute]
            public static string DeviceRecorderModeIsOn()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DeviceRecorderModeIsOn");
            }

            /// <summary>
            /// The key contains "Synchromization" exactly as the method name spells it, so the
            /// tooltip is found only under that spelling.
            /// </summary>
            [SpecialNameAttribute]
            public static string DeviceSynchromizationTooltip()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DeviceSynchromizationTooltip");
            }

            [SpecialNameAttribute]
            public static string DeviceType()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.DeviceType");
            }

            [SpecialNameAttribute]
            public static string Doorphone()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Doorphone");
            }

            [SpecialNameAttribute]
            public static string EmptyStorageArchiveParamsBtn()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.EmptyStorageArchiveParamsBtn");
            }

            /// <summary>
            /// Reads "Configurator.ChannelSettingsEditor.Error", a different entry from the
            /// same-named method in ChannelsConfigEditorStrings and from Errors just below.
            /// </summary>
            [SpecialNameAttribute]
            public static string Error()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Error");
            }

            /// <summary>
            /// Errors is a separate key from Error, so singular and plural headings are stored and
            /// changed independently.
            /// </summary>
            [SpecialNameAttribute]
            public static string Errors()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.Errors");
            }

            [SpecialNameAttribute]
            public static string ExtensiveTesting()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ExtensiveTesting");
            }

            /// <summary>
            /// Tooltip keys in this class do not share one casing: this one ends in "ToolTip",
            /// while AllowChangeArchiveStreamTooltip ends in "Tooltip". Each store entry must match
            /// its own key's casing for a store that compares case exactly.
            /// </summary>
            [SpecialNameAttribute]
            public static string ExtensiveTestingToolTip()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ExtensiveTestingToolTip");
            }

            [SpecialNameAttribute]
            public static string ExternalSystems()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.ExternalSystems");
            }

            /// <summary>
            /// The face detection label and its quality label, below, read separate keys; like
            /// every accessor here, each call performs a fresh store lookup.
            /// </summary>
            [SpecialNameAttribute]
            public static string FaceDetection()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.FaceDetection");
            }

            /// <summary>
            /// The final accessor follows the shared pattern: no parameters and no state, and its
            /// result is exactly the store's text for this one key.
            /// </summary>
            [SpecialNameAttribute]
            public static string FaceDetectionQuality()
            {
                return LocalizationStore.Instance().GetString("Configurator.ChannelSettingsEditor.FaceDetectionQuality");
            }
        }
    }
}
