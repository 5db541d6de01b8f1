/*
 * Provides parameterless static accessors for the channel settings editor's text. Each method asks
 * the LocalizationStore instance, obtained through GetInstance on every call, for one string. The
 * key is the fixed prefix "Configurator.ChannelSettingsEditor." followed by an identifier. No
 * state is held here and no call order is required. The returned text depends entirely on what the
 * store holds for that key, since this code contains no literal display text of its own. Because
 * both classes are partial, these accessors sit alongside any other members the same classes
 * declare.
 */
namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class ChannelSettingsEditorStrings
        {
            /// <summary>
            /// The key is a compile-time literal that is independent of the method name. Renaming
            /// the method leaves the lookup unchanged, while changing the key string requires a
            /// store entry with exactly that spelling and case. The three quality levels use
            /// separate keys ending in High, Low and Middle, so a caller that maps a level to text
            /// must choose one of the three methods itself.
            /// </summary>
            public static string FaceDetectionQualityHigh()
            {
                // Nothing is cached in this class. Each call goes back to GetInstance and
                // GetString, so callers get whatever the store returns at that moment rather than
                // a value captured earlier.
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FaceDetectionQualityHigh");
            }

            /// <summary>
            /// The hint has its own key, separate from the three level strings, so its text can
            /// change without affecting the level labels.
            /// </summary>
            public static string FaceDetectionQualityHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FaceDetectionQualityHint");
            }

            public static string FaceDetectionQualityLow()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FaceDetectionQualityLow");
            }

            public static string FaceDetectionQualityMiddle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FaceDetectionQualityMiddle");
            }

            /// <summary>
            /// Three keys cover the frame-rate filter text: H264 only, MJPEG only, and a combined
            /// H264-or-MJPEG variant. Nothing here picks between them, so the caller decides which
            /// one applies to the current stream format.
            /// </summary>
            public static string FilterFpsH264Enable()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FilterFpsH264Enable");
            }

            public static string FilterFpsH264OrMjpegEnable()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FilterFpsH264OrMjpegEnable");
            }

            public static string FilterFpsMjpegEnable()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FilterFpsMjpegEnable");
            }

            /// <summary>
            /// Only the raw stored string is returned, and no format arguments are passed here. Any
            /// substitution of a seconds value into this text is the caller's job, for example
            /// through string.Format on the result.
            /// </summary>
            public static string FormattedSecondStr()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FormattedSecondStr");
            }

            public static string FrameRateUnit()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.FrameRateUnit");
            }

            /// <summary>
            /// This accessor and the next form a pair keyed on whether a server value is empty. The
            /// choice between the two help texts is made by the caller, not by either method.
            /// </summary>
            public static string GeneralServerIsEmptyHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.GeneralServerIsEmptyHelp");
            }

            public static string GeneralServerIsNotEmptyHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.GeneralServerIsNotEmptyHelp");
            }

            /// <summary>
            /// The unit word comes from the store like every other entry, so its plural or singular
            /// form is whatever that entry holds. Nothing here adapts it to a number.
            /// </summary>
            public static string Hours()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Hours");
            }

            /// <summary>
            /// The subtitle and title are separate keys, so each can be looked up and shown on its
            /// own.
            /// </summary>
            public static string IOTestingSubTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IOTestingSubTitle");
            }

            public static string IOTestingTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IOTestingTitle");
            }

            /// <summary>
            /// The label and its tooltip, next, are stored under two keys. Changing one entry does
            /// not touch the other.
            /// </summary>
            public static string IsIpv6Enabled()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsIpv6Enabled");
            }

            public static string IsIpv6EnabledToolTip()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsIpv6EnabledToolTip");
            }

            public static string IsNarrowBandwidth()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsNarrowBandwidth");
            }

            public static string IsOnlyRegistratorChannel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsOnlyRegistratorChannel");
            }

            /// <summary>
            /// Together with the plain label above and the hint below, three distinct keys share
            /// the IsOnlyRegistratorChannel stem. Each is a separate store entry.
            /// </summary>
            public static string IsOnlyRegistratorChannelConfirmation()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsOnlyRegistratorChannelConfirmation");
            }

            public static string IsOnlyRegistratorChannelHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsOnlyRegistratorChannelHint");
            }

            public static string IsVideoServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsVideoServer");
            }

            public static string IsVideoServerDVR()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.IsVideoServerDVR");
            }

            public static string LicenseErrorForCurrentRegistratorsServer()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.LicenseErrorForCurrentRegistratorsServer");
            }

            /// <summary>
            /// The key spells this entry "Tolltip" while the method name says "Tooltip". The lookup
            /// uses only the literal key, so making the key match the method name would also
            /// require renaming the stored entry, or the text would no longer be found.
            /// </summary>
            public static string LimitArchiveRecordRateTooltipCaption()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.LimitArchiveRecordRateTolltipCaption");
            }

            /// <summary>
            /// The key uses the same "Tolltip" spelling as the caption above, so the caption and
            /// text keys stay consistent with each other even though they differ from the method
            /// names.
            /// </summary>
            public static string LimitArchiveRecordRateTooltipText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.LimitArchiveRecordRateTolltipText");
            }

            /// <summary>
            /// The main, second and third stream labels are three independent keys. Nothing here
            /// derives an ordinal, so supporting a fourth stream would need a new key and a new
            /// accessor.
            /// </summary>
            public static string MainStream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MainStream");
            }

            /// <summary>
            /// No argument is supplied, so any placeholder that the stored format text might hold
            /// is filled in by the caller.
            /// </summary>
            public static string MainStreamFormat()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MainStreamFormat");
            }

            public static string MainStreamVideoLabel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MainStreamVideoLabel");
            }

            /// <summary>
            /// Maximum and minimum frame height and width use four separate keys, two here and two
            /// below. Each bound's label can differ independently.
            /// </summary>
            public static string MaxHeightFrame()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MaxHeightFrame");
            }

            public static string MaxWidthFrame()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MaxWidthFrame");
            }

            /// <summary>
            /// Each recording mode has a label key and a matching help key ending in "Help". The
            /// same pattern is used for OnlyManualMode, RecordAlwaysOn and RecordBySchedule.
            /// </summary>
            public static string MdAndManualMode()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MdAndManualMode");
            }

            public static string MdAndManualModeHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MdAndManualModeHelp");
            }

            public static string MediaPath()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MediaPath");
            }

            public static string MinHeightFrame()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MinHeightFrame");
            }

            public static string MinWidthFrame()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MinWidthFrame");
            }

            /// <summary>
            /// The caption and body text are stored as two keys so they can be shown in separate
            /// parts of one hint.
            /// </summary>
            public static string MobilePushScenarioActionHintCaption()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MobilePushScenarioActionHintCaption");
            }

            public static string MobilePushScenarioActionHintText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MobilePushScenarioActionHintText");
            }

            public static string Model()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Model");
            }

            /// <summary>
            /// This text is kept apart from the Model label above, so the empty-selection case has
            /// its own wording.
            /// </summary>
            public static string ModelNotSelected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ModelNotSelected");
            }

            public static string ModuleSettingsObligatory()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ModuleSettingsObligatory");
            }

            public static string MotionDetectorCheckTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MotionDetectorCheckTitle");
            }

            public static string MotionObjectsIndexator()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MotionObjectsIndexator");
            }

            public static string MotionStartEndEventEnabled()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MotionStartEndEventEnabled");
            }

            public static string MulticastDescription()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MulticastDescription");
            }

            public static string MulticastMainAddress()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.MulticastMainAddress");
            }

            public static string NamePassword()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.NamePassword");
            }

            /// <summary>
            /// The maximum and minimum object-size dialog titles are distinct keys. Choosing which
            /// title to show depends on which bound the caller is editing.
            /// </summary>
            public static string ObjectMaxSizeSelectDialogTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ObjectMaxSizeSelectDialogTitle");
            }

            public static string ObjectMinSizeSelectDialogTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ObjectMinSizeSelectDialogTitle");
            }

            public static string OnlyManualMode()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.OnlyManualMode");
            }

            public static string OnlyManualModeHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.OnlyManualModeHelp");
            }

            public static string OpenInBrowser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.OpenInBrowser");
            }

            public static string OpenPreviewInFullScreen()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.OpenPreviewInFullScreen");
            }

            public static string PortSettings()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PortSettings");
            }

            public static string PostRecording()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PostRecording");
            }

            public static string PreRecording()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PreRecording");
            }

            public static string ProfileLabel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ProfileLabel");
            }

            public static string PtzCapabilities()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PtzCapabilities");
            }

            public static string PtzCheckTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PtzCheckTitle");
            }

            public static string PtzTourIsEmpty()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PtzTourIsEmpty");
            }

            public static string PtzToursSettings()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.PtzToursSettings");
            }

            public static string RecordAlwaysOn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordAlwaysOn");
            }

            public static string RecordAlwaysOnHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordAlwaysOnHelp");
            }

            public static string RecordBySchedule()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordBySchedule");
            }

            public static string RecordByScheduleHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordByScheduleHelp");
            }

            /// <summary>
            /// The key reads "RecordBySheduleTitle", without the "c" that appears in the method
            /// name and in the RecordBySchedule keys above. The store entry must keep that exact
            /// spelling for the lookup to succeed.
            /// </summary>
            public static string RecordByScheduleTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordBySheduleTitle");
            }

            /// <summary>
            /// This key shares the "Shedule" spelling of the title key above. Both keys spell it
            /// differently from the RecordBySchedule label and help keys.
            /// </summary>
            public static string RecordByScheduleWndTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordBySheduleWndTitle");
            }

            public static string RecordingFrequency()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordingFrequency");
            }

            public static string RecordingHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordingHelp");
            }

            public static string RecordingPart()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RecordingPart");
            }

            public static string Reservation()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Reservation");
            }

            public static string Results()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Results");
            }

            public static string RtspTransport()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.RtspTransport");
            }

            public static string ScheduledTaskAndScenarios()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ScheduledTaskAndScenarios");
            }

            public static string SDArchiveConcurrentAccessWarning()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SDArchiveConcurrentAccessWarning");
            }

            public static string SecondAlternativeStream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SecondAlternativeStream");
            }

            public static string Server()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Server");
            }

            /// <summary>
            /// The not-selected text sits under its own key next to the singular Server and plural
            /// Servers labels. The caller chooses between them by its own state.
            /// </summary>
            public static string ServerIsNotSelected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ServerIsNotSelected");
            }

            public static string Servers()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Servers");
            }

            public static string SettingsButtonHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SettingsButtonHint");
            }

            public static string SettingsIsAppliedTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SettingsIsAppliedTitle");
            }

            public static string SoundCodecDetecting()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SoundCodecDetecting");
            }

            public static string SoundReception()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SoundReception");
            }

            public static string SoundRecordingEnablingHelp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SoundRecordingEnablingHelp");
            }

            public static string SoundTransmitTest()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.SoundTransmitTest");
            }

            public static string StorageArchiveParamsBtn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StorageArchiveParamsBtn");
            }

            public static string StorageTimeSetterDays()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StorageTimeSetterDays");
            }

            /// <summary>
            /// The stream format names are looked up like any other text rather than being fixed in
            /// code. How each codec name is displayed is therefore decided by the store's entry.
            /// </summary>
            public static string StreamFormatH264()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StreamFormatH264");
            }

            public static string StreamFormatH265()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StreamFormatH265");
            }

            public static string StreamFormatMJPEG()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StreamFormatMJPEG");
            }

            /// <summary>
            /// The method name drops the underscore that the key "StreamFormatMPEG4_Part2" keeps.
            /// Only the key spelling matters for the lookup.
            /// </summary>
            public static string StreamFormatMPEG4Part2()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StreamFormatMPEG4_Part2");
            }

            public static string StreamFormatMxPeg()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StreamFormatMxPeg");
            }

            public static string StreamVideoOptionOkBtn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.StreamVideoOptionOkBtn");
            }

            public static string Talk()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Talk");
            }

            public static string Testing()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.Testing");
            }

            /// <summary>
            /// Like the filter texts above, this entry is independent of any codec-specific key.
            /// The caller decides when to show it.
            /// </summary>
            public static string ThinningFps()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ThinningFps");
            }

            public static string ThirdAlternativeStream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.ThirdAlternativeStream");
            }

            public static string TooltipWarningBrandName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningBrandName");
            }

            public static string TooltipWarningCancelBtnWarningDlg()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningCancelBtnWarningDlg");
            }

            public static string TooltipWarningCheckFormat()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningCheckFormat");
            }

            /// <summary>
            /// The key contains "DontShowAgaint", which differs from the method name's
            /// "DontShowAgain". The dialog text accessor below uses the same key spelling, and the
            /// stored entries must match it exactly.
            /// </summary>
            public static string TooltipWarningDontShowAgainCB()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningDontShowAgaintCB");
            }

            public static string TooltipWarningDontShowAgainTextDlg()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningDontShowAgaintTextDlg");
            }

            public static string TooltipWarningDualstream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningDualstream");
            }

            /// <summary>
            /// The TooltipWarning entries each have their own key, so each warning text can be
            /// retrieved separately. None of them take arguments, so any value shown alongside the
            /// text is combined by the caller.
            /// </summary>
            public static string TooltipWarningIp()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningIp");
            }

            public static string TooltipWarningModelName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningModelName");
            }

            public static string TooltipWarningOpenInBrowserLink()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningOpenInBrowserLink");
            }

            /// <summary>
            /// Both the method name and the key use "NotSetted", so this pair matches letter for
            /// letter, unlike some earlier entries.
            /// </summary>
            public static string TooltipWarningTestAltStreamNotSetted()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningTestAltStreamNotSetted");
            }

            public static string TooltipWarningTestBtn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningTestBtn");
            }

            /// <summary>
            /// The cancel-frames text and the test-frames text below are separate keys, so either
            /// label can change without affecting the other.
            /// </summary>
            public static string TooltipWarningTestCancelFramesBtn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningTestCancelFramesBtn");
            }

            public static string TooltipWarningTestDualstream()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningTestDualstream");
            }

            /// <summary>
            /// This is the last accessor in this part of the class. It follows the same
            /// single-lookup pattern as every method above and holds no state, so it can be called
            /// at any time and in any order.
            /// </summary>
            public static string TooltipWarningTestFramesBtn()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.ChannelSettingsEditor.TooltipWarningTestFramesBtn");
            }
        }
    }
}
