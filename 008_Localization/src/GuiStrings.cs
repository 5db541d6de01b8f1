/*
 * Serves localized GUI text as static read-only properties, grouped in nested static classes by
 * screen or component. Each getter passes one fixed dotted key to
 * LocalizationStore.Instance().GetTranslation and returns the result. Nothing is stored here, so
 * every read goes back to the store. Most keys join "GUI", the group name without its Strings
 * suffix, and the property name, but several groups and properties use a different segment. The
 * classes hold no state, so callers may read properties in any order.
 */
namespace Localization
{
    public static partial class GuiStrings
    {
        /// <summary>
        /// Its key, "GUI.FreeSpace", differs from "GUI.Archive.LongTermArchiveJournal.FreeSpace"
        /// further down. The two properties share a name but read different entries, so their
        /// translations can differ.
        /// </summary>
        public static string FreeSpace => LocalizationStore.Instance().GetTranslation("GUI.FreeSpace");

        /// <summary>
        /// Keys here take the form "GUI.AboutWindow.&lt;Property&gt;": the class name minus its
        /// Strings suffix, then the member. For example, Version reads "GUI.AboutWindow.Version".
        /// </summary>
        public static class AboutWindowStrings
        {
            public static string DrawMode => LocalizationStore.Instance().GetTranslation("GUI.AboutWindow.DrawMode");

            /// <summary>
            /// EditionVersion and Version read two separate keys, so changing one translation
            /// leaves the other as it was.
            /// </summary>
            public static string EditionVersion => LocalizationStore.Instance().GetTranslation("GUI.AboutWindow.EditionVersion");

            public static string User => LocalizationStore.Instance().GetTranslation("GUI.AboutWindow.User");

            public static string Version => LocalizationStore.Instance().GetTranslation("GUI.AboutWindow.Version");
        }

        /// <summary>
        /// Both members read under "GUI.AlarmAcceptor", which matches the class name without
        /// Strings.
        /// </summary>
        public static class AlarmAcceptorStrings
        {
            public static string Confirm => LocalizationStore.Instance().GetTranslation("GUI.AlarmAcceptor.Confirm");

            public static string WindowTitle => LocalizationStore.Instance().GetTranslation("GUI.AlarmAcceptor.WindowTitle");
        }

        /// <summary>
        /// Keys follow "GUI.AlarmGrid.&lt;Property&gt;"; DetachViewer, for example, reads
        /// "GUI.AlarmGrid.DetachViewer".
        /// </summary>
        public static class AlarmGridStrings
        {
            public static string AlarmMonitorLabel => LocalizationStore.Instance().GetTranslation("GUI.AlarmGrid.AlarmMonitorLabel");

            public static string DetachViewer => LocalizationStore.Instance().GetTranslation("GUI.AlarmGrid.DetachViewer");
        }

        /// <summary>
        /// Every member reads under "GUI.AlarmInfo". All but InputOutput use their own property
        /// name as the last key segment.
        /// </summary>
        public static class AlarmInfoStrings
        {
            public static string AlternativeVideo => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.AlternativeVideo");

            public static string CantConnectToUserJournal => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.CantConnectToUserJournal");

            public static string ConnectionLost => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.ConnectionLost");

            public static string ExternalAlarm => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.ExternalAlarm");

            public static string Intercept => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.Intercept");

            /// <summary>
            /// The key's last segment is "IO", not the property name. The lookup depends only on
            /// this string, so renaming the property leaves it unchanged, while editing the string
            /// changes which entry is read.
            /// </summary>
            public static string InputOutput => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.IO");

            public static string MainVideo => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.MainVideo");

            public static string Motion => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.Motion");

            public static string MotionDetector => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.MotionDetector");

            public static string NoEventConnection => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.NoEventConnection");

            /// <summary>
            /// AlternativeVideo has no ordinal in its key. Together with MainVideo,
            /// SecondAlternativeVideo and ThirdAlternativeVideo, the four video members read four
            /// distinct keys.
            /// </summary>
            public static string SecondAlternativeVideo => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.SecondAlternativeVideo");

            public static string Sound => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.Sound");

            public static string ThirdAlternativeVideo => LocalizationStore.Instance().GetTranslation("GUI.AlarmInfo.ThirdAlternativeVideo");
        }

        public static class AlarmClientBuilderStrings
        {
            /// <summary>
            /// The property and class are named AlarmClientBuilder, but the key is
            /// "GUI.GardalorClientBuilder.ServerTimeSynchronization"; the key must match the
            /// translation files, not the class name.
            /// </summary>
            public static string ServerTimeSynchronization => LocalizationStore.Instance().GetTranslation("GUI.GardalorClientBuilder.ServerTimeSynchronization");
        }

        /// <summary>
        /// Holds three nested groups plus five members that sit directly on ArchiveStrings. A
        /// caller reaches nested text two class levels below GuiStrings, as in
        /// ArchiveStrings.ArchiveReportStrings.Title.
        /// </summary>
        public static class ArchiveStrings
        {
            /// <summary>
            /// The nested key keeps the full group name after the Archive segment. For example,
            /// ArchiveBottomPanelStrings.All reads "GUI.Archive.ArchiveBottomPanel.All".
            /// </summary>
            public static class ArchiveBottomPanelStrings
            {
                public static string ActionFilter => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.ActionFilter");

                public static string AlarmFilter => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.AlarmFilter");

                public static string All => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.All");

                public static string AllEvents => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.AllEvents");

                public static string AnalystFilter => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.AnalystFilter");

                public static string BookmarksFilter => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.BookmarksFilter");

                /// <summary>
                /// FiveSeconds, HalfSecond, Second, TenSeconds and ThirtySeconds each read their
                /// own key. This class only returns the translations and computes no durations.
                /// </summary>
                public static string FiveSeconds => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.FiveSeconds");

                public static string HalfSecond => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.HalfSecond");

                public static string MotionFilter => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.MotionFilter");

                public static string Second => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.Second");

                public static string ShowMarks => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.ShowMarks");

                public static string SingleCameraEvents => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.SingleCameraEvents");

                public static string TenSeconds => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.TenSeconds");

                public static string ThirtySeconds => LocalizationStore.Instance().GetTranslation("GUI.Archive.ArchiveBottomPanel.ThirtySeconds");
            }

            /// <summary>
            /// Reached as ArchiveStrings.LongTermArchiveJournalStrings.FreeSpace. Its key is
            /// distinct from the top-level GuiStrings.FreeSpace key.
            /// </summary>
            public static class LongTermArchiveJournalStrings
            {
                public static string FreeSpace => LocalizationStore.Instance().GetTranslation("GUI.Archive.LongTermArchiveJournal.FreeSpace");
            }

            /// <summary>
            /// Unlike its sibling groups, this group's key segment is "Report", not
            /// "ArchiveReport". For example, Title reads "GUI.Archive.Report.Title".
            /// </summary>
            public static class ArchiveReportStrings
            {
                public static string ChannelHeader => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.ChannelHeader");

                /// <summary>
                /// The property is named ExportCommand, but its key ends in "Export".
                /// ExportDialogTitle, ExportFileName and ExportFinished keep their own names as key
                /// segments.
                /// </summary>
                public static string ExportCommand => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.Export");

                public static string ExportDialogTitle => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.ExportDialogTitle");

                public static string ExportFileName => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.ExportFileName");

                public static string ExportFinished => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.ExportFinished");

                public static string IsArchiveExists => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.IsArchiveExists");

                public static string IsArchiveExistsToolTip => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.IsArchiveExistsToolTip");

                public static string LegendArchiveWasNotRecordedTitle => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.LegendArchiveWasNotRecordedTitle");

                public static string LegendArchiveWasRecordedTitle => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.LegendArchiveWasRecordedTitle");

                public static string LegendSystemColumnsTitle => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.LegendSystemColumnsTitle");

                public static string LegendTimeTitle => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.LegendTimeTitle");

                /// <summary>
                /// This key's segment is "LegendWeekendsTitile", spelled differently from the
                /// property. The lookup matches only that exact text, so changing either side alone
                /// changes which entry is read.
                /// </summary>
                public static string LegendWeekendsTitle => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.LegendWeekendsTitile");

                public static string MaxArchiveDepthFromSettingsHeader => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.MaxArchiveDepthFromSettingsHeader");

                public static string MaxArchiveDepthFromSettingsToolTip => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.MaxArchiveDepthFromSettingsToolTip");

                public static string MinArchiveDepthFromSettingsHeader => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.MinArchiveDepthFromSettingsHeader");

                public static string MinArchiveDepthFromSettingsToolTip => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.MinArchiveDepthFromSettingsToolTip");

                public static string MonthNameHeader => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.MonthNameHeader");

                /// <summary>
                /// None is only the key's last segment here, not a C# null or an enum value. The
                /// property returns whatever the store gives for "GUI.Archive.Report.None".
                /// </summary>
                public static string None => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.None");

                public static string ServerApiNotSupported => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.ServerApiNotSupported");

                public static string SumOfDaysWithArchiveHeader => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.SumOfDaysWithArchiveHeader");

                public static string SumOfDaysWithArchiveToolTip => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.SumOfDaysWithArchiveToolTip");

                public static string Title => LocalizationStore.Instance().GetTranslation("GUI.Archive.Report.Title");
            }

            /// <summary>
            /// These five members belong to ArchiveStrings itself, so their keys have no group
            /// segment. For example, ExportFinishing reads "GUI.Archive.ExportFinishing".
            /// </summary>
            public static string ExportFinishing => LocalizationStore.Instance().GetTranslation("GUI.Archive.ExportFinishing");

            public static string SetEndExportIntervalTimeContextMenuItem => LocalizationStore.Instance().GetTranslation("GUI.Archive.SetEndExportIntervalTimeContextMenuItem");

            /// <summary>
            /// Both tooltip keys use "Intervel" where the property names say "Interval", while the
            /// two context menu keys use "Interval". Each lookup matches its own string exactly.
            /// </summary>
            public static string SetEndExportIntervalToolTip => LocalizationStore.Instance().GetTranslation("GUI.Archive.SetEndExportIntervelToolTip");

            public static string SetStartExportIntervalTimeContextMenuItem => LocalizationStore.Instance().GetTranslation("GUI.Archive.SetStartExportIntervalTimeContextMenuItem");

            public static string SetStartExportIntervalToolTip => LocalizationStore.Instance().GetTranslation("GUI.Archive.SetStartExportIntervelToolTip");
        }

        /// <summary>
        /// Keys take the form "GUI.ArchiveEpisodes.&lt;Property&gt;". SizeMb returns only the
        /// translation of its key, and nothing here formats or computes a size.
        /// </summary>
        public static class ArchiveEpisodesStrings
        {
            public static string CanNotSaveEpisode => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEpisodes.CanNotSaveEpisode");

            public static string ConfirmationDeletedEpisodes => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEpisodes.ConfirmationDeletedEpisodes");

            public static string NoInformation => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEpisodes.NoInformation");

            public static string SaveEpisode => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEpisodes.SaveEpisode");

            public static string SaveEpisodeHeader => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEpisodes.SaveEpisodeHeader");

            public static string SizeMb => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEpisodes.SizeMb");
        }

        /// <summary>
        /// Yes and No are scoped to this window's keys, "GUI.ArchiveEventsWindow.Yes" and
        /// "GUI.ArchiveEventsWindow.No". They can therefore differ from other yes/no text in the
        /// program.
        /// </summary>
        public static class ArchiveEventsWindowStrings
        {
            public static string Alarm => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.Alarm");

            public static string ChannelName => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.ChannelName");

            public static string EventName => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.EventName");

            public static string EventTime => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.EventTime");

            /// <summary>
            /// GridCameraTimeColumn and GridTimeColumn read separate keys, so the two time column
            /// headers are translated independently.
            /// </summary>
            public static string GridCameraTimeColumn => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.GridCameraTimeColumn");

            public static string GridTimeColumn => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.GridTimeColumn");

            public static string No => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.No");

            public static string OpenInArchive => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.OpenInArchive");

            public static string Searching => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.Searching");

            public static string SearchResults => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.SearchResults");

            public static string Yes => LocalizationStore.Instance().GetTranslation("GUI.ArchiveEventsWindow.Yes");
        }

        /// <summary>
        /// The nesting carries into the key, with the Strings suffix dropped at each level. For
        /// example, FileSignerStrings.CertificateNotFound reads
        /// "GUI.ArchiveExport.FileSigner.CertificateNotFound".
        /// </summary>
        public static class ArchiveExportStrings
        {
            public static class FileSignerStrings
            {
                public static string CertificateNotFound => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.FileSigner.CertificateNotFound");

                public static string FileSigningError => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.FileSigner.FileSigningError");
            }

            public static string AviExportType => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.AviExportType");

            public static string CopyingPortablePlayer => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.CopyingPortablePlayer");

            public static string DefaultExportStatus => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.DefaultExportStatus");

            public static string EncryptionSettings => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.EncryptionSettings");

            public static string ErrorOfCopyPortablePlayer => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.ErrorOfCopyPortablePlayer");

            public static string ExportSettings => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.ExportSettings");

            /// <summary>
            /// ExportSettings2 reads its own key, "GUI.ArchiveExport.ExportSettings2". It is not
            /// derived from ExportSettings, so the two can hold unrelated text.
            /// </summary>
            public static string ExportSettings2 => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.ExportSettings2");

            public static string ExportStatus => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.ExportStatus");

            public static string ExportTime => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.ExportTime");

            /// <summary>
            /// AviExportType, McmExportType, Mp4ExportType and Mp4NoTimeStampsExportType each read
            /// their own key. The caller decides which one to show, not this class.
            /// </summary>
            public static string McmExportType => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.McmExportType");

            public static string Mp4ExportType => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.Mp4ExportType");

            public static string Mp4NoTimeStampsExportType => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.Mp4NoTimeStampsExportType");

            public static string NoFramesFoundError => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.NoFramesFoundError");

            public static string PreviewArchive => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.PreviewArchive");

            public static string QuestionAboutWatermark => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.QuestionAboutWatermark");

            public static string SelectFilePath => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.SelectFilePath");

            public static string SelectWatermark => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.SelectWatermark");

            public static string YouNeedSelectWatermark => LocalizationStore.Instance().GetTranslation("GUI.ArchiveExport.YouNeedSelectWatermark");
        }

        /// <summary>
        /// Its only member reads "GUI.ArchiveManipulator.PlaySpeed" and returns text, not a speed
        /// value.
        /// </summary>
        public static class ArchiveManipulatorStrings
        {
            public static string PlaySpeed => LocalizationStore.Instance().GetTranslation("GUI.ArchiveManipulator.PlaySpeed");
        }

        public static partial class ArchiveMarkEditorStrings
        {
            public static string AlarmCategory => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.AlarmCategory");

            public static string ArchiveCategory => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.ArchiveCategory");

            /// <summary>
            /// The property is named MarkCategory, but its key ends in just "Category".
            /// MarkCategoryLabel, further down, reads a different key.
            /// </summary>
            public static string MarkCategory => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.Category");

            /// <summary>
            /// CriticalPriority, HighPriority, ImportantPriority, LowPriority and MediumPriority
            /// each read a separate key. None of these properties carries an order, so callers set
            /// the order on screen.
            /// </summary>
            public static string CriticalPriority => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.CriticalPriority");

            public static string HighPriority => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.HighPriority");

            public static string ImportantPriority => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.ImportantPriority");

            public static string LowPriority => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.LowPriority");

            public static string MarkCategoryLabel => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.MarkCategoryLabel");

            /// <summary>
            /// MarkCategoryLabel and MarkPriorityLabel keep their full property names in the key.
            /// Only MarkCategory shortens its segment.
            /// </summary>
            public static string MarkPriorityLabel => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.MarkPriorityLabel");

            public static string MediumPriority => LocalizationStore.Instance().GetTranslation("GUI.ArchiveMarkEditor.MediumPriority");
        }
    }
}
