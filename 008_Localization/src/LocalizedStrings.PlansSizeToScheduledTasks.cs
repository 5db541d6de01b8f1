/*
 * Provides the user-interface text for several configurator screens as read-only static string
 * properties, grouped into nested static classes, one class per screen area. Each getter gets the
 * shared store from LocalizationStore.Instance() and passes a fixed dotted key to GetString, then
 * returns whatever that call yields. Nothing is stored in these classes, so every read does a
 * fresh lookup and reflects the store's state at that moment. Every key here starts with
 * "Configurator." and is followed by a group segment and an entry name. The key string decides
 * which entry is found, not the property name, and in a few properties the two are spelled
 * differently.
 */
namespace Localization
{
    
    public static partial class LocalizedStrings
    {
        public static partial class PlansSizeLabels
        {
            /// <summary>
            /// Reads the PlansWidth entry under the PlansSize group. Like every getter in this
            /// file, it takes no arguments, returns the GetString result unchanged, and applies no
            /// fallback if that result is null or empty.
            /// </summary>
            public static string PlansWidth { get { return LocalizationStore.Instance().GetString("Configurator.PlansSize.PlansWidth"); } }
        }
        
        /// <summary>
        /// Labels for the profiles editor. Each property maps to exactly one key under
        /// Configurator.ProfilesEditor, and the entry name matches the property name.
        /// </summary>
        public static class ProfilesEditorLabels
        {
            public static string AutoSwitcher { get { return LocalizationStore.Instance().GetString("Configurator.ProfilesEditor.AutoSwitcher"); } }
            public static string AvailableGrids { get { return LocalizationStore.Instance().GetString("Configurator.ProfilesEditor.AvailableGrids"); } }
            /// <summary>
            /// The result goes straight to the caller, so any default-name text a caller uses is
            /// exactly what the store holds for this key; nothing here trims or checks it.
            /// </summary>
            public static string NewProfileTourDefaultName { get { return LocalizationStore.Instance().GetString("Configurator.ProfilesEditor.NewProfileTourDefaultName"); } }
        }
        
        /// <summary>
        /// The keys sit under the group segment RecordingShedule, spelled exactly as the class name
        /// spells it. A lookup only reaches entries stored under that exact text.
        /// </summary>
        public static class RecordingSheduleLabels
        {
            /// <summary>
            /// CopyFrom0 through CopyFrom6 are seven separate keys that differ only by their
            /// trailing digit. No indexed accessor exists, so a caller holding a number from 0 to 6
            /// must pick the matching property itself; for example, 3 maps to CopyFrom3 and the key
            /// ending in CopyFrom3.
            /// </summary>
            public static string CopyFrom0 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom0"); } }
            public static string CopyFrom1 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom1"); } }
            public static string CopyFrom2 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom2"); } }
            public static string CopyFrom3 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom3"); } }
            public static string CopyFrom4 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom4"); } }
            public static string CopyFrom5 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom5"); } }
            public static string CopyFrom6 { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.CopyFrom6"); } }
            /// <summary>
            /// RecordHint, RecordShedule, RecordTypes and RecordTypesHelp are independent lookups
            /// in the same group. Changing one key string affects only that property.
            /// </summary>
            public static string RecordHint { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.RecordHint"); } }
            public static string RecordShedule { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.RecordShedule"); } }
            public static string RecordTypes { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.RecordTypes"); } }
            public static string RecordTypesHelp { get { return LocalizationStore.Instance().GetString("Configurator.RecordingShedule.RecordTypesHelp"); } }
        }
        
        /// <summary>
        /// The class is named ReplicationSheduleEditorLabels, but all three of its keys use the
        /// group segment ReplicationShedulEditor. Renaming the class does not change which entries
        /// are read; only editing the key strings does.
        /// </summary>
        public static class ReplicationSheduleEditorLabels
        {
            /// <summary>
            /// Returns the ErrorChecksForReplicationParameter entry as stored. Any placeholders
            /// inside that text are not filled in here, so formatting is left to the caller.
            /// </summary>
            public static string ErrorChecksForReplicationParameter { get { return LocalizationStore.Instance().GetString("Configurator.ReplicationShedulEditor.ErrorChecksForReplicationParameter"); } }
            public static string IsReplicateEvents { get { return LocalizationStore.Instance().GetString("Configurator.ReplicationShedulEditor.IsReplicateEvents"); } }
            public static string ReplicationSettings { get { return LocalizationStore.Instance().GetString("Configurator.ReplicationShedulEditor.ReplicationSettings"); } }
        }
        
        /// <summary>
        /// Labels for the scenario control, which is the largest group in this file. Most entry
        /// names match their property names, with the exceptions noted on ComparisonBiggerOrEqual
        /// and ScenarioName.
        /// </summary>
        public static class ScenarioControlLabels
        {
            public static string ActionForCameras { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ActionForCameras"); } }
            public static string ActionSettings { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ActionSettings"); } }
            public static string AddAction { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AddAction"); } }
            public static string AddConditionHint { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AddConditionHint"); } }
            public static string AddScenario { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AddScenario"); } }
            public static string AdjustSchedule { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AdjustSchedule"); } }
            /// <summary>
            /// These four keys combine Analyst wording with the SecCannel and SecObject variants,
            /// named as they stand. Each one is looked up on its own and shares nothing with the
            /// others.
            /// </summary>
            public static string AnalystIsNotConfiguratedForSecCannel { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AnalystIsNotConfiguratedForSecCannel"); } }
            public static string AnalystIsNotConfiguratedForSecObject { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AnalystIsNotConfiguratedForSecObject"); } }
            public static string AnalystIsNotEnabledForSecCannel { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AnalystIsNotEnabledForSecCannel"); } }
            public static string AnalystIsNotEnabledForSecObject { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.AnalystIsNotEnabledForSecObject"); } }
            /// <summary>
            /// Comparison is the general label. The following properties each return the text for
            /// one comparison kind: Bigger, Equal, Like, NotEqual, Smaller, SmallerOrEqual and
            /// BiggerOrEqual.
            /// </summary>
            public static string Comparison { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.Comparison"); } }
            public static string ComparisonBigger { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparisonBigger"); } }
            public static string ComparisonEqual { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparisonEqual"); } }
            public static string ComparisonLike { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparisonLike"); } }
            public static string ComparisonNotEqual { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparisonNotEqual"); } }
            public static string ComparisonSmaller { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparisonSmaller"); } }
            public static string ComparisonSmallerOrEqual { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparisonSmallerOrEqual"); } }
            /// <summary>
            /// The property is named ComparisonBiggerOrEqual, but the lookup uses the key text
            /// ending in ComparsionBiggerOrEqual. The entry in the store must carry that spelling
            /// for this property to find it.
            /// </summary>
            public static string ComparisonBiggerOrEqual { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ComparsionBiggerOrEqual"); } }
            public static string Conditions { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.Conditions"); } }
            public static string DeleteActionHint { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.DeleteActionHint"); } }
            public static string DeleteConditionHint { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.DeleteConditionHint"); } }
            /// <summary>
            /// Read from the ScenarioControl group like its neighbours. The property name and the
            /// entry name are identical, so a search for either one finds both.
            /// </summary>
            public static string EnableStartEndMotionText { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.EnableStartEndMotionText"); } }
            /// <summary>
            /// ErrorWhenAddConditionForChannel and ErrorWhenAddConditionForSecObject are a pair of
            /// separate keys. Each returns its own stored text, and neither falls back to the
            /// other.
            /// </summary>
            public static string ErrorWhenAddConditionForChannel { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ErrorWhenAddConditionForChannel"); } }
            public static string ErrorWhenAddConditionForSecObject { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ErrorWhenAddConditionForSecObject"); } }
            public static string EventAttribute { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.EventAttribute"); } }
            public static string EventTasksTabHeader { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.EventTasksTabHeader"); } }
            /// <summary>
            /// A single long entry name that is repeated verbatim in the key. Shortening the
            /// property name alone leaves the lookup unchanged.
            /// </summary>
            public static string FaceRecognitionMustBeEnabledForTemperatureDetection { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.FaceRecognitionMustBeEnabledForTemperatureDetection"); } }
            /// <summary>
            /// InAllChannels, InCurrentChannel and InCustomChannels are three related keys. Each
            /// fetches its own entry, and this code does not tie them together as a set.
            /// </summary>
            public static string InAllChannels { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.InAllChannels"); } }
            public static string InCurrentChannel { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.InCurrentChannel"); } }
            public static string InCustomChannels { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.InCustomChannels"); } }
            public static string LimitRunByTime { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.LimitRunByTime"); } }
            /// <summary>
            /// Motion detector messages follow the same SecCannel and SecObject pairing as the
            /// Analyst messages above. They are independent keys under the same group.
            /// </summary>
            public static string MotionDetectorIsNotEnabledForSecCannel { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.MotionDetectorIsNotEnabledForSecCannel"); } }
            public static string MotionDetectorIsNotEnabledForSecObject { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.MotionDetectorIsNotEnabledForSecObject"); } }
            public static string MoveDown { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.MoveDown"); } }
            public static string MoveUp { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.MoveUp"); } }
            public static string NeedToConfigurateAnalyst { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.NeedToConfigurateAnalyst"); } }
            public static string NeedToEnableAnalyst { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.NeedToEnableAnalyst"); } }
            public static string NeedToEnableMotionDetector { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.NeedToEnableMotionDetector"); } }
            /// <summary>
            /// NoValue here and YesValue at the end of this class are two separate lookups. They
            /// are not derived from each other or from a boolean.
            /// </summary>
            public static string NoValue { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.NoValue"); } }
            /// <summary>
            /// The help note is split into a Text key and a Title key, so a caller showing the note
            /// reads both properties and gets two independent lookups.
            /// </summary>
            public static string OnlyChannelsAttachedToThisServerHelpNoteText { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.OnlyChannelsAttachedToThisServerHelpNoteText"); } }
            public static string OnlyChannelsAttachedToThisServerHelpNoteTitle { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.OnlyChannelsAttachedToThisServerHelpNoteTitle"); } }
            public static string RunInChannels { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.RunInChannels"); } }
            /// <summary>
            /// RunInterval and RunIntervalSeconds are distinct entries. The Seconds variant is its
            /// own key, not the first string with a suffix added in code.
            /// </summary>
            public static string RunInterval { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.RunInterval"); } }
            public static string RunIntervalSeconds { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.RunIntervalSeconds"); } }
            public static string RunLimitationBySchedule { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.RunLimitationBySchedule"); } }
            public static string RunLimits { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.RunLimits"); } }
            /// <summary>
            /// The property is named ScenarioName, but its key text ends in ScenarionName. The
            /// lookup uses the key as written, so the entry must be stored under that spelling.
            /// </summary>
            public static string ScenarioName { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ScenarionName"); } }
            public static string ServersOperations { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.ServersOperations"); } }
            public static string SpecialSettings { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.SpecialSettings"); } }
            public static string TaskByEventsForGroupOfCameras { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.TaskByEventsForGroupOfCameras"); } }
            /// <summary>
            /// UserScenario and UserScenarios are separate singular and plural entries. Nothing
            /// here picks between them by count; the caller decides which one to read.
            /// </summary>
            public static string UserScenario { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.UserScenario"); } }
            public static string UserScenarios { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.UserScenarios"); } }
            public static string Value { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.Value"); } }
            public static string YesValue { get { return LocalizationStore.Instance().GetString("Configurator.ScenarioControl.YesValue"); } }
        }
        
        public static partial class ScheduledTasksControlLabels
        {
            /// <summary>
            /// Labels for the scheduled tasks control, all under the group segment
            /// ScheduledTasksControl. The properties are listed roughly alphabetically, and each
            /// one is a single key lookup.
            /// </summary>
            public static string Actions { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Actions"); } }
            public static string AddTask { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.AddTask"); } }
            public static string AddTaskHint { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.AddTaskHint"); } }
            public static string Camera { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Camera"); } }
            public static string Cameras { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Cameras"); } }
            /// <summary>
            /// The three Certain entries are independent keys. Each returns its own stored text,
            /// and no schedule logic lives here.
            /// </summary>
            public static string CertainDaysOfWeek { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.CertainDaysOfWeek"); } }
            public static string CertainMonthsAndDays { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.CertainMonthsAndDays"); } }
            public static string CertainMonthsInLastDay { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.CertainMonthsInLastDay"); } }
            public static string Days { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Days"); } }
            public static string DaysInReport { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.DaysInReport"); } }
            public static string DeleteTask { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.DeleteTask"); } }
            public static string DeleteTaskHint { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.DeleteTaskHint"); } }
            public static string Description { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Description"); } }
            public static string EditTask { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EditTask"); } }
            public static string EditTaskHint { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EditTaskHint"); } }
            /// <summary>
            /// The Every and Interval entries are independent texts for schedule choices. This
            /// class returns only their text and does not parse or combine them.
            /// </summary>
            public static string EveryDayByMonths { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryDayByMonths"); } }
            /// <summary>
            /// The key carries the same trailing 2 as the property name. It is an ordinary separate
            /// entry, and its number is not related to CopyFrom2.
            /// </summary>
            public static string EveryDayDescription2 { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryDayDescription2"); } }
            public static string EveryDayInCertainTime { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryDayInCertainTime"); } }
            public static string EveryDayIntervalWeek { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryDayIntervalWeek"); } }
            public static string EveryMonthInLastDay { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryMonthInLastDay"); } }
            /// <summary>
            /// The key text uses a lowercase "by" in EveryMonthsbyDays, while the property name
            /// uses an uppercase "By". The lookup is made with the key text exactly as written.
            /// </summary>
            public static string EveryMonthsByDays { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryMonthsbyDays"); } }
            public static string EveryWeekAndDays { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.EveryWeekAndDays"); } }
            /// <summary>
            /// Hours has three distinct keys that differ only by their Im, Rod and Vin suffixes.
            /// Minutes has the same three suffixes, while Seconds has only the Im and Rod keys in
            /// this class.
            /// </summary>
            public static string HoursIm { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.HoursIm"); } }
            /// <summary>
            /// DaysInReport, HoursInReport and MonthsInReport are separate entries from the plain
            /// Days, Hours and Months keys. Changing one set leaves the other unchanged.
            /// </summary>
            public static string HoursInReport { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.HoursInReport"); } }
            public static string HoursRod { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.HoursRod"); } }
            public static string HoursVin { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.HoursVin"); } }
            public static string InFolder { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.InFolder"); } }
            public static string IntervalDescription { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.IntervalDescription"); } }
            public static string IntervalWeekAndDays { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.IntervalWeekAndDays"); } }
            /// <summary>
            /// Returns the stored message unchanged. Any counts or names it should mention are not
            /// inserted by this property.
            /// </summary>
            public static string MessageWhenReplacingTasks { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.MessageWhenReplacingTasks"); } }
            public static string MinutesIm { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.MinutesIm"); } }
            public static string MinutesRod { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.MinutesRod"); } }
            public static string MinutesVin { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.MinutesVin"); } }
            public static string Months { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Months"); } }
            public static string MonthsInReport { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.MonthsInReport"); } }
            /// <summary>
            /// NoDescription and OnceOnlyDescription are separate entries from IntervalDescription
            /// and EveryDayDescription2. Each is fetched on its own when read.
            /// </summary>
            public static string NoDescription { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.NoDescription"); } }
            public static string OnceOnlyDescription { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.OnceOnlyDescription"); } }
            public static string Schedule { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.Schedule"); } }
            public static string ScheduledTasks { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.ScheduledTasks"); } }
            public static string ScheduledTasksForGroupOfCameras { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.ScheduledTasksForGroupOfCameras"); } }
            /// <summary>
            /// SecondsIm and SecondsRod are the only Seconds keys in this class. Reading a Vin form
            /// for seconds needs a new property with its own key.
            /// </summary>
            public static string SecondsIm { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.SecondsIm"); } }
            public static string SecondsRod { get { return LocalizationStore.Instance().GetString("Configurator.ScheduledTasksControl.SecondsRod"); } }
        }
    }
}
