/*
 * Exposes user-interface texts as parameterless static methods, each fetching one translation by a
 * fixed dotted key from the object returned by LocalizationStore.GetInstance(). Nested static
 * classes group the accessors by screen, page or editor. Within a group, every key starts with
 * "Configurator.", then the group's key segment, and for the schedule wizard pages an extra
 * "ScheduleWizardFolder." segment before the page segment. These classes hold no fields or state.
 * Every call goes back to the store, so the text returned is whatever the store gives for that key
 * at the moment of the call.
 */
namespace Localization {
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    public static partial class LocalizedStrings {
        public static partial class ScheduledTasksControlLabels {
            /// <summary>
            /// Every accessor here carries SpecialNameAttribute from
            /// System.Runtime.CompilerServices. Keys in this group start with
            /// "Configurator.ScheduledTasksControl.", which is the class name without its Labels
            /// suffix. For example, ScheduledTasksControlLabels.TaskListIsEmpty() looks up
            /// "Configurator.ScheduledTasksControl.TaskListIsEmpty". Because the class is declared
            /// partial, accessors added under the same nesting in any source file of the assembly
            /// join this group.
            /// </summary>
            [SpecialName()]
            public static string SecondsVin() {
                // Nothing is cached here. GetInstance() and GetString run again on every
                // invocation. A caller that stores the returned string keeps the text from that
                // moment, and a fresh call fetches the text anew from the store.
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.SecondsVin");
            }
            [SpecialName()]
            public static string SelectFolderPath() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.SelectFolderPath");
            }
            [SpecialName()]
            public static string StaffActivity() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.StaffActivity");
            }
            [SpecialName()]
            public static string TaskListIsEmpty() {
                // Accessors take no arguments and do no formatting. If a stored text contains
                // placeholders, the caller must fill them after the text is returned.
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.TaskListIsEmpty");
            }
            [SpecialName()]
            public static string TaskReplacement() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.TaskReplacement");
            }
            [SpecialName()]
            public static string ToEmail() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.ToEmail");
            }
            /// <summary>
            /// Was and Will are two separate keys, each the method name used verbatim as the last
            /// key segment. The key is a string literal, so renaming the method leaves the lookup
            /// unchanged. Editing the literal alone points the method at a different entry.
            /// </summary>
            [SpecialName()]
            public static string Was() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.Was");
            }
            [SpecialName()]
            public static string WeeksInReport() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.WeeksInReport");
            }
            [SpecialName()]
            public static string Will() {
                return LocalizationStore.GetInstance().GetString("Configurator.ScheduledTasksControl.Will");
            }
        }
        /// <summary>
        /// Holds no accessors of its own, only page groups, so every key beneath it has four
        /// segments instead of three. The class is not partial, so new pages or accessors for this
        /// folder must be added inside this declaration, and the same applies to each class nested
        /// in it.
        /// </summary>
        public static class ScheduleWizardFolderStrings {
            /// <summary>
            /// The key segment is "ScheduleActionSelector", the class name without Strings. The two
            /// accessors here form a message and its title.
            /// </summary>
            public static class ScheduleActionSelectorStrings {
                [SpecialName()]
                public static string ActionIncorrectConfigured() {
                    // Traced key: "Configurator" + "ScheduleWizardFolder" +
                    // "ScheduleActionSelector" + "ActionIncorrectConfigured". Each segment after
                    // the first is the enclosing class name with its Strings suffix removed.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleActionSelector.ActionIncorrectConfigured");
                }
                [SpecialName()]
                public static string ActionIncorrectConfiguredTitle() {
                    // The title has its own key with a Title suffix and needs its own call.
                    // Showing both message and title therefore costs two store lookups.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleActionSelector.ActionIncorrectConfiguredTitle");
                }
            }
            /// <summary>
            /// Keys use the "ScheduleWizard" segment. The three accessors ending in Stage
            /// (TaskNameNDescriptionStage, TaskTriggerStage, TaskActionsStage) each map to a
            /// distinct key.
            /// </summary>
            public static class ScheduleWizardStrings {
                [SpecialName()]
                public static string EveryDayRepeatInterval() {
                    // EveryDayRepeatInterval() is distinct from
                    // ScheduleWizardTriggerPageStrings.DayRepeatInterval(), whose key sits under
                    // the ScheduleWizardTriggerPage segment. Similar names in the two classes
                    // therefore return different store entries.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.EveryDayRepeatInterval");
                }
                [SpecialName()]
                public static string EveryHour() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.EveryHour");
                }
                [SpecialName()]
                public static string EveryMinute() {
                    // EveryMinute and EveryHour here are separate from RunEveryMinute and
                    // RunEveryHour in the trigger page group. Their key paths differ in the page
                    // segment, so swapping one for the other changes which entry is read.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.EveryMinute");
                }
                [SpecialName()]
                public static string MonthRepeatInterval1() {
                    // The trailing digit is part of the key. MonthRepeatInterval1 and
                    // MonthRepeatInterval2 read two different entries, so exchanging the calls
                    // exchanges the texts shown.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.MonthRepeatInterval1");
                }
                [SpecialName()]
                public static string MonthRepeatInterval2() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.MonthRepeatInterval2");
                }
                [SpecialName()]
                public static string RepeatInterval() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.RepeatInterval");
                }
                [SpecialName()]
                public static string TaskActionsStage() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.TaskActionsStage");
                }
                [SpecialName()]
                public static string TaskNameNDescriptionStage() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.TaskNameNDescriptionStage");
                }
                [SpecialName()]
                public static string TaskTriggerStage() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizard.TaskTriggerStage");
                }
            }
            /// <summary>
            /// Keys use the "ScheduleWizardActionsPage" segment. Several method names end in Button
            /// while their keys keep the shorter Btn ending, so the key cannot always be rebuilt
            /// from the method name.
            /// </summary>
            public static class ScheduleWizardActionsPageStrings {
                [SpecialName()]
                public static string Action() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.Action");
                }
                [SpecialName()]
                public static string ActionAdding() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.ActionAdding");
                }
                [SpecialName()]
                public static string Actions() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.Actions");
                }
                [SpecialName()]
                public static string ActionsHeader() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.ActionsHeader");
                }
                [SpecialName()]
                public static string ActionsIsEmpty() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.ActionsIsEmpty");
                }
                [SpecialName()]
                public static string AddActionButton() {
                    // Traced key: AddActionButton() reads
                    // "Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.AddActionBtn".
                    // A text search for AddActionButton in the translation data will not find this
                    // entry.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.AddActionBtn");
                }
                [SpecialName()]
                public static string AddButton() {
                    // AddButton maps to the key suffix AddBtn, following the same Button-to-Btn
                    // pattern as its neighbours.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.AddBtn");
                }
                [SpecialName()]
                public static string AddTaskButton() {
                    // An AddTaskButton() also exists in ScheduleWizardTaskPageStrings with a key
                    // under ScheduleWizardTaskPage. Calls must be qualified by class, because the
                    // two methods read different entries.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.AddTaskBtn");
                }
                [SpecialName()]
                public static string MoveInCamera() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.MoveInCamera");
                }
                [SpecialName()]
                public static string NewAction() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.NewAction");
                }
                [SpecialName()]
                public static string NewActionForCameraGroup() {
                    // NewAction and NewActionForCameraGroup are independent keys. One is not built
                    // from the other, so changing the text of NewAction does not affect the
                    // camera-group variant.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.NewActionForCameraGroup");
                }
                [SpecialName()]
                public static string SubmitActions() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.SubmitActions");
                }
                [SpecialName()]
                public static string SubmitActionsInfo() {
                    // SubmitActionsInfo is a separate entry from SubmitActions. A caller that
                    // shows both makes two lookups, one per key.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.SubmitActionsInfo");
                }
                [SpecialName()]
                public static string SystemTaskAdding() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.SystemTaskAdding");
                }
                [SpecialName()]
                public static string UserTaskAdding() {
                    // UserTaskAdding and SystemTaskAdding sit side by side as two keys. Choosing
                    // between them is left to the caller, since neither method takes a parameter.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardActionsPage.UserTaskAdding");
                }
            }
            /// <summary>
            /// Keys use the "ScheduleWizardTaskPage" segment. Like the actions page, the button
            /// accessors here map to keys ending in Btn.
            /// </summary>
            public static class ScheduleWizardTaskPageStrings {
                [SpecialName()]
                public static string AddNewTasksButton() {
                    // Traced key: AddNewTasksButton() reads
                    // "Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.AddNewTasksBtn".
                    // The method name says Button and the key says Btn.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.AddNewTasksBtn");
                }
                [SpecialName()]
                public static string AddTask() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.AddTask");
                }
                [SpecialName()]
                public static string AddTaskButton() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.AddTaskBtn");
                }
                [SpecialName()]
                public static string ClearAllTaskButton() {
                    // ClearAllTaskButton follows the same pattern and maps to the key suffix
                    // ClearAllTaskBtn.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.ClearAllTaskBtn");
                }
                [SpecialName()]
                public static string CountTasks() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.CountTasks");
                }
                [SpecialName()]
                public static string DeleteAction() {
                    // DeleteAction and DeleteTask are two keys in this page group. DeleteAction is
                    // not under the actions page segment, so it differs from any actions page
                    // entry.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.DeleteAction");
                }
                [SpecialName()]
                public static string DeleteTask() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.DeleteTask");
                }
                [SpecialName()]
                public static string ScheduledTasksForCameraHeader() {
                    // ScheduledTasksForCameraHeader and ScheduledTasksHeader are two unrelated
                    // keys. Picking the camera variant is the caller's decision, because no camera
                    // value is passed in.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.ScheduledTasksForCameraHeader");
                }
                [SpecialName()]
                public static string ScheduledTasksHeader() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.ScheduledTasksHeader");
                }
                [SpecialName()]
                public static string TaskEditing() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.TaskEditing");
                }
                [SpecialName()]
                public static string Tasks() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTaskPage.Tasks");
                }
            }
            /// <summary>
            /// Keys use the "ScheduleWizardTriggerPage" segment. There are twelve month accessors,
            /// listed with the rest in alphabetical order of method name rather than calendar
            /// order. Code that needs months in calendar sequence has to order the calls itself,
            /// for example January(), February(), March() and so on.
            /// </summary>
            public static class ScheduleWizardTriggerPageStrings {
                [SpecialName()]
                public static string April() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.April");
                }
                [SpecialName()]
                public static string August() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.August");
                }
                [SpecialName()]
                public static string DayRepeatInterval() {
                    // DayRepeatInterval is read from the trigger page segment. It is separate from
                    // EveryDayRepeatInterval and RepeatInterval in ScheduleWizardStrings.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.DayRepeatInterval");
                }
                [SpecialName()]
                public static string December() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.December");
                }
                [SpecialName()]
                public static string February() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.February");
                }
                [SpecialName()]
                public static string Hours() {
                    // Hours, Minutes and Seconds are unit texts kept apart from RunEveryHour,
                    // RunEveryMinute and RunEverySecond. Each of the six reads its own key.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.Hours");
                }
                [SpecialName()]
                public static string January() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.January");
                }
                [SpecialName()]
                public static string July() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.Jule");
                }
                [SpecialName()]
                public static string June() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.June");
                }
                [SpecialName()]
                public static string LastMonth() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.LastMonth");
                }
                [SpecialName()]
                public static string March() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.March");
                }
                [SpecialName()]
                public static string May() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.May");
                }
                [SpecialName()]
                public static string Minutes() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.Minutes");
                }
                [SpecialName()]
                public static string November() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.November");
                }
                [SpecialName()]
                public static string October() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.October");
                }
                [SpecialName()]
                public static string RunEveryHour() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.RunEveryHour");
                }
                [SpecialName()]
                public static string RunEveryMinute() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.RunEveryMinute");
                }
                [SpecialName()]
                public static string RunEverySecond() {
                    // RunEverySecond has a companion SecondIntervalWarning entry in the same
                    // group. Both are plain lookups, and any decision about when to show the
                    // warning is left to the caller.
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.RunEverySecond");
                }
                [SpecialName()]
                public static string SecondIntervalWarning() {
                    // Traced key:
                    // "Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.SecondIntervalWarning".
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.SecondIntervalWarning");
                }
                [SpecialName()]
                public static string Seconds() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.Seconds");
                }
                [SpecialName()]
                public static string September() {
                    return LocalizationStore.GetInstance().GetString("Configurator.ScheduleWizardFolder.ScheduleWizardTriggerPage.September");
                }
            }
        }
        /// <summary>
        /// Keys use the "SecObjectSettingsEditor" segment, which is the class name without Strings.
        /// The class is not partial, so all its accessors must be declared in this block.
        /// </summary>
        public static class SecObjectSettingsEditorStrings {
            [SpecialName()]
            public static string AlternativeStreamFormatSelection() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.AlternativeStreamFormatSelection");
            }
            [SpecialName()]
            public static string ApplyAnalyseSettingsConfirm() {
                // The five Apply...Confirm accessors (analyse, archive, channel connection,
                // scenarios, schedule) each read a separate confirmation entry. None is built from
                // a shared template here.
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.ApplyAnalyseSettingsConfirm");
            }
            [SpecialName()]
            public static string ApplyArchiveSettingsConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.ApplyArchiveSettingsConfirm");
            }
            [SpecialName()]
            public static string ApplyChannelConnectionSettingsConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.ApplyChannelConnectionSettingsConfirm");
            }
            [SpecialName()]
            public static string ApplyScenariosConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.ApplyScenariosConfirm");
            }
            [SpecialName()]
            public static string ApplyScheduleSettingsConfirm() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.ApplyScheduleSettingsConfirm");
            }
            [SpecialName()]
            public static string EditWithDifferentSchedules() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.EditWithDifferentSchedules");
            }
            [SpecialName()]
            public static string FaceDetectionQuality() {
                // FaceDetectionQuality is the label entry. FaceDetectionQualityLow and
                // FaceDetectionQualityMiddle are separate level entries, and each is a distinct
                // key.
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.FaceDetectionQuality");
            }
            [SpecialName()]
            public static string FaceDetectionQualityLow() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.FaceDetectionQualityLow");
            }
            [SpecialName()]
            public static string FaceDetectionQualityMiddle() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.FaceDetectionQualityMiddle");
            }
            [SpecialName()]
            public static string FolderToSave() {
                // FolderToSave is a single plain lookup under
                // "Configurator.SecObjectSettingsEditor.FolderToSave", with no path or value
                // passed in.
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.FolderToSave");
            }
            [SpecialName()]
            public static string GeoData() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.GeoData");
            }
            [SpecialName()]
            public static string GeoSettingsQuestion() {
                // GeoSettingsQuestion sits next to GeoData but reads its own key. A caller that
                // shows both makes two independent lookups.
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.GeoSettingsQuestion");
            }
            [SpecialName()]
            public static string LimitArchiveRecordSpeed() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.LimitArchiveRecordSpeed");
            }
            [SpecialName()]
            public static string RecordBySchedule() {
                // RecordBySchedule, RecordBySheduleTitle and RecordBySheduleWndTitle are three
                // distinct keys. Each key segment is spelled exactly as its method name.
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.RecordBySchedule");
            }
            [SpecialName()]
            public static string RecordBySheduleTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.RecordBySheduleTitle");
            }
            [SpecialName()]
            public static string RecordBySheduleWndTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.RecordBySheduleWndTitle");
            }
            [SpecialName()]
            public static string TimeZone() {
                return LocalizationStore.GetInstance().GetString("Configurator.SecObjectSettingsEditor.TimeZone");
            }
        }
        /// <summary>
        /// Keys use the "SensorOrRelayToCameraBinder" segment. Most accessors come in a sensor
        /// variant and a relay variant, for example AlarmInputNumber and AlarmOutputNumber, or
        /// BindingSensorToChannel and BindingRelayToChannel.
        /// </summary>
        public static class SensorOrRelayToCameraBinderStrings {
            [SpecialName()]
            public static string AlarmInputNumber() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.AlarmInputNumber");
            }
            [SpecialName()]
            public static string AlarmOutputNumber() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.AlarmOutputNumber");
            }
            [SpecialName()]
            public static string BindingRelayToChannel() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.BindingRelayToChannel");
            }
            [SpecialName()]
            public static string BindingSensorToChannel() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.BindingSensorToChannel");
            }
            [SpecialName()]
            public static string CantBindRelayWithFolder() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.CantBindRelayWithFolder");
            }
            [SpecialName()]
            public static string CantBindSensorWithFolder() {
                // CantBindSensorWithFolder and CantBindRelayWithFolder are parallel keys. Choosing
                // the sensor or relay text is up to the caller.
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.CantBindSensorWithFolder");
            }
            [SpecialName()]
            public static string ChannelNotFoundErrorCaption() {
                // Only one caption key exists for the not-found error, while the body text is
                // split into RelayChannelNotFoundErrorText and SensorChannelNotFoundErrorText.
                // Both error cases therefore share the same caption.
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.ChannelNotFoundErrorCaption");
            }
            [SpecialName()]
            public static string Name() {
                // Traced key: "Configurator.SensorOrRelayToCameraBinder.Name". Since Name is a
                // common identifier, calls should be qualified with this class to read this entry.
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.Name");
            }
            [SpecialName()]
            public static string NewRelay() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.NewRelay");
            }
            [SpecialName()]
            public static string NewSensor() {
                // NewSensor and NewRelay are two separate keys, matching the sensor and relay
                // variants used throughout this group.
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.NewSensor");
            }
            [SpecialName()]
            public static string RelayChannelNotFoundErrorText() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.RelayChannelNotFoundErrorText");
            }
            [SpecialName()]
            public static string RelayChannelToBind() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.RelayChannelToBind");
            }
            [SpecialName()]
            public static string SensorChannelNotFoundErrorText() {
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.SensorChannelNotFoundErrorText");
            }
            [SpecialName()]
            public static string SensorChannelToBind() {
                // SensorChannelToBind and RelayChannelToBind complete the sensor and relay pairs.
                // Each reads its own key, and neither takes a channel argument.
                return LocalizationStore.GetInstance().GetString("Configurator.SensorOrRelayToCameraBinder.SensorChannelToBind");
            }
        }
        public static partial class ServersConfigEditorStrings {
            /// <summary>
            /// Keys use the "ServersConfigEditor" segment. The class is declared partial, so
            /// accessors declared under the same nesting in other source files of the assembly
            /// belong to this class.
            /// </summary>
            [SpecialName()]
            public static string AdditionalSettings() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AdditionalSettings");
            }
            [SpecialName()]
            public static string AutoAbandObjectDistributionError() {
                // AutoAbandObjectDistributionError is used exactly as named, and its key segment
                // matches the method name verbatim.
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoAbandObjectDistributionError");
            }
            [SpecialName()]
            public static string AutoChannelsDistributionConfirm() {
                // AutoChannelsDistributionConfirm and AutoChannelsDistributionError read two
                // different keys. A confirmation and an error for the same operation are two
                // independent lookups.
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoChannelsDistributionConfirm");
            }
            [SpecialName()]
            public static string AutoChannelsDistributionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersConfigEditor.AutoChannelsDistributionError");
            }
        }
    }
}
