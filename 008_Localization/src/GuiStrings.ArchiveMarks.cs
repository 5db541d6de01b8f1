/*
 * Supplies the interface texts for the archive mark editor, the mark inserter, the marks viewer,
 * the marks window and the archive search screens. Each text is a static read-only property inside
 * a nested static class of GuiStrings. Every property is an expression body that calls
 * LocalizationStore.Instance() and passes one fixed dotted key to GetText, so these classes store
 * nothing and each read makes a fresh lookup. Each nested class uses a single key prefix, such as
 * GUI.ArchiveSearch for ArchiveSearchStrings. The classes share no state beyond the store they
 * query, and their members can be read in any order.
 */
namespace Localization
{
    public static partial class GuiStrings
    {
        public static partial class ArchiveMarkEditorStrings
        {
            /// <summary>
            /// The getter queries the store again on every access. A caller that reads this
            /// property again gets whatever GetText returns at that moment, while a caller that
            /// saved the string keeps the earlier text.
            /// </summary>
            public static string Priority =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarkEditor.Priority");

            /// <summary>
            /// GetText matches the key as literal text, so the spelling of this string, not the
            /// property name, decides which entry is requested. Renaming the property leaves the
            /// lookup unchanged.
            /// </summary>
            public static string TemplateMarkName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarkEditor.TemplateMarkName");

            /// <summary>
            /// Behaviour for a key the store cannot resolve belongs to GetText, not to this class,
            /// so no null check or fallback text is applied here.
            /// </summary>
            public static string WithoutCategory =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarkEditor.WithoutCategory");

            /// <summary>
            /// ZeroPriority and Priority above are separate keys, so changing one text does not
            /// change the other.
            /// </summary>
            public static string ZeroPriority =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarkEditor.ZeroPriority");
        }

        /// <summary>
        /// Переводы слов и фраз, используемых в модуле архива.
        /// </summary>
        public static class MarkInserterStrings
        {
            /// <summary>
            /// The keys in MarkInserterStrings use the GUI.ArchiveMarkInserter prefix, which does
            /// not follow the class name word for word. Renaming the class leaves these lookups
            /// unaffected.
            /// </summary>
            public static string EnterMarkName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarkInserter.EnterMarkName");

            /// <summary>
            /// MarksWindowStrings also has a WindowTitle, under the GUI.ArchiveMarksWindow prefix.
            /// The two titles are looked up independently and can hold different texts.
            /// </summary>
            public static string WindowTitle =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarkInserter.WindowTitle");
        }

        /// <summary>
        /// Переводы слов и фраз, используемых в модуле архива.
        /// </summary>
        public static class MarksViewerStrings
        {
            /// <summary>
            /// In MarksViewerStrings the last segment of every key equals its property name, for
            /// example AdditionalSearchCameras reads
            /// GUI.ArchiveMarksViewer.AdditionalSearchCameras. A new property here needs a key the
            /// store can resolve.
            /// </summary>
            public static string AdditionalSearchCameras =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.AdditionalSearchCameras");

            public static string AdditionalSearchCategories =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.AdditionalSearchCategories");

            /// <summary>
            /// ApplyFilterButton and CancelFilterButton are separate lookups, so either button
            /// label can change without affecting the other.
            /// </summary>
            public static string ApplyFilterButton =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.ApplyFilterButton");

            public static string CancelFilterButton =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.CancelFilterButton");

            public static string CategoryName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.CategoryName");

            /// <summary>
            /// The key spells Category in the singular, while ChannelsSearchDefaultText below uses
            /// Channels in the plural. The literal must be kept exactly as written for the lookup
            /// to hit the same entry.
            /// </summary>
            public static string CategorySearchDefaultText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.CategorySearchDefaultText");

            public static string CategoryTreeHeader =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.CategoryTreeHeader");

            /// <summary>
            /// This ChannelName reads GUI.ArchiveMarksViewer.ChannelName, while
            /// MarksWindowStrings.ChannelName reads GUI.ArchiveMarksWindow.ChannelName. Code that
            /// names the wrong nested class gets the other screen's text without any error.
            /// </summary>
            public static string ChannelName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.ChannelName");

            public static string ChannelsSearchDefaultText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.ChannelsSearchDefaultText");

            public static string ChannelsTreeHeader =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.ChannelsTreeHeader");

            /// <summary>
            /// GoToArchive is an ordinary lookup like the rest. The navigation it labels is not
            /// handled in this class.
            /// </summary>
            public static string GoToArchive =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.GoToArchive");

            public static string IsUseBackwardOrder =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.IsUseBackwardOrder");

            /// <summary>
            /// MarkDate, MarkDateTime and MarkTime are three independent keys. The combined text is
            /// not built from the other two, and editing one leaves the others as they are.
            /// </summary>
            public static string MarkDate =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.MarkDate");

            public static string MarkDateTime =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.MarkDateTime");

            public static string MarkInfo =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.MarkInfo");

            public static string MarkName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.MarkName");

            public static string MarkTime =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.MarkTime");

            /// <summary>
            /// NoArchiveMarkPreview is fetched the same way as the labels around it. This class
            /// does not decide when the text is shown.
            /// </summary>
            public static string NoArchiveMarkPreview =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.NoArchiveMarkPreview");

            /// <summary>
            /// PriorityName here and Priority in ArchiveMarkEditorStrings use different prefixes
            /// and different final segments, so they are two entries in the store.
            /// </summary>
            public static string PriorityName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.PriorityName");

            public static string PriorityTreeHeader =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.PriorityTreeHeader");

            public static string TimeSelectorHeader =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.TimeSelectorHeader");

            /// <summary>
            /// Title ends the viewer group. It keeps no cached copy either, so reading it
            /// repeatedly, for example inside a loop, repeats the store lookup each time.
            /// </summary>
            public static string Title =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksViewer.Title");
        }

        /// <summary>
        /// Переводы слов и фраз, используемых в модуле архива.
        /// </summary>
        public static class MarksWindowStrings
        {
            /// <summary>
            /// Тревога.
            /// </summary>
            public static string Alarm =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.Alarm");

            /// <summary>
            /// Канал.
            /// </summary>
            public static string ChannelName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.ChannelName");

            /// <summary>
            /// Название события.
            /// </summary>
            public static string EventName =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.EventName");

            /// <summary>
            /// Время события.
            /// </summary>
            public static string EventTime =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.EventTime");

            /// <summary>
            /// Нет.
            /// </summary>
            public static string No =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.No");

            /// <summary>
            /// Открыть в архиве.
            /// </summary>
            public static string OpenInArchive =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.OpenInArchive");

            /// <summary>
            /// Поиск...
            /// </summary>
            public static string Searching =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.Searching");

            /// <summary>
            /// Результаты отбора.
            /// </summary>
            public static string SearchResults =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.SearchResults");

            /// <summary>
            /// Название окна отбора.
            /// </summary>
            public static string WindowTitle =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.WindowTitle");

            /// <summary>
            /// Да.
            /// </summary>
            public static string Yes =>
                LocalizationStore.Instance().GetText("GUI.ArchiveMarksWindow.Yes");
        }

        /// <summary>
        /// Переводы слов и фраз, используемых в модуле архива.
        /// </summary>
        public static partial class ArchiveSearchStrings
        {
            /// <summary>
            /// Добавить.
            /// </summary>
            public static string AddLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Add");

            /// <summary>
            /// Все каналы.
            /// </summary>
            public static string AllChannelsOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AllChannels");

            /// <summary>
            /// Любые каналы.
            /// </summary>
            public static string AnyChannelsOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AnyChannels");

            /// <summary>
            /// The key ends in AnyClassName, without the Label suffix. In ArchiveSearchStrings the
            /// last key segment often drops the Label, Option or Text suffix of the property name,
            /// for example AddLabel reads GUI.ArchiveSearch.Add, so the literal is what decides the
            /// lookup.
            /// </summary>
            public static string AnyClassNameLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AnyClassName");

            /// <summary>
            /// Искать любые объекты.
            /// </summary>
            public static string AnyObjectSearchLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AnyObjectSearch");

            /// <summary>
            /// This key keeps the Hint suffix, GUI.ArchiveSearch.AnyObjectSearchHint, while the
            /// Label variant above drops its suffix. A rename based on the property suffix would
            /// not map onto the keys the same way in both cases.
            /// </summary>
            public static string AnyObjectSearchHint =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AnyObjectSearchHint");

            /// <summary>
            /// Любой размер.
            /// </summary>
            public static string AnySizeOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AnySize");

            /// <summary>
            ///Автомобиль. 
            /// </summary>
            public static string AutoPlateClassNameLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.AutoPlateClassName");

            /// <summary>
            /// Оба одновременно.
            /// </summary>
            public static string BothOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Both");

            /// <summary>
            /// По цветам.
            /// </summary>
            public static string ByColorsOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ByColors");

            /// <summary>
            /// CarSearchLabel and CarSearchHint below follow the same pair pattern as
            /// AnyObjectSearch. The label key drops Label, and the hint key keeps Hint.
            /// </summary>
            public static string CarSearchLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CarSearch");

            public static string CarSearchHint =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CarSearchHint");

            /// <summary>
            /// ChannelsLabel reads GUI.ArchiveSearch.Channels, and HeaderChannelsText reads
            /// GUI.ArchiveSearch.HeaderChannels. These are two separate entries, not one text
            /// shared by two properties.
            /// </summary>
            public static string ChannelsLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Channels");

            /// <summary>
            /// Сбросить фильтр.
            /// </summary>
            public static string ClearFilterButton =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ClearFilter");

            /// <summary>
            /// Закрыть.
            /// </summary>
            public static string CloseButtonText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CloseButton");

            /// <summary>
            /// Применять цветовой фильтр.
            /// </summary>
            public static string ColorUseOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ColorUse");

            /// <summary>
            /// Не применяйте цветовой фильтр.
            /// </summary>
            public static string ColorUseNotOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ColorUseNot");

            /// <summary>
            /// Объединять индексаторный поиск с прочими.
            /// </summary>
            public static string CombineIndexatorSearchOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CombineIndexatorSearch");

            /// <summary>
            /// CrossCamOffOption and CrossCamOnOption are separate keys beside CrossCamTitle, so
            /// each of the two states has its own text.
            /// </summary>
            public static string CrossCamOffOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CrossCamOff");

            public static string CrossCamOnOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CrossCamOn");

            /// <summary>
            /// Кросскамеры.
            /// </summary>
            public static string CrossCamTitle =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.CrossCamTitle");

            /// <summary>
            /// DeactivateButtonText reads the key DeactivateButton. Like CloseButtonText it keeps
            /// Button in the key and drops only the Text suffix.
            /// </summary>
            public static string DeactivateButtonText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.DeactivateButton");

            /// <summary>
            /// В выбранном архиве интересующих данных нет.
            /// </summary>
            public static string EmptyResultText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.EmptyResult");

            /// <summary>
            /// Искать события.
            /// </summary>
            public static string EventsLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Events");

            /// <summary>
            /// FaceOnOption reads GUI.ArchiveSearch.FaceOn, which is a different key from
            /// FaceSearchOn below. The two texts are independent even though both names mention
            /// faces and the on state.
            /// </summary>
            public static string FaceOnOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FaceOn");

            /// <summary>
            /// FaceSearchOffOption and FaceSearchOnOption form an off and on pair, and
            /// FaceUseOption and FaceUseNotOption form a second pair. All four keys differ, so no
            /// entry is reused between the pairs.
            /// </summary>
            public static string FaceSearchOffOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FaceSearchOff");

            public static string FaceSearchOnOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FaceSearchOn");

            public static string FaceUseOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FaceUse");

            /// <summary>
            /// The UseNot key pattern recurs for Color, Line, Position and Proportion. Each of
            /// these has its own key under the same prefix.
            /// </summary>
            public static string FaceUseNotOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FaceUseNot");

            /// <summary>
            /// FirstOption reads the bare key First. SecondOption further down reads Second, and
            /// together they make the pair of ordinal option texts.
            /// </summary>
            public static string FirstOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.First");

            /// <summary>
            /// Из файла.
            /// </summary>
            public static string FromFileOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FromFile");

            /// <summary>
            /// Из паттерна.
            /// </summary>
            public static string FromPatternOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FromPattern");

            /// <summary>
            /// Из паттернов.
            /// </summary>
            public static string FromPatternsOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.FromPatterns");

            /// <summary>
            /// Голова.
            /// </summary>
            public static string HeadClusterLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HeadCluster");

            /// <summary>
            /// Каналы.
            /// </summary>
            public static string HeaderChannelsText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HeaderChannels");

            /// <summary>
            /// Уточнение времени.
            /// </summary>
            public static string HeaderTimeText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HeaderTime");

            /// <summary>
            /// Высота.
            /// </summary>
            public static string HeightLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Height");

            /// <summary>
            /// HelpSpeedOption, HighSpeedOption, LowSpeedOption and NormalSpeedOption each read
            /// their own Speed key. The properties are not declared together, but all four share
            /// the GUI.ArchiveSearch prefix.
            /// </summary>
            public static string HelpSpeedOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HelpSpeed");

            public static string HighSpeedOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HighSpeed");

            /// <summary>
            /// Человек.
            /// </summary>
            public static string HumanClassNameLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HumanClassName");

            /// <summary>
            /// HumanSearchLabel and HumanSearchHint repeat the label and hint key pattern used for
            /// cars and any objects. HumanClassNameLabel above is a separate key, HumanClassName.
            /// </summary>
            public static string HumanSearchLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HumanSearch");

            public static string HumanSearchHint =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.HumanSearchHint");

            /// <summary>
            /// IndexatorOffOption is a separate lookup from IndexatorTitle and
            /// CombineIndexatorSearchOption. Each text can be edited on its own.
            /// </summary>
            public static string IndexatorOffOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.IndexatorOff");

            /// <summary>
            /// Индексатор.
            /// </summary>
            public static string IndexatorTitle =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.IndexatorTitle");

            /// <summary>
            /// InteractiveSearchLabel reads the key InteractiveSearch. As with most labels here,
            /// the Label suffix is absent from the key.
            /// </summary>
            public static string InteractiveSearchLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.InteractiveSearch");

            /// <summary>
            /// Ноги.
            /// </summary>
            public static string LegsClusterLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.LegsCluster");

            /// <summary>
            /// Линия отсчёта: не учитывать пересечение с линией.
            /// </summary>
            public static string LineCrossOffOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.LineCrossOff");

            /// <summary>
            /// Линия отсчёта: учитывать пересечение с линией.
            /// </summary>
            public static string LineCrossOnOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.LineCrossOn");

            /// <summary>
            /// Линия отсчёта.
            /// </summary>
            public static string LineUseOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.LineUse");

            /// <summary>
            /// LineUseNotOption pairs with LineUseOption above. The crossing texts LineCrossOff and
            /// LineCrossOn are a separate pair with their own keys.
            /// </summary>
            public static string LineUseNotOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.LineUseNot");

            /// <summary>
            /// Загрузить.
            /// </summary>
            public static string LoadButtonText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Load");

            /// <summary>
            /// LowSpeedOption belongs with the other Speed keys, even though it is declared apart
            /// from them.
            /// </summary>
            public static string LowSpeedOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.LowSpeed");

            /// <summary>
            /// Другие объекты.
            /// </summary>
            public static string MiscClassNameLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.MiscClassName");

            /// <summary>
            /// The final key segment is spelled differently from the property name. GetText
            /// receives exactly the literal shown, so renaming the property does not change the
            /// lookup, while editing the literal does.
            /// </summary>
            public static string MotionLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Mothion");

            /// <summary>
            /// Нет.
            /// </summary>
            public static string NoOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.No");

            /// <summary>
            /// Нормальная скорость.
            /// </summary>
            public static string NormalSpeedOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.NormalSpeed");

            /// <summary>
            /// Объекты: 
            /// </summary>
            public static string ObjectsLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Objs");

            /// <summary>
            /// Объект: 
            /// </summary>
            public static string Objects2Label =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Objs2");

            /// <summary>
            /// PatternsCountLabel and PatternsCountPatternLabel read PatternsCount and
            /// PatternsCountPattern. The shorter key is not a prefix lookup for the longer one,
            /// because each is matched as a whole string.
            /// </summary>
            public static string PatternsCountLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PatternsCount");

            /// <summary>
            /// Паттерн: 
            /// </summary>
            public static string PatternsCountPatternLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PatternsCountPattern");

            /// <summary>
            /// Люди.
            /// </summary>
            public static string PeopleLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.People");

            /// <summary>
            /// Контур объекта: не учитывать положение.
            /// </summary>
            public static string PositionOffOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PositionOff");

            /// <summary>
            /// PositionOnOption and PositionOffOption are one pair. PositionUseOption and
            /// PositionUseNotOption are a second, independent pair under the same prefix.
            /// </summary>
            public static string PositionOnOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PositionOn");

            /// <summary>
            /// Положение объекта.
            /// </summary>
            public static string PositionTitle =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PositionTitle");

            /// <summary>
            /// Применять фильтр по положению объекта на экране.
            /// </summary>
            public static string PositionUseOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PositionUse");

            /// <summary>
            /// Не применяйте фильтр по положению объекта на экране.
            /// </summary>
            public static string PositionUseNotOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.PositionUseNot");

            /// <summary>
            /// Любое.
            /// </summary>
            public static string ProportionAnyOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionAny");

            /// <summary>
            /// The key segment ProportionHorisontal is spelled differently from the property name.
            /// The literal is what the store is asked for, so it must stay as written.
            /// </summary>
            public static string ProportionHorizontalOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionHorisontal");

            /// <summary>
            /// ProportionSquareOption reads ProportionSquare. Its name and key match apart from the
            /// dropped Option suffix.
            /// </summary>
            public static string ProportionSquareOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionSquare");

            /// <summary>
            /// Пропорции лица.
            /// </summary>
            public static string ProportionTitle =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionTitle");

            /// <summary>
            /// Применять фильтр по пропорциям лица.
            /// </summary>
            public static string ProportionUseOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionUse");

            /// <summary>
            /// Не фильтруйте по пропорциям лица.
            /// </summary>
            public static string ProportionUseNotOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionUseNot");

            /// <summary>
            /// The key shortens the property name to ProportionVert. Any search by the full word
            /// Vertical finds the property but not its key.
            /// </summary>
            public static string ProportionVerticalOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.ProportionVert");

            /// <summary>
            /// Текущий индекс был изменён, но не сохранён. Сохранить изменения?
            /// </summary>
            public static string SaveChangesQuestion =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.SaveChangesQuestion");

            /// <summary>
            /// Сохранить индекс.
            /// </summary>
            public static string SaveIndexButton =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.SaveIndex");

            /// <summary>
            /// SecondOption pairs with FirstOption, and both read bare ordinal keys.
            /// </summary>
            public static string SecondOption =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.Second");

            public static string SelfSearchLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.SelfSearch");

            /// <summary>
            /// SettingsDoNotUseText reads the key SettingsDoesntUse, which is worded differently
            /// from the property name. The literal decides the lookup.
            /// </summary>
            public static string SettingsDoNotUseText =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.SettingsDoesntUse");

            /// <summary>
            /// SizePatternLabel is the last entry. Like every property in this document, it makes
            /// one GetText call per read with a fixed key and adds no state of its own.
            /// </summary>
            public static string SizePatternLabel =>
                LocalizationStore.Instance().GetText("GUI.ArchiveSearch.SizePattern");
        }
    }
}
