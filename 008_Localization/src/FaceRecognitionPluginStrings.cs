/*
 * Gives every user-visible text of the face recognition plugin a typed, static name, so callers
 * read a property instead of handling raw key strings. Each getter is expression-bodied: on every
 * read it calls LocalizationStore.GetInstance() and passes one constant key to GetString,
 * returning whatever string the store hands back. Keys are dotted paths made of the
 * "FaceRecognitionPlugin" root, then a section segment that the nested class stands for, then the
 * entry name; top-level properties skip the section segment. The class keeps no fields and caches
 * nothing, so a value always comes from the store at the moment of the read. No call order is
 * imposed here beyond the store instance being obtainable when a property is first read.
 */
namespace Localization
{
    /// <summary>
    /// Локализуемые поля
    /// </summary>	
    public static class FaceRecognitionPluginStrings
    {
        // properties
        public static string AdditionalInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.additionalInfo");
        /// <summary>
        /// Top-level keys have only two segments, root and entry name, while every nested class
        /// adds its section between them. For example, this property asks for
        /// "FaceRecognitionPlugin.AdvColorPicker", whereas a nested entry such as
        /// ArchiveStrings.Channel asks for "FaceRecognitionPlugin.Archive.Channel".
        /// </summary>
        public static string AdvColorPicker => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.AdvColorPicker");
        /// <summary>
        /// There is no backing field, so each read of a property repeats both calls, GetInstance
        /// and GetString. Code that reads a property once and stores the result keeps that string
        /// even if the store later returns something else; to pick up a change it has to read the
        /// property again.
        /// </summary>
        public static string AllPictures => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.AllPictures");
        public static string Channels => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Channels");
        /// <summary>
        /// Choose also exists in CatalogStrings under the key
        /// "FaceRecognitionPlugin.Catalog.Choose". The two are separate lookups, so the store may
        /// give them different texts even though the property names match.
        /// </summary>
        public static string Choose => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Choose");
        public static string DetectedAlarmTemperatureFace => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.DetectedAlarmTemperatureFace");
        public static string Emotion => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Emotion");
        public static string EmotionConfidence => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.EmotionConfidence");
        /// <summary>
        /// Error and ErrorLoad are independent keys. Nothing in this class combines them or falls
        /// back from one to the other; any composition of messages is done by the callers that read
        /// them.
        /// </summary>
        public static string Error => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Error");
        public static string ErrorLoad => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ErrorLoad");
        /// <summary>
        /// Like every other member here, this property takes no arguments and does no formatting.
        /// Any placeholders inside the stored text are left as they are for the caller to fill in.
        /// </summary>
        public static string EventMainName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.EventMainName");
        public static string Export => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Export");
        public static string ExportTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ExportTitle");
        public static string FaceCovered => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceCovered");
        public static string FaceRotated => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceRotated");
        public static string Filter => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Filter");
        /// <summary>
        /// The key keeps a lowercase first letter ("firstName") while the property name is
        /// PascalCase. Only the key string reaches the store, so the property may be renamed
        /// freely, but editing the key text changes which entry is requested.
        /// </summary>
        public static string FirstName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.firstName");
        /// <summary>
        /// GroupsList asks for "FaceRecognitionPlugin.groups" and the next property, Groups, asks
        /// for "FaceRecognitionPlugin.Groups". The two keys differ only in the case of one letter;
        /// whether they resolve to different texts depends on how GetString compares keys.
        /// </summary>
        public static string GroupsList => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.groups");
        public static string Groups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Groups");
        public static string Hide => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Hide");
        public static string HintAboutUnrecognizablePhotos => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.HintAboutUnrecognizablePhotos");
        public static string IdentMenuItemName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.IdentMenuItemName");
        public static string IndexQualityFail => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.IndexQualityFail");
        public static string IsIdentified => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.IsIdentified");
        /// <summary>
        /// LastName and Patronymic also use lowercase keys ("lastName", "patronymic"), matching
        /// FirstName. The CatalogStrings versions of the same three fields use capitalised keys
        /// under the Catalog section instead.
        /// </summary>
        public static string LastName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.lastName");
        public static string LicenseCountExceed => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.LicenseCountExceed");
        public static string ModuleName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ModuleName");
        public static string NeedOneSample => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.NeedOneSample");
        /// <summary>
        /// The key text is not the property name with the prefix added: the store is asked for the
        /// key exactly as written in the string literal. Keep the literal unchanged unless the
        /// matching entry in the store is renamed too.
        /// </summary>
        public static string NeedOneSampleTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.NeedOneSampleTitile");
        /// <summary>
        /// This is another property whose key spelling differs from its name. The literal is what
        /// is looked up, so tools or searches that derive keys from property names will not find
        /// this entry.
        /// </summary>
        public static string NotExecuteCommand => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.NotExcecuteCommand");
        /// <summary>
        /// Off and On are a pair only by name; each is fetched by its own key on every read, and
        /// this class does not tie one to the other.
        /// </summary>
        public static string Off => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Off");
        public static string On => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.On");
        public static string Patronymic => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.patronymic");
        public static string SelectFace => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SelectFace");
        public static string ServerFail => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ServerFail");
        public static string Show => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Show");
        /// <summary>
        /// Every property is public static and sits inside a static class, so callers reach it
        /// through the type name alone, with no instance to create and no setup call to make before
        /// reading.
        /// </summary>
        public static string ThermalCapabilitiesSettings => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ThermalCapabilitiesSettings");
        public static string Time => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Time");
        /// <summary>
        /// Inside FaceRecognitionPluginStrings and its nested classes, an unqualified TimeSpan
        /// binds to this string property rather than to System.TimeSpan. Member lookup searches the
        /// enclosing type before namespaces, so code added here that needs the type must write
        /// System.TimeSpan in full.
        /// </summary>
        public static string TimeSpan => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.TimeSpan");
        /// <summary>
        /// UserId is also defined in MetaInfoControlStrings with the key
        /// "FaceRecognitionPlugin.MetaInfoControl.UserId". The shared name does not make the two
        /// lookups share a value.
        /// </summary>
        public static string UserId => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.UserId");

        /// <summary>
        /// Класс архивного каталога
        /// </summary>
        public static class ArchiveStrings
        {
            // properties
            public static string AdditionalInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.AdditionalInfo");
            /// <summary>
            /// Every property in ArchiveStrings maps to "FaceRecognitionPlugin.Archive." plus an
            /// entry name. Here the key segment is "bRefresh" while the property is named Refresh,
            /// so the leading "b" exists only in the key and must stay there for the lookup to
            /// match.
            /// </summary>
            public static string Refresh => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.bRefresh");
            public static string Channel => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.Channel");
            public static string Filters => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.Filters");
            /// <summary>
            /// FullName is defined in four sections: Archive, Catalog, MetaInfoControlRT and
            /// Reports. Each asks for a different key, so each context can be given its own text.
            /// </summary>
            public static string FullName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.FullName");
            public static string Groups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.Groups");
            public static string NoArchive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.NoArchive");
            public static string Photo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.Photo");
            /// <summary>
            /// Time exists at the top level, here and in ReportsStrings. Inside ArchiveStrings an
            /// unqualified Time refers to this member, because the nested class's own members are
            /// found before those of the enclosing class.
            /// </summary>
            public static string Time => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Archive.Time");
        }
        /// <summary>
        /// Облегченный вариант архива
        /// </summary>
        public static class ArchiveLiteStrings
        {
            // properties
            public static string Cancel => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ArchiveLite.Cancel");
            /// <summary>
            /// ArchiveLiteStrings maps to the "FaceRecognitionPlugin.ArchiveLite." prefix. The key
            /// segment is the uppercase "OK" while the property is Ok; SettingsWindowStrings.Ok has
            /// the same mismatch under its own section.
            /// </summary>
            public static string Ok => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ArchiveLite.OK");
            public static string Tip => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ArchiveLite.Tip");
            /// <summary>
            /// Title also appears in FacePatternsConfigurator, GroupManagement, MainWindow and
            /// SettingsWindow, and each time with its own section prefix. Which Title a caller gets
            /// depends only on the enclosing class it names.
            /// </summary>
            public static string Title => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ArchiveLite.Title");
        }
        /// <summary>
        /// Класс текущего каталога
        /// </summary>
        public static class CatalogStrings
        {
            // properties
            public static string AddingRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AddingRecord");
            /// <summary>
            /// CatalogStrings is the largest block of "FaceRecognitionPlugin.Catalog." keys, and it
            /// also holds one nested class for the group report. Entry names here match their
            /// property names exactly, so the key can be read straight from the property name.
            /// </summary>
            public static string AddInGroups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AddInGroups");
            public static string AdditionalInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AdditionalInfo");
            /// <summary>
            /// The "Dots" properties (AdditionalInfoDots, ColorDots, FirstNameDots, GroupsDots,
            /// LastNameDots, PatronymicDots) are separate keys from their plain counterparts. This
            /// class neither derives one from the other nor appends any characters; any difference
            /// comes only from the store's text.
            /// </summary>
            public static string AdditionalInfoDots => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AdditionalInfoDots");
            public static string AddPhoto => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AddPhoto");
            public static string AddPhotoToRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AddPhotoToRecord");
            public static string AddRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.AddRecord");
            public static string BuildReport => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.BuildReport");
            /// <summary>
            /// Cancel is defined in ArchiveLite, Catalog and Visualiser with three distinct keys.
            /// Changing one entry in the store does not affect the other two.
            /// </summary>
            public static string Cancel => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Cancel");
            public static string Choose => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Choose");
            public static string ClearFilters => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ClearFilters");
            /// <summary>
            /// Inside CatalogStrings an unqualified Color binds to this string property, not to any
            /// type named Color. Code placed in this nested class that needs a colour type has to
            /// qualify it.
            /// </summary>
            public static string Color => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Color");
            public static string ColorDots => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ColorDots");
            public static string CreateRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.CreateRecord");
            /// <summary>
            /// DataBaseComplete and DataBaseLight are separate keys. ReportsStrings has a similar
            /// Complete/Light split (TitleComplete, TitleLight, WorkTimeTrackingComplete,
            /// WorkTimeTrackingLight) under its own section.
            /// </summary>
            public static string DataBaseComplete => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.DataBaseComplete");
            public static string DataBaseLight => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.DataBaseLight");
            /// <summary>
            /// Messages such as this one and the SureRemove entries are returned as stored. Whether
            /// they hold placeholders for counts or names is decided by the store's text and by the
            /// caller, not here.
            /// </summary>
            public static string DeleteSelectedRecordsMessage => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.DeleteSelectedRecordsMessage");
            public static string EditingGroup => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.EditingGroup");
            public static string EditRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.EditRecord");
            public static string EditRecordInDatabase => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.EditRecordInDatabase");
            public static string ErrorAdding => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ErrorAdding");
            /// <summary>
            /// ErrorAddingNoArchive and ErrorAdding share a prefix in both name and key, but they
            /// are looked up independently; neither serves as a fallback for the other.
            /// </summary>
            public static string ErrorAddingNoArchive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ErrorAddingNoArchive");
            public static string ErrorIndexesGeneral => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ErrorIndexesGeneral");
            public static string ExportError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ExportError");
            public static string ExportPhoto => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ExportPhoto");
            public static string ExportPhotoFromDatabase => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ExportPhotoFromDatabase");
            /// <summary>
            /// The four ExportPhoto entries are kept apart from ReportsStrings.Export and the
            /// top-level Export and ExportTitle, since each sits under a different section segment.
            /// </summary>
            public static string ExportPhotoOpenPhoto => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ExportPhotoOpenPhoto");
            public static string ExportPhotoSuccess => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ExportPhotoSuccess");
            public static string Face => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Face");
            public static string FaceFound => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceFound");
            public static string Filters => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Filters");
            public static string FirstName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FirstName");
            public static string FirstNameDots => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FirstNameDots");
            /// <summary>
            /// FromBeginningAlphabet and FromEndAlphabet, like NewRecordsFirst and OldRecordsFirst
            /// below, are plain independent keys. Any ordering behaviour tied to them lives in the
            /// code that reads them.
            /// </summary>
            public static string FromBeginningAlphabet => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FromBeginningAlphabet");
            public static string FromEndAlphabet => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FromEndAlphabet");
            public static string FullName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FullName");
            public static string GroupName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupName");
            /// <summary>
            /// GroupName, GroupName1 and GroupName2 are three separate keys; the numeric suffix is
            /// part of the key and is not an index applied at run time.
            /// </summary>
            public static string GroupName1 => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupName1");
            public static string GroupName2 => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupName2");
            public static string GroupOperations => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupOperations");
            public static string Groups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Groups");
            public static string GroupsAlarmHint => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupsAlarmHint");
            public static string GroupsDots => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupsDots");
            public static string GroupsEditing => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.GroupsEditing");
            public static string HelpAddingFromArchive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.HelpAddingFromArchive");
            /// <summary>
            /// High, Maximum, Medium and UpperMiddle are each fetched by their own key. This class
            /// sets no ordering or numeric value for them; it returns only text.
            /// </summary>
            public static string High => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.High");
            public static string Intercept => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Intercept");
            public static string Intercepting => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Intercepting");
            /// <summary>
            /// LandMarksHint1 and LandMarksHint2 are two numbered entries. Nothing here joins them,
            /// so a caller that shows both reads each property separately.
            /// </summary>
            public static string LandMarksHint1 => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.LandMarksHint1");
            public static string LandMarksHint2 => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.LandMarksHint2");
            public static string LastName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.LastName");
            public static string LastNameDots => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.LastNameDots");
            public static string Loading => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Loading");
            public static string Maximum => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Maximum");
            public static string Medium => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Medium");
            public static string Name => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Name");
            public static string NeedAddPhoto => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.NeedAddPhoto");
            public static string NewRecordsFirst => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.NewRecordsFirst");
            public static string OldRecordsFirst => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.OldRecordsFirst");
            public static string OpenArchive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.OpenArchive");
            public static string Patronymic => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Patronymic");
            public static string PatronymicDots => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.PatronymicDots");
            public static string PhotoConfirmed => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.PhotoConfirmed");
            public static string ProcessingImage => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.ProcessingImage");
            public static string RecordEditing => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.RecordEditing");
            /// <summary>
            /// As with every member, the empty-collection message is a plain lookup. Choosing when
            /// to show it, for example when a list has zero items, is left to the caller.
            /// </summary>
            public static string RecordsAreEmpty => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.RecordsAreEmpty");
            public static string RefreshRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.RefreshRecord");
            public static string RemoveFromGroups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.RemoveFromGroups");
            public static string RemoveRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.RemoveRecord");
            public static string Samples => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Samples");
            public static string Search => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Search");
            public static string SelectRow => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.SelectRow");
            /// <summary>
            /// SimilarPersonFound, FaceFound and TooManyFaces are distinct keys under the Catalog
            /// section, kept apart from the Reports and Visualiser messages.
            /// </summary>
            public static string SimilarPersonFound => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.SimilarPersonFound");
            public static string Sorting => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Sorting");
            public static string StartEditingGroups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.StartEditingGroups");
            public static string StartFilter => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.StartFilter");
            public static string SureRemoveGroup => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.SureRemoveGroup");
            public static string SureRemoveRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.SureRemoveRecord");
            public static string TooManyFaces => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.TooManyFaces");
            public static string UpperMiddle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.UpperMiddle");
            public static string UseForSearch => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.UseForSearch");
            /// <summary>
            /// Wait ends the plain Catalog keys. The nested class that follows adds one more
            /// segment, so its keys are longer than the ones above.
            /// </summary>
            public static string Wait => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.Wait");

            /// <summary>
            /// Nested one level deeper, so callers write
            /// FaceRecognitionPluginStrings.CatalogStrings.CatalogFaceGroupsReportStrings.Name. Its
            /// keys use the segment "FaceGroupsReport" after "Catalog", not the class name, so
            /// FileName resolves to "FaceRecognitionPlugin.Catalog.FaceGroupsReport.FileName".
            /// </summary>
            public static class CatalogFaceGroupsReportStrings
            {
                // properties
                public static string ClarificationText => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.ClarificationText");
                /// <summary>
                /// CreatingReportError and OpeningReportError are separate keys. Each is read on
                /// its own, and this class does not choose between them.
                /// </summary>
                public static string CreatingReportError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.CreatingReportError");
                public static string DatabaseTotalRecords => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.DatabaseTotalRecords");
                public static string FileName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.FileName");
                /// <summary>
                /// Filter and Groups here are distinct from the top-level Filter and from
                /// CatalogStrings.Groups, because of the extra FaceGroupsReport segment in their
                /// keys.
                /// </summary>
                public static string Filter => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.Filter");
                public static string Groups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.Groups");
                public static string OpeningReportError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.OpeningReportError");
                public static string OrderNumber => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.OrderNumber");
                public static string RecordsCount => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.RecordsCount");
                /// <summary>
                /// The caption and text of the open-report message box come from two keys. Reading
                /// one does not read the other, so a caller that builds the box fetches both.
                /// </summary>
                public static string ReportOpenMessageBoxCaption => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.ReportOpenMessageBoxCaption");
                public static string ReportOpenMessageBoxText => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.ReportOpenMessageBoxText");
                public static string ReportTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.ReportTitle");
                /// <summary>
                /// ReportsStrings also defines SaveDialogTitle and SubHeaderText. Those sit under
                /// "Reports." and are not shared with these FaceGroupsReport entries.
                /// </summary>
                public static string SaveDialogTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.SaveDialogTitle");
                public static string SubHeaderText => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.SubHeaderText");
                public static string WarningMessageBoxCaption => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Catalog.FaceGroupsReport.WarningMessageBoxCaption");
            }
        }
        /// <summary>
        /// Фильтры каталогов
        /// </summary>
        public static class ChannelCheckTreeStrings
        {
            // properties
            public static string All => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ChannelCheckTree.All");
            /// <summary>
            /// ChannelCheckTreeStrings holds just two entries under
            /// "FaceRecognitionPlugin.ChannelCheckTree.", and both property names match their key
            /// segments exactly.
            /// </summary>
            public static string Clear => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.ChannelCheckTree.Clear");
        }
        /// <summary>
        /// Класс визуализатора информации о лице
        /// </summary>
        public static class FaceInfoVisualizerStrings
        {
            // properties
            public static string AllInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.AllInfo");
            /// <summary>
            /// FaceInfoVisualizerStrings maps to "FaceRecognitionPlugin.FaceInfoVisualizer."; the
            /// four MenuHeader entries are separate lookups.
            /// </summary>
            public static string MenuHeaderAll => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.MenuHeaderAll");
            /// <summary>
            /// The key segment is spelled "MenuHeaderIntersept", unlike the property name. The
            /// literal is what the store receives, so it must keep that spelling to match the
            /// existing entry.
            /// </summary>
            public static string MenuHeaderIntercept => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.MenuHeaderIntersept");
            public static string MenuHeaderMain => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.MenuHeaderMain");
            public static string MenuHeaderRecognized => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.MenuHeaderRecognized");
            public static string OnlyFace => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.OnlyFace");
            public static string OwnerInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.OwnerInfo");
            /// <summary>
            /// ShowNoneFaces and OnlyFace are independent keys. Any filtering they describe is done
            /// by the code that reads them, not by this class.
            /// </summary>
            public static string ShowNoneFaces => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.ShowNoneFaces");
            public static string TimeInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FaceInfoVisualizer.TimeInfo");
        }
        /// <summary>
        /// Класс конфигуратора обзорных картинок
        /// </summary>
        public static class FacePatternsConfiguratorStrings
        {
            // properties
            public static string AddRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FacePatternsConfigurator.bAddRecord");
            /// <summary>
            /// Under "FaceRecognitionPlugin.FacePatternsConfigurator.", three of the six keys
            /// (bAddRecord, bAddRecordArc, bDelRecord) carry a leading "b" that the property names
            /// leave out.
            /// </summary>
            public static string AddRecordArc => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FacePatternsConfigurator.bAddRecordArc");
            public static string DelRecord => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FacePatternsConfigurator.bDelRecord");
            /// <summary>
            /// Hint, Label and Title follow the names in the key exactly, so they can be found in
            /// the store by their property names.
            /// </summary>
            public static string Hint => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FacePatternsConfigurator.Hint");
            public static string Label => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FacePatternsConfigurator.Label");
            public static string Title => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FacePatternsConfigurator.Title");
        }
        /// <summary>
        /// Класс элемента управления фильтрами(FiltersControl)
        /// </summary>
        public static class FiltersControlStrings
        {
            // properties
            public static string AdditionalInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Additionalinfo");
            /// <summary>
            /// FiltersControlStrings uses "FaceRecognitionPlugin.FiltersControl.". Its
            /// AdditionalInfo property, the one just above, asks for "Additionalinfo" with a
            /// lowercase "i", so the key spelling differs from the property's capitalisation.
            /// </summary>
            public static string Apply => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Apply");
            /// <summary>
            /// OnlyIdentFaces and OnlyNotIdentFaces use keys prefixed "cb", and the two radio
            /// entries below use "rb". The properties drop those prefixes, but the keys must keep
            /// them.
            /// </summary>
            public static string OnlyIdentFaces => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.cbOnlyIdentFaces");
            public static string OnlyNotIdentFaces => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.cbOnlyNotIdentFaces");
            public static string Channels => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Channels");
            public static string Groups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Groups");
            public static string Name => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Name");
            public static string NoGroup => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.NoGroup");
            public static string Patronymic => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Patronymic");
            public static string Presets => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Presets");
            /// <summary>
            /// LastEventsRadio asks for "rbLastEvents" and SetDtIntervalRadio for
            /// "rbSetDTInterval"; in both, the property name differs from the key beyond the prefix
            /// as well.
            /// </summary>
            public static string LastEventsRadio => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.rbLastEvents");
            public static string SetDtIntervalRadio => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.rbSetDTInterval");
            public static string Reset => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Reset");
            public static string Surname => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.Surname");
            /// <summary>
            /// TimeFirst and TimeLast are two keys with no link between them here; supplying or
            /// checking a time range is left to the code that uses them.
            /// </summary>
            public static string TimeFirst => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.TimeFirst");
            public static string TimeLast => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FiltersControl.TimeLast");
        }
        /// <summary>
        /// Вьюер фреймов из архива
        /// </summary>
        public static class FrameViewerStrings
        {
            // properties
            public static string NoFrame => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.FrameViewer.tbNoFrame");
        }
        /// <summary>
        /// Окно менеджера групп
        /// </summary>
        public static class GroupManagementStrings
        {
            // properties
            public static string Add => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.GroupManagement.Add");
            /// <summary>
            /// GroupManagementStrings uses "FaceRecognitionPlugin.GroupManagement."; GenerateAlarm
            /// asks for "cbGenerateAlarm", and GroupColorPicker asks for "groupColorPicker" with a
            /// lowercase first letter.
            /// </summary>
            public static string GenerateAlarm => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.GroupManagement.cbGenerateAlarm");
            public static string Delete => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.GroupManagement.Delete");
            public static string Edit => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.GroupManagement.Edit");
            public static string GroupColorPicker => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.GroupManagement.groupColorPicker");
            /// <summary>
            /// Title under GroupManagement is another of the five Title properties, and it is
            /// separated from the others only by its section segment.
            /// </summary>
            public static string Title => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.GroupManagement.Title");
        }
        /// <summary>
        /// Главное окно
        /// </summary>
        public static class MainWindowStrings
        {
            // properties
            public static string ArchiveFull => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MainWindow.ArchiveFull");
            /// <summary>
            /// MainWindowStrings maps to "FaceRecognitionPlugin.MainWindow."; CommonTitle and Title
            /// are distinct keys, so the store may give them different texts.
            /// </summary>
            public static string Catalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MainWindow.Catalog");
            public static string CommonTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MainWindow.CommonTitle");
            public static string Observe => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MainWindow.Observe");
            public static string Title => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MainWindow.Title");
        }
        /// <summary>
        /// Элемент управления редактирования(добавление новой записи в БД) данных 
        /// </summary>
        public static class MetaInfoControlStrings
        {
            // properties
            public static string AdditionalInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.AdditionalInfo");
            /// <summary>
            /// MetaInfoControlStrings uses "FaceRecognitionPlugin.MetaInfoControl."; ApplyButton,
            /// SetFaceButton and GroupsComboBox ask for "bApply", "bSetFace" and "cbGroups", so
            /// their property names and key segments differ.
            /// </summary>
            public static string ApplyButton => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.bApply");
            public static string SetFaceButton => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.bSetFace");
            public static string Card => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.Card");
            public static string GroupsComboBox => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.cbGroups");
            public static string CompanyName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.CompanyName");
            /// <summary>
            /// GroupManage is also defined in MetaInfoControlRTStrings. That one asks for a key
            /// under the "MetaInfoControlRT" section, so the two can hold different texts.
            /// </summary>
            public static string GroupManage => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.GroupManage");
            public static string Job => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.Job");
            public static string LastName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.LastName");
            public static string Phone => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.Phone");
            public static string UserId => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControl.UserId");
        }
        /// <summary>
        /// Класс MetaInfoControlRT - UC для отображения информации о человеке в realtime (т.е. базовой и доп.информации), v2.3.8
        /// </summary>
        public static class MetaInfoControlRTStrings
        {
            // properties
            public static string AddToCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControlRT.AddToCatalog");
            /// <summary>
            /// MetaInfoControlRTStrings is a separate section from MetaInfoControlStrings: the "RT"
            /// is part of the key segment, so none of its four entries share a key with the other
            /// control.
            /// </summary>
            public static string FullName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControlRT.FullName");
            public static string GoCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControlRT.GoCatalog");
            public static string GroupManage => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.MetaInfoControlRT.GroupManage");
        }
        /// <summary>
        /// Уведомления
        /// </summary>
        public static class NotificationStrings
        {
            // properties
            public static string HumanInDataBase => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Notification.HumanInDataBase");
            /// <summary>
            /// NotificationStrings maps to "FaceRecognitionPlugin.Notification."; each of its three
            /// messages is returned as stored, with no formatting added here.
            /// </summary>
            public static string HumanOnSecObject => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Notification.HumanOnSecObject");
            public static string UnrecognitionRecords => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Notification.UnrecognitionRecords");
        }
        /// <summary>
        /// Класс управляющей панели наблюдения за лицами(Observe)
        /// </summary>
        public static class ObserveStrings
        {
            // properties
            public static string BtnArchive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Observe.BtnArchive");
            /// <summary>
            /// Under "FaceRecognitionPlugin.Observe.", BtnArchive asks for "BtnArchive" but
            /// BtnRealTime asks for "btnRealTime" with a lowercase "b". The two keys differ in case
            /// style, so each literal must be kept as written.
            /// </summary>
            public static string BtnRealTime => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Observe.btnRealTime");
        }
        /// <summary>
        /// Класс, просто тулбар с выбором кол-ва записей на одной странице
        /// </summary>
        public static class PageSelectorStrings
        {
            // properties
            public static string CbRecordPerPage => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.PageSelector.cbRecordPerPage");
            /// <summary>
            /// PageSelectorStrings maps to "FaceRecognitionPlugin.PageSelector."; all three keys
            /// keep the "cb" prefix, as the property names do.
            /// </summary>
            public static string CbRecordPerPageHintBegin => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.PageSelector.cbRecordPerPageHintBegin");
            /// <summary>
            /// The hint is split across two keys, HintBegin and HintEnd. Nothing here joins them or
            /// puts a value between them; that is up to the caller.
            /// </summary>
            public static string CbRecordPerPageHintEnd => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.PageSelector.cbRecordPerPageHintEnd");
        }
        /// <summary>
        /// UC Reports
        /// </summary>
        public static class ReportsStrings
        {
            // properties
            public static string Accuracy => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Accuracy");
            /// <summary>
            /// ReportsStrings holds the "FaceRecognitionPlugin.Reports." keys, the largest set in
            /// the file. Property names match their key segments except FilterRecognizedOnly, whose
            /// key is spelled differently.
            /// </summary>
            public static string AddArchive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.AddArchive");
            public static string AddCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.AddCatalog");
            public static string AdditionalInfo => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.AdditionalInfo");
            public static string Adult => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Adult");
            public static string Age => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Age");
            public static string AllVisitorsReportType => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.AllVisitorsReportType");
            /// <summary>
            /// Any and Empty are ordinary text entries. Despite their names, they carry no special
            /// meaning in this class and are looked up like any other key.
            /// </summary>
            public static string Any => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Any");
            public static string Channel => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Channel");
            public static string Channels => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Channels");
            public static string ClearFilters => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ClearFilters");
            public static string CloseExport => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.CloseExport");
            public static string DetailReport => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.DetailReport");
            public static string EditCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.EditCatalog");
            public static string Emotions => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Emotions");
            public static string Empty => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Empty");
            /// <summary>
            /// ExcludeGroups and ExcludingGroups, like FromGroup and FromGroups below, are
            /// near-identical names for separate keys. Each reads its own entry, so swapping them
            /// would change the text shown.
            /// </summary>
            public static string ExcludeGroups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ExcludeGroups");
            public static string ExcludingGroups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ExcludingGroups");
            public static string Export => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Export");
            public static string ExportData => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ExportData");
            public static string ExportDataError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ExportDataError");
            public static string ExportHeader => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ExportHeader");
            public static string ExportStarting => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ExportStarting");
            public static string Face => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Face");
            public static string FaceDetection => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FaceDetection");
            public static string FacesForThePast => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FacesForThePast");
            /// <summary>
            /// Gender has three sets of entries: Male/Female, Men/Women and GenderMan/GenderWoman,
            /// plus MenAndWomen and UnknownGender. All are independent keys, and none is derived
            /// from another here.
            /// </summary>
            public static string Female => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Female");
            public static string FilterBase => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FilterBase");
            /// <summary>
            /// The key segment reads "FilterRecogizedOnly", unlike the property name. The literal
            /// is sent to the store unchanged, so it must keep that spelling to match the stored
            /// entry.
            /// </summary>
            public static string FilterRecognizedOnly => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FilterRecogizedOnly");
            public static string FilterTime => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FilterTime");
            public static string FromGroup => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FromGroup");
            public static string FromGroups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FromGroups");
            public static string FromLower => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FromLower");
            public static string FullName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.FullName");
            public static string Gender => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Gender");
            public static string GenderMan => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.GenderMan");
            public static string GenderWoman => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.GenderWoman");
            public static string Groups => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Groups");
            /// <summary>
            /// HourAndMinute, Minute and Step are returned as text only. Any unit conversion or
            /// time formatting happens outside this class.
            /// </summary>
            public static string HourAndMinute => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.HourAndMinute");
            public static string ImageNotProcessed => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ImageNotProcessed");
            public static string InvalidInputParams => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.InvalidInputParams");
            public static string IsAlarm => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.IsAlarm");
            public static string IsAlarmTooltip => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.IsAlarmTooltip");
            public static string Male => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Male");
            public static string Men => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Men");
            public static string MenAndWomen => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.MenAndWomen");
            public static string MessageNoChannels => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.MessageNoChannels");
            /// <summary>
            /// Young, MiddleAge, Adult and Old are separate age-label keys. Any age ranges they may
            /// stand for are not defined in this file.
            /// </summary>
            public static string MiddleAge => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.MiddleAge");
            public static string MinTimeSpentInZone => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.MinTimeSpentInZone");
            public static string Minute => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Minute");
            /// <summary>
            /// NegativeEmotion, NeutralEmotion, PositiveEmotion and UnknownEmotion are independent
            /// keys, apart from the top-level Emotion and EmotionConfidence and from
            /// Reports.Emotions.
            /// </summary>
            public static string NegativeEmotion => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.NegativeEmotion");
            public static string NeutralEmotion => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.NeutralEmotion");
            public static string Old => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Old");
            public static string PositiveEmotion => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.PositiveEmotion");
            public static string RefreshCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.RefreshCatalog");
            public static string RefreshCatalogTooltip => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.RefreshCatalogTooltip");
            public static string ReportNote => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ReportNote");
            public static string ReportTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ReportTitle");
            public static string Sample => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Sample");
            /// <summary>
            /// SampleImageHint1 and SampleImageHint2 are two numbered entries, with the digit
            /// forming part of each key.
            /// </summary>
            public static string SampleImageHint1 => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SampleImageHint1");
            public static string SampleImageHint2 => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SampleImageHint2");
            /// <summary>
            /// The four SaveDialog entries are separate lookups; SaveDialogFilter is returned as
            /// stored, so whatever pattern syntax a file dialog expects must already be in the
            /// store's text.
            /// </summary>
            public static string SaveDialogErrorMsg => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SaveDialogErrorMsg");
            public static string SaveDialogFileName => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SaveDialogFileName");
            public static string SaveDialogFilter => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SaveDialogFilter");
            public static string SaveDialogTitle => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SaveDialogTitle");
            public static string ScheduledReportGroupsError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ScheduledReportGroupsError");
            public static string SearchByPhoto => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SearchByPhoto");
            /// <summary>
            /// ServerIsBusy and ServerResponseNotCorrect sit under Reports, apart from the
            /// top-level ServerFail and from SettingsWindowStrings.ServerIsNotAvailable.
            /// </summary>
            public static string ServerIsBusy => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ServerIsBusy");
            public static string ServerResponseNotCorrect => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ServerResponseNotCorrect");
            public static string StartExport => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.StartExport");
            public static string Step => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Step");
            public static string SubHeaderText => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.SubHeaderText");
            public static string Time => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Time");
            /// <summary>
            /// TitleComplete, TitleLight and TitleVisitors are three title keys, while ReportTitle
            /// is a fourth, separate entry.
            /// </summary>
            public static string TitleComplete => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TitleComplete");
            public static string TitleLight => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TitleLight");
            public static string TitleVisitors => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TitleVisitors");
            public static string ToLower => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.ToLower");
            /// <summary>
            /// TotalRec, TotalUnk and TotalVisitors return only labels; the totals themselves are
            /// computed and formatted elsewhere.
            /// </summary>
            public static string TotalRec => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TotalRec");
            public static string TotalUnk => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TotalUnk");
            public static string TotalVisitors => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TotalVisitors");
            public static string TypeOfVisitorsReport => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.TypeOfVisitorsReport");
            public static string UniqueVisitors => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.UniqueVisitors");
            public static string UnkCntNote => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.UnkCntNote");
            public static string UnknownEmotion => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.UnknownEmotion");
            public static string UnknownGender => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.UnknownGender");
            public static string UnknownLower => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.UnknownLower");
            public static string Visitors => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Visitors");
            public static string Women => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Women");
            /// <summary>
            /// The three WorkTimeTracking keys follow the same plain, Complete and Light pattern
            /// used by the Title keys above.
            /// </summary>
            public static string WorkTimeTracking => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.WorkTimeTracking");
            public static string WorkTimeTrackingComplete => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.WorkTimeTrackingComplete");
            public static string WorkTimeTrackingLight => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.WorkTimeTrackingLight");
            public static string Young => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Reports.Young");
        }
        /// <summary>
        /// Класс окна установок
        /// </summary>
        public static class SettingsWindowStrings
        {
            // properties
            public static string Accuracy => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Accuracy");
            /// <summary>
            /// SettingsWindowStrings maps to "FaceRecognitionPlugin.SettingsWindow."; several
            /// properties here use different casing or spelling from their key segments, so the
            /// literal, not the name, decides the lookup.
            /// </summary>
            public static string Balance => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Balance");
            public static string CheckingInProgress => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.CheckingInProgress");
            public static string DbIdInvalidMessage => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.DbIdInvalidMessage");
            /// <summary>
            /// DbParams asks for "DBParams", DedicatedDb for "DedicatedBD" and LocalDb for
            /// "LocalBD". Those key texts must stay exactly as written to match the stored entries.
            /// </summary>
            public static string DbParams => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.DBParams");
            public static string DedicatedDb => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.DedicatedBD");
            public static string DefaultSettings => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.DefaultSettings");
            public static string FetchingInfoFromServer => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.FetchingInfoFromServer");
            public static string FromFrame => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.FromFrame");
            public static string IndexationParams => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.IndexationParams");
            /// <summary>
            /// The key segment is "IPadress" while the property is IpAddress; only the literal
            /// reaches the store.
            /// </summary>
            public static string IpAddress => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.IPadress");
            public static string LocalDb => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.LocalBD");
            public static string MaxSize => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.MaxSize");
            public static string MinSize => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.MinSize");
            public static string ModuleNotFound => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.ModuleNotFound");
            public static string Name => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Name");
            public static string NoTimeFilter => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.NoTimeFilter");
            /// <summary>
            /// Ok asks for the uppercase "OK", in the same way as ArchiveLiteStrings.Ok.
            /// </summary>
            public static string Ok => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.OK");
            public static string Pass => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Pass");
            /// <summary>
            /// Percent, Port and Pass are labels only; no number or value is produced or checked
            /// here.
            /// </summary>
            public static string Percent => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Percent");
            public static string Port => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Port");
            public static string RecognitionConfidence => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.RecognitionConfidence");
            public static string RecognParams => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.RecognParams");
            public static string ServerIsNotAvailable => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.ServerIsNotAvailable");
            public static string SetFaceSize => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.SetFaceSize");
            public static string SetInteractive => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.SetInteractive");
            /// <summary>
            /// Speed, Balance and Accuracy are three independent keys. ReportsStrings.Accuracy is a
            /// fourth, separate key under Reports.
            /// </summary>
            public static string Speed => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Speed");
            public static string Success => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Success");
            public static string Title => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.SettingsWindow.Title");
        }
        /// <summary>
        /// Класс визуализатора лиц
        /// </summary>
        public static class VisualiserStrings
        {
            // properties
            public static string AddToCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.AddToCatalog");
            /// <summary>
            /// VisualiserStrings maps to "FaceRecognitionPlugin.Visualiser.", and the class name
            /// uses the same spelling as the key segment.
            /// </summary>
            public static string AutoSelection => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.AutoSelection");
            public static string CacheLoading => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.CacheLoading");
            public static string Cancel => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.Cancel");
            public static string GoToCatalog => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.GoToCatalog");
            public static string GoToReports => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.GoToReports");
            /// <summary>
            /// Error entries here come in message-and-header pairs (License, LoadDb, NnEngine);
            /// GpuErrorHeader has no matching message property in this class.
            /// </summary>
            public static string GpuErrorHeader => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.GpuErrorHeader");
            public static string Header => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.Header");
            public static string LicenseError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.LicenseError");
            public static string LicenseErrorHeader => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.LicenseErrorHeader");
            public static string LoadDbError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.LoadDbError");
            public static string LoadDbErrorHeader => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.LoadDbErrorHeader");
            /// <summary>
            /// NnEngineError and NnEngineErrorHeader ask for keys starting with an uppercase "NN",
            /// unlike the property casing.
            /// </summary>
            public static string NnEngineError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.NNEngineError");
            public static string NnEngineErrorHeader => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.NNEngineErrorHeader");
            public static string OnlyRecognFaces => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.OnlyRecognFaces");
            public static string PanelEnabled => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.PanelEnabled");
            public static string ReplicationError => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.ReplicationError");
            public static string Save => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.Save");
            public static string Settings => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.Settings");
            public static string ShowFaceRects => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.ShowFaceRects");
            public static string ViewerSettings => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.ViewerSettings");
            /// <summary>
            /// ViewMode is the last Visualiser entry. A new entry added to any section needs a
            /// matching key in the store; what GetString returns for a key it lacks is decided by
            /// the store, not here.
            /// </summary>
            public static string ViewMode => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.Visualiser.ViewMode");
        }
        /// <summary>
        /// Класс диалога ожидания
        /// </summary>
        public static class WaitDialogStrings
        {
            // properties
            public static string Label => LocalizationStore.GetInstance().GetString("FaceRecognitionPlugin.WaitDialog.Label");
        }
    }
}
