/*
 * Maps fixed GUI text identifiers to localized strings. Every method passes one hard-coded dotted
 * key to GetString on the object returned by LocalizationStore.GetInstance() and returns that
 * result unchanged. Nested static classes group the keys by the screen or dialog they belong to,
 * and each key's middle segments name that group, though often not with the class's own name. No
 * method takes arguments, keeps state or caches anything, so each call asks the store again and
 * its current contents decide the text.
 */
namespace Localization
{
    public static partial class GuiStrings
    {
        public static partial class GisStrings
        {
            public static partial class GisMainViewStrings
            {
                /// <summary>
                /// GuiStrings, GisStrings and GisMainViewStrings are declared partial, so more
                /// members of these classes can live in other files. Any other declaration of the
                /// same nested class name must also be partial, or the compiler reports a duplicate
                /// type. Keys in this group follow the pattern "GUI.GIS.MainView.&lt;Name&gt;".
                /// </summary>
                public static string NewLocation()
                {
                    // The store is fetched and queried on every call, not once when the type
                    // loads. A caller that saves the returned string keeps that text, while
                    // calling the method again asks the store afresh.
                    return LocalizationStore.GetInstance().GetString("GUI.GIS.MainView.NewLocation");
                }

                public static string RemoveAllObjectsConfirmation()
                {
                    // The prompts for removing every object and for removing one object come from
                    // two separate keys. Their wording can therefore differ per language, and the
                    // caller chooses which method fits the action.
                    return LocalizationStore.GetInstance().GetString("GUI.GIS.MainView.RemoveAllObjectsConfirmation");
                }

                public static string RemoveObjectConfirmation()
                {
                    return LocalizationStore.GetInstance().GetString("GUI.GIS.MainView.RemoveObjectConfirmation");
                }

                public static string SensorExistsWarning()
                {
                    // This warning text is only looked up here; deciding when a sensor already
                    // exists is left entirely to the caller.
                    return LocalizationStore.GetInstance().GetString("GUI.GIS.MainView.SensorExistsWarning");
                }
            }

            /// <summary>
            /// Unlike its siblings above, this class is not partial. Its keys use the segment
            /// "States" rather than the class name, for example
            /// "GUI.GIS.States.NormalDeviceStatus", so searching for the class name will not find
            /// its entries.
            /// </summary>
            public static class GisStateTexts
            {
                public static string ConnectionErrorDeviceStatus()
                {
                    // The connection-error and normal status texts are independent keys. Mapping a
                    // device state to one of them happens outside these methods.
                    return LocalizationStore.GetInstance().GetString("GUI.GIS.States.ConnectionErrorDeviceStatus");
                }

                public static string NormalDeviceStatus()
                {
                    return LocalizationStore.GetInstance().GetString("GUI.GIS.States.NormalDeviceStatus");
                }
            }
        }

        /// <summary>
        /// The keys here live under "GUI.GridMenuActions", not under a segment matching the class
        /// name. When adding a member, copy the prefix from an existing key rather than deriving it
        /// from the class name.
        /// </summary>
        public static class GridMenuTexts
        {
            public static string FullScreenIn()
            {
                // The labels for entering and leaving full screen use two distinct keys. No method
                // here takes a state argument, so the caller picks FullScreenIn or FullScreenOut
                // itself.
                return LocalizationStore.GetInstance().GetString("GUI.GridMenuActions.FullScreenIn");
            }

            public static string FullScreenOut()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GridMenuActions.FullScreenOut");
            }

            /// <summary>
            /// Despite the "Is" prefix, this method returns a display string from the store, not a
            /// flag. It carries no information about whether any alarm is enabled.
            /// </summary>
            public static string IsEnabledLocalChannelAlarm()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GridMenuActions.IsEnabledLocalChannelAlarm");
            }

            public static string SetMonitoringAlarmCell()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GridMenuActions.SetMonitoringAlarmCell");
            }

            public static string UnselectViewer()
            {
                // The method name passes straight into the key's last segment, "UnselectViewer".
                // Renaming the method alone leaves the lookup unchanged.
                return LocalizationStore.GetInstance().GetString("GUI.GridMenuActions.UnselectViewer");
            }
        }

        /// <summary>
        /// This class reads from "GUI.GridTypesAvailableSelector". The next class,
        /// GridTypeSelectorTexts, differs by one letter in name but reads from
        /// "GUI.GridTypeSelector", so choose between them by the key group wanted.
        /// </summary>
        public static class GridTypesSelectorTexts
        {
            public static string ErrorMaxGridTypes()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GridTypesAvailableSelector.ErrorMaxGridTypes");
            }
        }

        public static class GridTypeSelectorTexts
        {
            /// <summary>
            /// The profiles and templates item captions are separate entries in the
            /// "GUI.GridTypeSelector" group.
            /// </summary>
            public static string ProfilesItem()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GridTypeSelector.ProfilesItem");
            }

            public static string TemplatesItem()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GridTypeSelector.TemplatesItem");
            }
        }

        /// <summary>
        /// This class holds a single member, keyed "GUI.GuardConfigurator.SecuritySettingsMode".
        /// </summary>
        public static class GuardConfiguratorTexts
        {
            public static string SecuritySettingsMode()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GuardConfigurator.SecuritySettingsMode");
            }
        }

        /// <summary>
        /// The shared titles and messages here use the group "GUI.GUIcommon", written with a
        /// lower-case "common". The key is passed to GetString exactly as written, so any new
        /// member must repeat that spelling.
        /// </summary>
        public static class CommonTexts
        {
            public static string ErrorTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GUIcommon.ErrorTitle");
            }

            public static string FullScreenInfo()
            {
                // FullScreenInfo is a different key from GridMenuTexts.FullScreenIn. The method
                // names differ by two letters and the keys by group.
                return LocalizationStore.GetInstance().GetString("GUI.GUIcommon.FullScreenInfo");
            }

            public static string InformationTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GUIcommon.InformationTitle");
            }

            /// <summary>
            /// The text for an invalid value is generic. Nothing here knows which value failed or
            /// inserts it into the message.
            /// </summary>
            public static string InvalidValue()
            {
                return LocalizationStore.GetInstance().GetString("GUI.GUIcommon.InvalidValue");
            }
        }

        /// <summary>
        /// All keys in this class share the group "GUI.HardwareAcceleration". Several of them are
        /// close variants of one another, each with its own entry.
        /// </summary>
        public static class HardwareAccelerationTexts
        {
            /// <summary>
            /// The member name and its key both keep the spelling "AditionalHint". Renaming the
            /// method alone leaves the key unchanged, while changing the key string would look up a
            /// different entry.
            /// </summary>
            public static string AditionalHint()
            {
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.AditionalHint");
            }

            public static string DisableHardwareAccelerationHint()
            {
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.DisableHardwareAccelerationHint");
            }

            public static string QuestionAboutDisabling()
            {
                // QuestionAboutDisabling and QuestionAboutDisablingHardwareAcceleration are two
                // separate keys. They return whatever each entry holds, not the same text.
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.QuestionAboutDisabling");
            }

            public static string QuestionAboutDisablingHardwareAcceleration()
            {
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.QuestionAboutDisablingHardwareAcceleration");
            }

            public static string QuestionAboutEnabling()
            {
                // The enabling question sits alongside the disabling ones. Which one to show is a
                // decision made by the caller.
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.QuestionAboutEnabling");
            }

            public static string UpdatingVideoCardDriverHint()
            {
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.UpdatingVideoCardDriverHint");
            }

            public static string VideoCardOneDriverHint()
            {
                // The singular hint, VideoCardOneDriverHint, and the plural one,
                // VideoCardsDriversHint, are distinct keys. Choosing by the number of video cards
                // is up to the caller.
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.VideoCardOneDriverHint");
            }

            public static string VideoCardsDriversHint()
            {
                return LocalizationStore.GetInstance().GetString("GUI.HardwareAcceleration.VideoCardsDriversHint");
            }
        }

        /// <summary>
        /// This is the largest group in the file, with 24 members, all under
        /// "GUI.InterceptPatternAddWindow". Members are ordered alphabetically by name, so related
        /// texts such as the open and save dialog strings are spread apart rather than grouped.
        /// </summary>
        public static class InterceptPatternAddTexts
        {
            public static string AnyPatterns()
            {
                // The captions for any, car and human pattern sets come from three separate keys:
                // AnyPatterns, CarPatterns and HumanPatterns.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.AnyPatterns");
            }

            public static string ArchiveLabel()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.ArchiveLabel");
            }

            public static string BackgroundRemoverTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.BackgroundRemoverTitle");
            }

            public static string CarPatterns()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.CarPatterns");
            }

            public static string DrawBlobs()
            {
                // DrawBlobs, DrawCar and DrawHuman are independent entries, so each drawing mode's
                // caption can be translated on its own.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.DrawBlobs");
            }

            public static string DrawCar()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.DrawCar");
            }

            public static string DrawHuman()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.DrawHuman");
            }

            public static string ErrorFileLoading()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.ErrorFileLoading");
            }

            public static string GraphFile()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.GraphFile");
            }

            public static string HumanPatterns()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.HumanPatterns");
            }

            public static string NoChannelsWithIndexation()
            {
                // This key differs from MainWindowStrings.OnlyChannelsWithIndexation. The two
                // messages about indexed channels belong to different groups and can hold
                // different text.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.NoChannelsWithIndexation");
            }

            public static string NoDetectedFromFileWarning()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.NoDetectedFromFileWarning");
            }

            public static string NoIndexWarningBadFormat()
            {
                // The three NoIndexWarning keys share a prefix but end in BadFormat, NoClusters
                // and SmallObject. Each must exist on its own for its message to resolve.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.NoIndexWarningBadFormat");
            }

            public static string NoIndexWarningNoClusters()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.NoIndexWarningNoClusters");
            }

            public static string NoIndexWarningSmallObject()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.NoIndexWarningSmallObject");
            }

            public static string ObjectSelectorTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.ObjectSelectorTitle");
            }

            public static string OpenFileDialogFilter()
            {
                // Nothing here builds or checks the filter text; the string the store holds for
                // this key is returned as-is. The same applies to SavePatternDialogFilter below.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.OpenFileDialogFilter");
            }

            public static string OpenFileDialogTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.OpenFileDialogTitle");
            }

            public static string PatternLoadingFromArchiveError()
            {
                // The error for loading from the archive is a separate entry from ErrorFileLoading
                // above, which covers loading from a file.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.PatternLoadingFromArchiveError");
            }

            public static string PatternPainterTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.PatternPainterTitle");
            }

            public static string PatternSearching()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.PatternSearching");
            }

            public static string PatternsLoadingOnlyWhenIndexation()
            {
                // This message and NoChannelsWithIndexation are both about indexation but are
                // looked up under separate keys.
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.PatternsLoadingOnlyWhenIndexation");
            }

            public static string SavePatternDialogFilter()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.SavePatternDialogFilter");
            }

            public static string SavePatternDialogTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptPatternAddWindow.SavePatternDialogTitle");
            }
        }

        /// <summary>
        /// The hide and show button captions are two keys. Toggling between them is done by the
        /// caller, not by a single method with a state argument.
        /// </summary>
        public static class InterceptViewerTexts
        {
            public static string HideButton()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptViewer.HideButton");
            }

            public static string ShowButton()
            {
                return LocalizationStore.GetInstance().GetString("GUI.InterceptViewer.ShowButton");
            }
        }

        /// <summary>
        /// The keys are under "GUI.IntervalSelector". Members are ordered alphabetically, not by
        /// calendar, so month and weekday methods are interleaved. Weekdays use three-letter names
        /// such as Mon, while months use full names; the translated text is whatever each entry
        /// holds.
        /// </summary>
        public static class IntervalSelectorTexts
        {
            public static string AllDays()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.AllDays");
            }

            public static string AllMonths()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.AllMonths");
            }

            public static string AllNumbers()
            {
                // AllDays, AllMonths and AllNumbers are three separate "all" captions, one for
                // each selector kind.
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.AllNumbers");
            }

            public static string April()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.April");
            }

            public static string August()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.August");
            }

            public static string December()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.December");
            }

            public static string February()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.February");
            }

            public static string Fri()
            {
                // Fri falls between February and January only because of the alphabetical
                // ordering, and its key is "GUI.IntervalSelector.Fri".
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Fri");
            }

            public static string January()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.January");
            }

            public static string July()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.July");
            }

            public static string June()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.June");
            }

            public static string March()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.March");
            }

            public static string May()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.May");
            }

            public static string Mon()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Mon");
            }

            public static string November()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.November");
            }

            public static string October()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.October");
            }

            public static string Sat()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Sat");
            }

            public static string September()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.September");
            }

            public static string Sun()
            {
                // Sun is the only weekday key placed after September, again because of the
                // alphabetical ordering.
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Sun");
            }

            public static string Thu()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Thu");
            }

            public static string Tue()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Tue");
            }

            public static string Wed()
            {
                return LocalizationStore.GetInstance().GetString("GUI.IntervalSelector.Wed");
            }
        }

        /// <summary>
        /// This class reads from "GUI.JoystickAxisesSensitivities", a group name that differs from
        /// the class name.
        /// </summary>
        public static class JoystickSensitivityTexts
        {
            public static string AxisRX()
            {
                // The axis methods here share names with those in JoystickHotkeysTexts but resolve
                // to different keys. For example, this AxisX asks for
                // "GUI.JoystickAxisesSensitivities.AxisX", while the other asks for
                // "GUI.JoystickHotkeysBox.AxisX". Calling the wrong class still compiles but shows
                // the other dialog's text.
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.AxisRX");
            }

            public static string AxisRY()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.AxisRY");
            }

            public static string AxisRZ()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.AxisRZ");
            }

            public static string AxisX()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.AxisX");
            }

            public static string AxisY()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.AxisY");
            }

            public static string AxisZ()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.AxisZ");
            }

            public static string DefaultButton()
            {
                // The default and OK button captions belong to this dialog's own group and are not
                // shared with CommonTexts.
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.DefaultButton");
            }

            public static string OKButton()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.OKButton");
            }

            public static string Sensitivity()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.Sensitivity");
            }

            public static string Title()
            {
                // This Title key is local to this group. A title method in another class reads a
                // different key.
                return LocalizationStore.GetInstance().GetString("GUI.JoystickAxisesSensitivities.Title");
            }
        }

        /// <summary>
        /// The keys here are under "GUI.JoystickHotkeysBox". They include six axis entries
        /// paralleling those of JoystickSensitivityTexts, plus AssignHotkeys and JoystickButton.
        /// </summary>
        public static class JoystickHotkeysTexts
        {
            public static string AssignHotkeys()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AssignHotkeys");
            }

            public static string AxisRX()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AxisRX");
            }

            public static string AxisRY()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AxisRY");
            }

            public static string AxisRZ()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AxisRZ");
            }

            public static string AxisX()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AxisX");
            }

            public static string AxisY()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AxisY");
            }

            public static string AxisZ()
            {
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.AxisZ");
            }

            public static string JoystickButton()
            {
                // The caption for a joystick button carries no button number, because the method
                // takes no argument.
                return LocalizationStore.GetInstance().GetString("GUI.JoystickHotkeysBox.JoystickButton");
            }
        }

        /// <summary>
        /// These messages about language problems are themselves fetched through the same store,
        /// with no fallback text in this code. What appears depends wholly on what GetString
        /// returns for each key.
        /// </summary>
        public static class LanguageCheckTexts
        {
            public static string LanguageFileCorruptedMessage()
            {
                return LocalizationStore.GetInstance().GetString("GUI.LanguageCheck.LanguageFileCorruptedMessage");
            }

            public static string LanguageMustBeChangedMessage()
            {
                return LocalizationStore.GetInstance().GetString("GUI.LanguageCheck.LanguageMustBeChangedMessage");
            }

            public static string LanguageNotSupportedMessage()
            {
                return LocalizationStore.GetInstance().GetString("GUI.LanguageCheck.LanguageNotSupportedMessage");
            }
        }

        /// <summary>
        /// Only two keys belong to this group: the alarm-type column header and the close caption.
        /// </summary>
        public static class LostAlarmLogTexts
        {
            public static string AlarmTypeColumn()
            {
                return LocalizationStore.GetInstance().GetString("GUI.LostAlarmLog.AlarmTypeColumn");
            }

            public static string Close()
            {
                return LocalizationStore.GetInstance().GetString("GUI.LostAlarmLog.Close");
            }
        }

        public static partial class MainWindowStrings
        {
            /// <summary>
            /// MainWindowStrings is partial, so other files can add members under the same class.
            /// Every key shown here uses the group "GUI.MainWindow".
            /// </summary>
            public static string ArchiveSaveProblem()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.ArchiveSaveProblem");
            }

            public static string ChangePasswordItem()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.ChangePasswordItem");
            }

            public static string ChangeUserButtonHint()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.ChangeUserButtonHint");
            }

            public static string ChannelSelectionDialogTitle()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.ChannelSelectionDialogTitle");
            }

            public static string CurrentUser()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.CurrentUser");
            }

            public static string EventsLogButton()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.EventsLogButton");
            }

            public static string EventsLogButtonHint()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.EventsLogButtonHint");
            }

            public static string ExpertButtonToArchive()
            {
                // ExpertButtonToArchive and ExpertButtonToRealtime are paired labels with separate
                // keys. Which one to show follows the mode chosen by the caller.
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.ExpertButtonToArchive");
            }

            public static string ExpertButtonToRealtime()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.ExpertButtonToRealtime");
            }

            public static string InitializationError()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.InitializationError");
            }

            public static string LoadingLocalConfigError()
            {
                // The errors for loading local configuration and loading the session are distinct
                // entries. Both are returned as fixed text, with no details added.
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.LoadingLocalConfigError");
            }

            public static string LoadingSessionError()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.LoadingSessionError");
            }

            public static string LocalSettingsIsSaved()
            {
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.LocalSettingsIsSaved");
            }

            public static string OnlyChannelsWithIndexation()
            {
                // This is the main-window counterpart to
                // InterceptPatternAddTexts.NoChannelsWithIndexation. It is looked up under
                // "GUI.MainWindow.OnlyChannelsWithIndexation" and can differ from that text.
                return LocalizationStore.GetInstance().GetString("GUI.MainWindow.OnlyChannelsWithIndexation");
            }
        }
    }
}
