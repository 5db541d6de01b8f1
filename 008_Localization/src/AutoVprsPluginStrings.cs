using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.XPath;



namespace Localization
{
    /// <summary>
    /// Every member here is a method, not a cached field or property, so each call asks
    /// LocalizationStore.GetInstance() for the text again. A caller that keeps the returned string
    /// keeps the text of the language that was current at that moment; to follow a language change,
    /// call the method again. Each key is a dotted path that always starts with "AutoVPRSPlugin.",
    /// and the nested class a method sits in matches the middle segment of its key. The key strings
    /// are the only link to the stored texts. Renaming a method is harmless, but editing a key
    /// literal changes which entry is read. Several method names differ in spelling from their
    /// keys, and the key literal is the one that must match the store.
    /// </summary>
    public static class AutoVprsPluginStrings
    {
        #region Имена ресурсов

		/// <summary>
        /// Поисковые критерии
        /// </summary>
        public static string ArchTab() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchTab");

		/// <summary>
        /// AutoMarshalFullPluginName
        /// </summary>
        public static string AutomarshalFullPluginName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalFullPluginName");

		/// <summary>
        /// AutoVPRSPlugin.AutomarshalPluginName
        /// </summary>
        public static string AutomarshalPluginName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginName");

		/// <summary>
        /// Использовать
        /// </summary>
        public static string AutoUse() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutoUse");

		/// <summary>
        /// Не использовать
        /// </summary>
        public static string AutoUseNot() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutoUseNot");

		/// <summary>
        /// Подсчёт в реальном времени
        /// </summary>
        public static string CtTab() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CtTab");

		/// <summary>
        /// Экспорт
        /// </summary>
        public static string ExportTab() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportTab");

		/// <summary>
        /// Фильтрация
        /// </summary>
        public static string Filter() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Filter");

		/// <summary>
        /// Фильтрация выключена
        /// </summary>
        public static string FilterStatusOff() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.FilterStatusOff");

		/// <summary>
        /// ФИЛЬТРАЦИЯ ВКЛЮЧЕНА
        /// </summary>
        public static string FilterStatusOn() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.FilterStatusOn");

        /// <summary>
        /// This method and Header in the nested classes share the short name "Header" but read
        /// different keys. Each is reached only through its own class, so this one reads
        /// "AutoVPRSPlugin.Header" and never a nested class's header.
        /// </summary>
        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Header");

		/// <summary>
        /// Использование недопустимых символов
        /// </summary>
        public static string IllegalSymbols() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.IllegalSymbols");

		/// <summary>
        /// Модуль Интеллектуальный анализ дорожной обстановки
        /// </summary>
        public static string Name() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Name");

		/// <summary>
        /// Не определено значение пути
        /// </summary>
        public static string NullablePath() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.NullablePath");

		/// <summary>
        /// Выход за границы индексатора
        /// </summary>
        public static string OutOfRangeError() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.OutOfRangeError");

		/// <summary>
        /// Переполнение индексатора
        /// </summary>
        public static string OverflowError() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.OverflowError");

		/// <summary>
        /// Реального времени
        /// </summary>
        public static string RtTab() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.RtTab");

		/// <summary>
        /// На сервере идёт экспорт...
        /// </summary>
        public static string TextWaitDialogWindow() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.TextWaitDialogWindow");

		/// <summary>
        /// Использованы недопустимые символы
        /// </summary>
        public static string UnacceptableSymbolsError() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.UnacceptableSymbolsError");

		/// <summary>
        /// Модуль Видеоаналитики
        /// </summary>
        public static string CalvaraFullPluginName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CalvaraFullPluginName");

		/// <summary>
        /// Видеоаналитика
        /// </summary>
        public static string CalvaraPluginName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CalvaraPluginName");

		/// <summary>
		/// Texts for the event archive screen, all under "AutoVPRSPlugin.Archive.". BRefresh,
		/// Direction, Export, Groups, Header and Lfp also exist in other nested classes with the
		/// same method names. Each one reads its own key, so changing the text of one screen leaves
		/// the others untouched.
		/// </summary>
		public static class ArchiveStrings
        {

			/// <summary>
	        /// обновление страницы
	        /// </summary>
	        public static string BRefresh() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.BRefresh");

			/// <summary>
	        /// Цвет машины
	        /// </summary>
	        public static string CarColor() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.CarColor");

			/// <summary>
	        /// Номер автомобиля
	        /// </summary>
	        public static string CarPlateText() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.CarPlateText");

			/// <summary>
	        /// Канал
	        /// </summary>
	        public static string ChannelName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.ChannelName");

			/// <summary>
	        /// Направление
	        /// </summary>
	        public static string Direction() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.Direction");

			/// <summary>
	        /// Сообщение об ошибке
	        /// </summary>
	        public static string ErrorMsg() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.ErrorMsg");

			/// <summary>
	        /// Экспорт
	        /// </summary>
	        public static string Export() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.Export");

			/// <summary>
	        /// Формат номера
	        /// </summary>
	        public static string FormatPlate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.FormatPlate");

			/// <summary>
	        /// Группы
	        /// </summary>
	        public static string Groups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.Groups");

			/// <summary>
	        /// Архива событий
	        /// </summary>
	        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.Header");

			/// <summary>
	        /// Изображение
	        /// </summary>
	        public static string Lfp() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.Lfp");

			/// <summary>
	        /// Дата/Время события
	        /// </summary>
	        public static string LocalPlateTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Archive.LocalPlateTime");
		}
		/// <summary>
		/// Texts for the archive search criteria, all under "AutoVPRSPlugin.ArchiveSearch.".
		/// Direction and Groups here read keys separate from Archive.Direction and Archive.Groups,
		/// although the summaries show the same wording.
		/// </summary>
		public static class ArchiveSearchStrings
        {

			/// <summary>
	        /// Об автомобиле
	        /// </summary>
	        public static string AboutAuto() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.AboutAuto");

			/// <summary>
	        /// О человеке
	        /// </summary>
	        public static string AboutPerson() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.AboutPerson");

			/// <summary>
	        /// Дополнительная информация
	        /// </summary>
	        public static string Additional() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Additional");

			/// <summary>
	        /// Марка
	        /// </summary>
	        public static string Brand() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Brand");

			/// <summary>
	        /// Цвет
	        /// </summary>
	        public static string Color() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Color");

			/// <summary>
	        /// Направление
	        /// </summary>
	        public static string Direction() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Direction");

			/// <summary>
	        /// Имя
	        /// </summary>
	        public static string FirstName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.FirstName");

			/// <summary>
	        /// Группы
	        /// </summary>
	        public static string Groups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Groups");

			/// <summary>
	        /// Фамилия
	        /// </summary>
	        public static string LastName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.LastName");

			/// <summary>
	        /// Отчество
	        /// </summary>
	        public static string Patronymic() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Patronymic");

			/// <summary>
	        /// ГРЗ
	        /// </summary>
	        public static string Plate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.Plate");

			/// <summary>
	        /// Название фильтра
	        /// </summary>
	        public static string SearchFilterName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ArchiveSearch.SearchFilterName");
		}
		/// <summary>
		/// Texts for the recognition settings screen, all under
		/// "AutoVPRSPlugin.AutomarshalPluginSettings.". The Min and Max size, width and height
		/// pairs each read their own key. Swapping two literals would swap the labels without any
		/// error at build time.
		/// </summary>
		public static class AutomarshalPluginSettingsStrings
        {

			/// <summary>
	        /// Быстрый режим распознавания
	        /// </summary>
	        public static string FastMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.FastMode");

			/// <summary>
	        /// Максимальная высота номерного знака
	        /// </summary>
	        public static string MaxPlateHeight() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.MaxPlateHeight");

			/// <summary>
	        /// Максимальный размер номерного знака
	        /// </summary>
	        public static string MaxPlateSize() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.MaxPlateSize");

			/// <summary>
	        /// Максимальная ширина номерного знака
	        /// </summary>
	        public static string MaxPlateWidth() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.MaxPlateWidth");

			/// <summary>
	        /// Минимальная высота номерного знака
	        /// </summary>
	        public static string MinPlateHeight() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.MinPlateHeight");

			/// <summary>
	        /// Минимальный размер номерного знака
	        /// </summary>
	        public static string MinPlateSize() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.MinPlateSize");

			/// <summary>
	        /// Минимальная ширина номерного знака
	        /// </summary>
	        public static string MinPlateWidth() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.MinPlateWidth");

			/// <summary>
	        /// Режим без распознанных событий
	        /// </summary>
	        public static string NotDetectedMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.NotDetectedMode");

			/// <summary>
	        /// Режим парковки
	        /// </summary>
	        public static string ParkingMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.ParkingMode");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.AutomarshalPluginSettings.SearchZone" in the same way as its
	        /// neighbours.
	        /// </summary>
	        public static string SearchZone() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.SearchZone");

			/// <summary>
	        /// Имя файла с настройками
	        /// </summary>
	        public static string SettingsFileName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.SettingsFileName");

			/// <summary>
	        /// Настройка
	        /// </summary>
	        public static string Setup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.Setup");

			/// <summary>
	        /// Размеры и зоны
	        /// </summary>
	        public static string SizesAndZones() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.AutomarshalPluginSettings.SizesAndZones");
		}
		/// <summary>
		/// Texts for the vehicle catalogue, all under "AutoVPRSPlugin.CarCatalog.". Keys here
		/// follow their stored spelling, not the method name. PlateNumber reads
		/// "CarCatalog.PLateNumber" with a capital L, and the keys for ErorrTheSameGroupName,
		/// ErorrTheSamePlate and ImportFileAccessErrore keep those spellings too. Changing a
		/// literal to match its method name would point it at a different key. Some summaries show
		/// a literal \n, which suggests the stored text may hold a line break that the caller's
		/// control has to display.
		/// </summary>
		public static class CarCatalogStrings
        {

			/// <summary>
	        /// Добавить
	        /// </summary>
	        public static string Add() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Add");

			/// <summary>
	        /// Добавить группу
	        /// </summary>
	        public static string AddGroup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.AddGroup");

			/// <summary>
	        /// Дополнительная информация
	        /// </summary>
	        public static string AdditionalInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.AdditionalInfo");

			/// <summary>
	        /// Добавить запись в каталог
	        /// </summary>
	        public static string AddRecordToCatalog() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.AddRecordToCatalog");

			/// <summary>
	        /// Построить сводный отчет
	        /// </summary>
	        public static string BuildReport() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.BuildReport");

			/// <summary>
	        /// Отмена/Вернуть
	        /// </summary>
	        public static string Cancel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Cancel");

			/// <summary>
	        /// Редактирование карточки
	        /// </summary>
	        public static string CardEditing() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.CardEditing");

			/// <summary>
	        /// Каталог "Черный список"
	        /// </summary>
	        public static string CatalogHeader() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.CatalogHeader");

			/// <summary>
	        /// Каталог "АвтоРаспознавание"
	        /// </summary>
	        public static string CatalogHeaderAutoMarshal() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.CatalogHeaderAutoMarshal");

			/// <summary>
	        /// Каталог "Видеоаналитика"
	        /// </summary>
	        public static string CatalogHeaderCalvara() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.CatalogHeaderCalvara");

			/// <summary>
	        /// Сбросить фильтры
	        /// </summary>
	        public static string ClearFilters() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ClearFilters");

			/// <summary>
	        /// Цвет
	        /// </summary>
	        public static string Color() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Color");

			/// <summary>
	        /// Удаление записи
	        /// </summary>
	        public static string DeleteRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.DeleteRecord");

			/// <summary>
	        /// Изменить группу
	        /// </summary>
	        public static string EditGroup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.EditGroup");

			/// <summary>
	        /// Блокировка открытия
	        /// </summary>
	        public static string EditGroupOpen() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.EditGroupOpen");

			/// <summary>
	        /// Редактирование групп
	        /// </summary>
	        public static string EditGroups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.EditGroups");

			/// <summary>
	        /// Редактировать
	        /// </summary>
	        public static string EditRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.EditRecord");

			/// <summary>
	        /// Группа с таким именем уже существует.\nСохранение невозможно.
	        /// </summary>
	        public static string ErorrTheSameGroupName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ErorrTheSameGroupName");

			/// <summary>
	        /// Объект с таким номером уже существует в этом каталоге. Сохранение невозможно.
	        /// </summary>
	        public static string ErorrTheSamePlate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ErorrTheSamePlate");

			/// <summary>
	        /// Экспорт
	        /// </summary>
	        public static string Export() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Export");

			/// <summary>
	        /// Ошибка экспорта
	        /// </summary>
	        public static string ExportErrorMsg() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ExportErrorMsg");

			/// <summary>
	        /// Указанный файл уже используется другим приложением
	        /// \nНевозможно его перезаписать
	        /// </summary>
	        public static string ExportFileAccessErrorMsg() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ExportFileAccessErrorMsg");

			/// <summary>
	        /// Каталог транспортных средств
	        /// </summary>
	        public static string ExportFilePrefix() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ExportFilePrefix");

			/// <summary>
	        /// Экспорт закончен :)
	        /// </summary>
	        public static string ExportSuccess() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ExportSuccess");

			/// <summary>
	        /// Фильтр
	        /// </summary>
	        public static string Filter() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Filter");

			/// <summary>
	        /// Фильтры
	        /// </summary>
	        public static string Filters() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Filters");

			/// <summary>
	        /// ФИО
	        /// </summary>
	        public static string FullName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.FullName");

			/// <summary>
	        /// Внутренний барьер
	        /// </summary>
	        public static string GroupBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.GroupBarrier");

			/// <summary>
	        /// Перехват нового события
	        /// </summary>
	        public static string GroupIntercept() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.GroupIntercept");

			/// <summary>
	        /// Группы
	        /// </summary>
	        public static string Groups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Groups");

			/// <summary>
	        /// Редактирование групп
	        /// </summary>
	        public static string GroupsEditing() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.GroupsEditing");

			/// <summary>
	        /// Доверенная группа
	        /// </summary>
	        public static string GroupTrusted() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.GroupTrusted");

			/// <summary>
	        /// Импорт
	        /// </summary>
	        public static string Import() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Import");

			/// <summary>
	        /// Ошибка Импорта
	        /// </summary>
	        public static string ImportErrorMsg() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ImportErrorMsg");

			/// <summary>
	        /// Указанный файл уже используется другим приложением
	        /// Невозможно его перезаписать
	        /// </summary>
	        public static string ImportFileAccessErrore() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ImportFileAccessErrore");

			/// <summary>
	        /// Импорт завершен
	        /// </summary>
	        public static string ImportSuccess() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.ImportSuccess");

			/// <summary>
	        /// Перехват
	        /// </summary>
	        public static string Intercept() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Intercept");

			/// <summary>
	        /// Перехват от 
	        /// </summary>
	        public static string InterceptEdit() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.InterceptEdit");

			/// <summary>
	        /// Фамилия
	        /// </summary>
	        public static string LastName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.LastName");

			/// <summary>
	        /// Загрузка карточки
	        /// </summary>
	        public static string Loading() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Loading");

			/// <summary>
	        /// Модель
	        /// </summary>
	        public static string Model() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Model");

			/// <summary>
	        /// Имя
	        /// </summary>
	        public static string Name() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Name");

			/// <summary>
	        /// Название группы:
	        /// </summary>
	        public static string NameGroupEdit() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.NameGroupEdit");

			/// <summary>
	        /// Название группы
	        /// </summary>
	        public static string NameOfGroup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.NameOfGroup");

			/// <summary>
	        /// Автоматическое открытие шлагбаума
	        /// </summary>
	        public static string OpenBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.OpenBarrier");

			/// <summary>
	        /// Блокировка открытия
	        /// </summary>
	        public static string OpenBarrierEdit() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.OpenBarrierEdit");

			/// <summary>
	        /// Отчество
	        /// </summary>
	        public static string Patronymic() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Patronymic");

			/// <summary>
	        /// Номер автомобиля
	        /// </summary>
	        public static string Plate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Plate");

			/// <summary>
	        /// Номер 
	        /// </summary>
	        public static string PlateNumber() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.PLateNumber");

			/// <summary>
	        /// Удалить запись
	        /// </summary>
	        public static string RemoveRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.RemoveRecord");

			/// <summary>
	        /// Сохранить
	        /// </summary>
	        public static string Save() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Save");

			/// <summary>
	        /// Найти
	        /// </summary>
	        public static string Search() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Search");

			/// <summary>
	        /// Вы уверены, что хотите безвозвратно удалить каталог?
	        /// </summary>
	        public static string SureRemoveCatalog() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.SureRemoveCatalog");

			/// <summary>
	        /// Вы уверены, что хотите  полностью очистить каталог?
	        /// </summary>
	        public static string SureRemoveCatalogAll() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.SureRemoveCatalogAll");

			/// <summary>
	        /// Вы уверены, что хотите безвозвратно удалить группу?
	        /// </summary>
	        public static string SureRemoveGroup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.SureRemoveGroup");

			/// <summary>
	        /// Ожилайне...
	        /// </summary>
	        public static string Wait() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.CarCatalog.Wait");
		}
		/// <summary>
		/// Texts for the generic catalogue screen, all under "AutoVPRSPlugin.Catalog.". These keys
		/// are separate from the CarCatalog ones. For example, Catalog.ImportFileAccessErrore and
		/// CarCatalog.ImportFileAccessErrore are two entries, and editing one does not change the
		/// other.
		/// </summary>
		public static class CatalogStrings
        {

			/// <summary>
	        /// Дополнительная информация
	        /// </summary>
	        public static string AdditionalInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.AdditionalInfo");

			/// <summary>
	        /// Добавить
	        /// </summary>
	        public static string BAddRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.BAddRecord");

			/// <summary>
	        /// Удалить
	        /// </summary>
	        public static string BDelRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.BDelRecord");

			/// <summary>
	        /// Обновить
	        /// </summary>
	        public static string BRefresh() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.BRefresh");

			/// <summary>
	        /// Номер
	        /// </summary>
	        public static string CarPlateText() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.CarPlateText");

			/// <summary>
	        /// Каталог "Ошибки"
	        /// </summary>
	        public static string ErrorCatalog() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.ErrorCatalog");

			/// <summary>
	        /// Фильтры
	        /// </summary>
	        public static string Filters() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.Filters");

			/// <summary>
	        /// Группы
	        /// </summary>
	        public static string Groups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.Groups");

			/// <summary>
	        /// Импортировать
	        /// </summary>
	        public static string ImportButton() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.ImportButton");

			/// <summary>
	        /// Ошибка импорта данных
	        /// </summary>
	        public static string ImportFail() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.ImportFail");

			/// <summary>
	        /// Файл
	        /// </summary>
	        public static string ImportFile() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.ImportFile");

			/// <summary>
	        /// Указанный файл уже используется другим приложением
	        /// Невозможно его перезаписать
	        /// </summary>
	        public static string ImportFileAccessErrore() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.ImportFileAccessErrore");

			/// <summary>
	        /// Импорт успешно завершён
	        /// </summary>
	        public static string ImportSuccess() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.ImportSuccess");

			/// <summary>
	        /// Формат в файле импорта не соответствует формату данных модуля
	        /// </summary>
	        public static string IncorrectFormat() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.IncorrectFormat");

			/// <summary>
	        /// Изображение
	        /// </summary>
	        public static string Lfp() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.Lfp");

			/// <summary>
	        /// Модель
	        /// </summary>
	        public static string Model() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Catalog.Model");
		}
		/// <summary>
		/// Texts for the shared dialog window, all under "AutoVPRSPlugin.DialogWindow.". BCancel
		/// here reads a different key from ExportControlMain.BCancel and GroupManagment.BCancel.
		/// </summary>
		public static class DialogWindowStrings
        {

			/// <summary>
	        /// Отмена
	        /// </summary>
	        public static string BCancel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.DialogWindow.BCancel");

			/// <summary>
	        /// Выбрать
	        /// </summary>
	        public static string BSelect() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.DialogWindow.BSelect");

			/// <summary>
	        /// Сообщение
	        /// </summary>
	        public static string LMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.DialogWindow.LMessage");

			/// <summary>
	        /// Заголовок
	        /// </summary>
	        public static string Title() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.DialogWindow.Title");
		}
		/// <summary>
		/// Display texts for direction and mode values, read from keys under
		/// "AutoVPRSPlugin.Enums.". The segment is plural "Enums" while the class name is singular,
		/// so a new key added here needs the plural segment. These methods only return text, and
		/// nothing in this class maps an enum value to one of them.
		/// </summary>
		public static class EnumStrings
        {

			/// <summary>
	        /// На въезде
	        /// </summary>
	        public static string In() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Enums.In");

			/// <summary>
	        /// На выезде
	        /// </summary>
	        public static string Out() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Enums.Out");

			/// <summary>
	        /// Подсчет автомобилей на парковке
	        /// </summary>
	        public static string ParkingCountingCars() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Enums.ParkingCountingCars");

			/// <summary>
	        /// Трафик на въезде
	        /// </summary>
	        public static string ParkingTraffic() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Enums.ParkingTraffic");

			/// <summary>
	        /// Неизвестно
	        /// </summary>
	        public static string Unknown() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Enums.Unknown");
		}
		/// <summary>
		/// Texts for the live events viewer and parking fill level, all under
		/// "AutoVPRSPlugin.EventsViewer.". BtnRealTime reads its own key, separate from
		/// Visualizator.ChangeOfParkingCount, even though both summaries show the same wording.
		/// </summary>
		public static class EventsViewerStrings
        {

			/// <summary>
	        /// Дополнительная информация
	        /// </summary>
	        public static string AdditionalInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.AdditionalInfo");

			/// <summary>
	        /// Быстрый просмотр АКФ
	        /// </summary>
	        public static string AutoModeRealTimeViewer() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.AutoModeRealTimeViewer");

			/// <summary>
	        /// Сброс подсчёта
	        /// </summary>
	        public static string BtnRealTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.BtnRealTime");

			/// <summary>
	        /// Цвет автомобиля
	        /// </summary>
	        public static string CarColor() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.CarColor");

			/// <summary>
	        /// Номер автомобиля
	        /// </summary>
	        public static string CarPlateText() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.CarPlateText");

			/// <summary>
	        /// Канал
	        /// </summary>
	        public static string ChannelName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.ChannelName");

			/// <summary>
	        /// Просмотр событий
	        /// </summary>
	        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.Header");

			/// <summary>
	        /// Всего автомобилей находящихся под управлением на парковке
	        /// </summary>
	        public static string InitCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.InitCount");

			/// <summary>
	        /// Изображение
	        /// </summary>
	        public static string Lfp() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.Lfp");

			/// <summary>
	        /// Дата/Время события
	        /// </summary>
	        public static string LocalPlateTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.LocalPlateTime");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.EventsViewer.OldCount" from the same store as its neighbour
	        /// InitCount. The two keys are separate entries.
	        /// </summary>
	        public static string OldCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.OldCount");

			/// <summary>
	        /// Отсутствует зона подсчёта ПАШ
	        /// </summary>
	        public static string ParkingCapacityEventTitle() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.ParkingCapacityEventTitle");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.EventsViewer.ParkingCapacityNotReached". It sits next to
	        /// ParkingCapacityReached, and the two read different keys, so each state has its own
	        /// text.
	        /// </summary>
	        public static string ParkingCapacityNotReached() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.ParkingCapacityNotReached");

			/// <summary>
	        /// Достигнут лимит парковки
	        /// </summary>
	        public static string ParkingCapacityReached() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.ParkingCapacityReached");

			/// <summary>
	        /// Заполненность парковки
	        /// </summary>
	        public static string ParkingCapacityStatus() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.ParkingCapacityStatus");

			/// <summary>
	        /// Определение обновлено в автоматическом режиме
	        /// </summary>
	        public static string SetZoneCountAutomatic() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.SetZoneCountAutomatic");

			/// <summary>
	        /// Определение обновлено в ручном режиме
	        /// </summary>
	        public static string SetZoneCountManual() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.SetZoneCountManual");

			/// <summary>
	        /// Средняя скорость:
	        /// </summary>
	        public static string Speed() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.EventsViewer.Speed");
		}
		/// <summary>
		/// Texts for the event export screen, all under "AutoVPRSPlugin.ExportControlMain.".
		/// EndExport and Ending read two different keys, although both summaries show the same
		/// word. CSV and XLS here are looked up like any other label, so the shown format names
		/// also come from the store.
		/// </summary>
		public static class ExportControlMainStrings
        {

			/// <summary>
	        /// Добавить все доп. поля
	        /// </summary>
	        public static string AddAdditionalInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.AddAdditionalInfo");

			/// <summary>
	        /// Отменить
	        /// </summary>
	        public static string BCancel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.BCancel");

			/// <summary>
	        /// Начать экспорт событий 
	        /// </summary>
	        public static string BStartExport() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.BStartExport");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.ExportControlMain.BStartExportHelp", a key separate from
	        /// BStartExport just above it.
	        /// </summary>
	        public static string BStartExportHelp() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.BStartExportHelp");

			/// <summary>
	        /// Камера
	        /// </summary>
	        public static string Camera() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Camera");

			/// <summary>
	        /// Закрыть
	        /// </summary>
	        public static string CloseButton() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.CloseButton");

			/// <summary>
	        /// CSV
	        /// </summary>
	        public static string CSV() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.CSV");

			/// <summary>
	        /// Файлы CSV
	        /// </summary>
	        public static string CSVFiles() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.CSVFiles");

			/// <summary>
	        /// Текущий лист
	        /// </summary>
	        public static string CurrentSheet() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.CurrentSheet");

			/// <summary>
	        /// Экспорт в CSV
	        /// </summary>
	        public static string DefaultCSV() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.DefaultCSV");

			/// <summary>
	        /// Экспорт в XLS
	        /// </summary>
	        public static string DefaultXLS() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.DefaultXLS");

			/// <summary>
	        /// Окончание
	        /// </summary>
	        public static string EndExport() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.EndExport");

			/// <summary>
	        /// Окончание
	        /// </summary>
	        public static string Ending() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Ending");

			/// <summary>
	        /// Время конца
	        /// </summary>
	        public static string EndTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.EndTime");

			/// <summary>
	        /// Сообщение об ошибке
	        /// </summary>
	        public static string ErrorMsg() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ErrorMsg");

			/// <summary>
	        /// Экспортировать в CSV
	        /// </summary>
	        public static string ExportCSV() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ExportCSV");

			/// <summary>
	        /// Статус экспорта
	        /// </summary>
	        public static string ExportStatus() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ExportStatus");

			/// <summary>
	        /// Выгрузка данных
	        /// </summary>
	        public static string ExportType() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ExportType");

			/// <summary>
	        /// В формат CSV
	        /// </summary>
	        public static string ExportTypeCSV() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ExportTypeCSV");

			/// <summary>
	        /// В формат XLS
	        /// </summary>
	        public static string ExportTypeXLS() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ExportTypeXLS");

			/// <summary>
	        /// Экспортировать в XLS
	        /// </summary>
	        public static string ExportXLS() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ExportXLS");

			/// <summary>
	        /// Получить объекты
	        /// </summary>
	        public static string GetObject() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.GetObject");

			/// <summary>
	        /// Экспорт событий
	        /// </summary>
	        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Header");

			/// <summary>
	        /// Инициализация интерфейса...
	        /// </summary>
	        public static string Initialization() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Initialization");

			/// <summary>
	        /// Последние 10 мин
	        /// </summary>
	        public static string Last10min() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Last10min");

			/// <summary>
	        /// Последний день
	        /// </summary>
	        public static string LastDay() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.LastDay");

			/// <summary>
	        /// Последний час
	        /// </summary>
	        public static string LastHour() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.LastHour");

			/// <summary>
	        /// Последняя неделя
	        /// </summary>
	        public static string LastWeek() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.LastWeek");

			/// <summary>
	        /// Открыть файл после выгрузки
	        /// </summary>
	        public static string OpenFileAfter() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.OpenFileAfter");

			/// <summary>
	        /// Пресеты
	        /// </summary>
	        public static string Presets() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Presets");

			/// <summary>
	        /// Сохранить как CSV
	        /// </summary>
	        public static string SaveAsCSV() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.SaveAsCSV");

			/// <summary>
	        /// Сохранить как XLS
	        /// </summary>
	        public static string SaveAsXLS() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.SaveAsXLS");

			/// <summary>
	        /// Лист:
	        /// </summary>
	        public static string Sheet() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Sheet");

			/// <summary>
	        /// Время начала
	        /// </summary>
	        public static string StartTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.StartTime");

			/// <summary>
	        /// Эта неделя
	        /// </summary>
	        public static string ThisWeek() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.ThisWeek");

			/// <summary>
	        /// Сегодня
	        /// </summary>
	        public static string Today() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Today");

			/// <summary>
	        /// Завтра
	        /// </summary>
	        public static string Tomorrow() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.Tomorrow");

			/// <summary>
	        /// Использовать фильтр
	        /// </summary>
	        public static string UseFilter() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.UseFilter");

			/// <summary>
	        /// Запись на диск:
	        /// </summary>
	        public static string WriteOnDisk() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.WriteOnDisk");

			/// <summary>
	        /// XLS
	        /// </summary>
	        public static string XLS() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.XLS");

			/// <summary>
	        /// Файлы XLS
	        /// </summary>
	        public static string XLSFiles() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.ExportControlMain.XLSFiles");
		}
		/// <summary>
		/// Texts for group management, all under "AutoVPRSPlugin.GroupManagment.". The segment
		/// keeps the spelling "GroupManagment", and StandardColors reads the key
		/// "GroupManagment.StandartColors". Both spellings are part of the key, and the key has to
		/// match the store entry to be found.
		/// </summary>
		public static class GroupManagmentStrings
        {

			/// <summary>
	        /// Расширенная цветовая палитра
	        /// </summary>
	        public static string AdvancedColorPicker() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.AdvancedColorPicker");

			/// <summary>
	        /// Построение расширенной цветовой плитры
	        /// </summary>
	        public static string AdvancedColorPickerHeader() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.AdvancedColorPickerHeader");

			/// <summary>
	        /// Добавить запись
	        /// </summary>
	        public static string BAddrecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.BAddrecord");

			/// <summary>
	        /// Применить
	        /// </summary>
	        public static string BApply() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.BApply");

			/// <summary>
	        /// Отмена
	        /// </summary>
	        public static string BCancel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.BCancel");

			/// <summary>
	        /// Удалить запись
	        /// </summary>
	        public static string BDelRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.BDelRecord");

			/// <summary>
	        /// Автоматическое открытие шлагбаума 
	        /// </summary>
	        public static string CbAutoBarrierUp() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.CbAutoBarrierUp");

			/// <summary>
	        /// Генерация проходного события
	        /// </summary>
	        public static string CbGenerateAlarm() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.CbGenerateAlarm");

			/// <summary>
	        /// Цветовая палитра по группам
	        /// </summary>
	        public static string GroupColorPicker() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.GroupColorPicker");

			/// <summary>
	        /// Редактирование групп
	        /// </summary>
	        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.Header");

			/// <summary>
	        /// Имя группы:
	        /// </summary>
	        public static string Label() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.Label");

			/// <summary>
	        /// Новая группа
	        /// </summary>
	        public static string NewGroup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.NewGroup");

			/// <summary>
	        /// Цвета по умолчанию
	        /// </summary>
	        public static string StandardColors() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.StandartColors");

			/// <summary>
	        /// Общая цветовая палитра
	        /// </summary>
	        public static string ThemesColor() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.GroupManagment.ThemesColor");
		}
		/// <summary>
		/// Texts for the intercept slots container, all under
		/// "AutoVPRSPlugin.InterceptSlotsContainer.". HideBtn and HideBtn2 read two keys whose
		/// summaries are the hide and show captions. A caller that toggles the container picks one
		/// or the other.
		/// </summary>
		public static class InterceptSlotsContainerStrings
        {

			/// <summary>
	        /// Закрыть
	        /// </summary>
	        public static string BtnClose() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.InterceptSlotsContainer.BtnClose");

			/// <summary>
	        /// Открыть
	        /// </summary>
	        public static string BtnOpen() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.InterceptSlotsContainer.BtnOpen");

			/// <summary>
	        /// Скрыть контейнер
	        /// </summary>
	        public static string HideBtn() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.InterceptSlotsContainer.HideBtn");

			/// <summary>
	        /// Показать контейнер
	        /// </summary>
	        public static string HideBtn2() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.InterceptSlotsContainer.HideBtn2");
		}
		/// <summary>
		/// Texts for messages and prompts, all under "AutoVPRSPlugin.Messages.". Some summaries
		/// show a literal \n or span two lines, so the stored text may be multi-line. The window
		/// showing it needs room for that. OpenBarrier and CloseBarrier here read different keys
		/// from the Visualizator methods of the same name.
		/// </summary>
		public static class MessagesStrings
        {

			/// <summary>
	        /// Шлагбаум закрыт.
	        /// </summary>
	        public static string BarrierIsClosed() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.BarrierIsClosed");

			/// <summary>
	        /// Шлагбаум открыт.
	        /// </summary>
	        public static string BarrierIsOpened() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.BarrierIsOpened");

			/// <summary>
	        /// Необходимо обеспечить закрытие шлагбаума.
	        /// </summary>
	        public static string BarrierNeedClosed() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.BarrierNeedClosed");

			/// <summary>
	        /// Необходимо открыть шлагбаум.
	        /// </summary>
	        public static string BarrierNeedOpened() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.BarrierNeedOpened");

			/// <summary>
	        /// Невозможно подключиться к серверу видеоаналитики с модулем Интеллектуальный анализ дорожной обстановки, указанному в настройках модуля.
	        /// </summary>
	        public static string CheckServerMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.CheckServerMessage");

			/// <summary>
	        /// Команда сработала.
	        /// Шлагбаум закрыт.
	        /// </summary>
	        public static string CloseBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.CloseBarrier");

			/// <summary>
	        /// Ошибка
	        /// </summary>
	        public static string Error() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.Error");

			/// <summary>
	        /// Качество пакета данных низкое или нулевое, система подсчета ПАШ выключена.
	        /// </summary>
	        public static string IndexQualityFail() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.IndexQualityFail");

			/// <summary>
	        /// Для работы роевого отображения, необходимо установить модуль «Интеллект».\nПродолжить запуск роевого отображения?
	        /// </summary>
	        public static string InstallMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.InstallMessage");

			/// <summary>
	        /// Не установлен полный модуль Интеллектуальный анализ дорожной обстановки и Видеоаналитика.
	        /// </summary>
	        public static string ModuleCompleteNotFoundMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.ModuleCompleteNotFoundMessage");

			/// <summary>
	        /// Не установлен модуль Интеллектуальный анализ дорожной обстановки и Видеоаналитика.
	        /// </summary>
	        public static string ModuleLightNotFoundMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.ModuleLightNotFoundMessage");

			/// <summary>
	        /// Команда сработала.
	        /// Шлагбаум открыт.
	        /// </summary>
	        public static string OpenBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.OpenBarrier");

			/// <summary>
	        /// Автомобиль с таким государственным регистрационным номером уже существует.
	        /// Сохранение невозможно.
	        /// </summary>
	        public static string PersonAlreadyExistFail() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.PersonAlreadyExistFail");

			/// <summary>
	        /// Для работы роевого отображения, \nнеобходимо переустановить модуль «Интеллект». \nПродолжить запуск роевого отображения?
	        /// </summary>
	        public static string ReinstallMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.ReinstallMessage");

			/// <summary>
	        /// Не найдено ядро роевого распознавания на сервере.\nПроверьте настройки подключения к серверу.
	        /// </summary>
	        public static string ServerErrorMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.ServerErrorMessage");

			/// <summary>
	        /// Ошибка: не удалось выполнить соединение с сервером роевого распознавания.
	        /// </summary>
	        public static string ServerFail() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Messages.ServerFail");
		}
		/// <summary>
		/// Texts for the page size selector, all under "AutoVPRSPlugin.PageSelector.". The item
		/// texts CbxItem1 to CbxItem5 are localized strings, not numbers. If a caller uses the
		/// chosen item as a page size, it has to parse the returned text, and that only works while
		/// each stored text is a plain number.
		/// </summary>
		public static class PageSelectorStrings
        {

			/// <summary>
	        /// Отображать 
	        /// </summary>
	        public static string CbRecordPerPage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.CbRecordPerPage");

			/// <summary>
	        /// 20
	        /// </summary>
	        public static string CbxItem1() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.CbxItem1");

			/// <summary>
	        /// 50
	        /// </summary>
	        public static string CbxItem2() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.CbxItem2");

			/// <summary>
	        /// 100
	        /// </summary>
	        public static string CbxItem3() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.CbxItem3");

			/// <summary>
	        /// 200
	        /// </summary>
	        public static string CbxItem4() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.CbxItem4");

			/// <summary>
	        /// 500
	        /// </summary>
	        public static string CbxItem5() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.CbxItem5");

			/// <summary>
	        /// Запись
	        /// </summary>
	        public static string LabelRecord() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.LabelRecord");

			/// <summary>
	        /// ЗАПИСЕЙ НА СТРАНИЦЕ
	        /// </summary>
	        public static string LabelRecordPerPage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PageSelector.LabelRecordPerPage");
		}
		/// <summary>
		/// Texts for the zone editor, all under "AutoVPRSPlugin.PAZoneEditor.". Pause and Play read
		/// two separate keys, so a caller switching between the two states has to pick the method.
		/// </summary>
		public static class PAZoneEditorStrings
        {

			/// <summary>
	        /// Сохранить
	        /// </summary>
	        public static string BtSubmit() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PAZoneEditor.BtSubmit");

			/// <summary>
	        /// Поставить на паузу аналитику ПАШ
	        /// </summary>
	        public static string Pause() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PAZoneEditor.Pause");

			/// <summary>
	        /// Запустить аналитику ПАШ
	        /// </summary>
	        public static string Play() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PAZoneEditor.Play");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.PAZoneEditor.TbPAZone", a key separate from Zones below.
	        /// </summary>
	        public static string TbPAZone() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PAZoneEditor.TbPAZone");

			/// <summary>
	        /// Зоны ПАШ:
	        /// </summary>
	        public static string Zones() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PAZoneEditor.Zones");
		}
		/// <summary>
		/// Texts for the plate event card, all under "AutoVPRSPlugin.PlateEvent.".
		/// UnrecognizedPlateTextWithTransfer1 and UnrecognizedPlateTextWithTransfer2 read two
		/// different keys even though their summaries match. The trailing colon in those summaries
		/// suggests the caller appends a value after the text. Realibility keeps that spelling in
		/// both the method name and the key.
		/// </summary>
		public static class PlateEventStrings
        {

			/// <summary>
	        /// Дополнительная информация
	        /// </summary>
	        public static string AdditionalInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.AdditionalInfo");

			/// <summary>
	        /// Управление шлагбаумами
	        /// </summary>
	        public static string BarrierControl() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.BarrierControl");

			/// <summary>
	        /// Марка
	        /// </summary>
	        public static string Brand() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Brand");

			/// <summary>
	        /// Цвет
	        /// </summary>
	        public static string Color() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Color");

			/// <summary>
	        /// Направление
	        /// </summary>
	        public static string Direction() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Direction");

			/// <summary>
	        /// Имя
	        /// </summary>
	        public static string FirstName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.FirstName");

			/// <summary>
	        /// Группа
	        /// </summary>
	        public static string Group() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Group");

			/// <summary>
	        /// Состояние идентификации
	        /// </summary>
	        public static string IsIdentified() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.IsIdentified");

			/// <summary>
	        /// Фамилия
	        /// </summary>
	        public static string LastName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.LastName");

			/// <summary>
	        /// Отчество
	        /// </summary>
	        public static string Patronymic() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Patronymic");

			/// <summary>
	        /// Номер
	        /// </summary>
	        public static string PlateText() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.PlateText");

			/// <summary>
	        /// Вероятность распознавания
	        /// </summary>
	        public static string Realibility() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Realibility");

			/// <summary>
	        /// Результат распознавания
	        /// </summary>
	        public static string Recognized() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Recognized");

			/// <summary>
	        /// Скорость
	        /// </summary>
	        public static string Speed() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.Speed");

			/// <summary>
	        /// Распознанный номер не был обнаружен в офлайн базе
	        /// </summary>
	        public static string UnrecognizedPlateText() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.UnrecognizedPlateText");

			/// <summary>
	        /// Распознанный номер был перехвачен
	        /// из базы у удаленного сервера:
	        /// </summary>
	        public static string UnrecognizedPlateTextWithTransfer1() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.UnrecognizedPlateTextWithTransfer1");

			/// <summary>
	        /// Распознанный номер был перехвачен
	        /// из базы у удаленного сервера:
	        /// </summary>
	        public static string UnrecognizedPlateTextWithTransfer2() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateEvent.UnrecognizedPlateTextWithTransfer2");
		}
		/// <summary>
		/// Texts for the plate info viewer, all under "AutoVPRSPlugin.PlateInfoVisualizer.".
		/// </summary>
		public static class PlateInfoVisualizerStrings
        {

			/// <summary>
	        /// Информация о транспортном средстве
	        /// </summary>
	        public static string CarInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.CarInfo");

			/// <summary>
	        /// Палитра цвета
	        /// </summary>
	        public static string Colors() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.Colors");

			/// <summary>
	        /// Просмотр изображения номера
	        /// </summary>
	        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.Header");

			/// <summary>
	        /// Создать карточку
	        /// </summary>
	        public static string MenuItem() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.MenuItem");

			/// <summary>
	        /// Только номер
	        /// </summary>
	        public static string OnlyPlate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.OnlyPlate");

			/// <summary>
	        /// Информация о владельце
	        /// </summary>
	        public static string OwnerInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.OwnerInfo");

			/// <summary>
	        /// Информация о дате и времени
	        /// </summary>
	        public static string TimeAndDirectionInfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateInfoVisualizer.TimeAndDirectionInfo");
		}
		/// <summary>
		/// Texts for the plate size window, all under "AutoVPRSPlugin.PlateSizeWindow.".
		/// </summary>
		public static class PlateSizeWindowStrings
        {

			/// <summary>
	        /// ОТПРАВИТЬ В БД
	        /// </summary>
	        public static string BSubmit() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateSizeWindow.BSubmit");

			/// <summary>
	        /// Размер номера:
	        /// </summary>
	        public static string PlateSize() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateSizeWindow.PlateSize");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.PlateSizeWindow.TbObj" in the same way as the other labels of
	        /// this window.
	        /// </summary>
	        public static string TbObj() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateSizeWindow.TbObj");

			/// <summary>
	        /// На паузе, ждём номер
	        /// </summary>
	        public static string TbRunStop() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateSizeWindow.TbRunStop");

			/// <summary>
	        /// Установка размеров для распознавания номера автомобиля
	        /// </summary>
	        public static string TbSizeWindow() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.PlateSizeWindow.TbSizeWindow");
		}
		/// <summary>
		/// Texts for the reports screens and their exports, all under "AutoVPRSPlugin.Reports.".
		/// AdditionalINfo keeps its capital N in both the method and the key. Several summaries end
		/// in a colon, which suggests these are field labels followed by a value. DirectionIn,
		/// DirectionOut and DirectionUnknown read keys separate from EnumStrings.In, Out and
		/// Unknown, so report texts and enum display texts can differ.
		/// </summary>
		public static class ReportsStrings
        {

			/// <summary>
	        /// Добавить
	        /// </summary>
	        public static string Add() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Add");

			/// <summary>
	        /// Дополнительная информация
	        /// </summary>
	        public static string AdditionalINfo() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.AdditionalINfo");

			/// <summary>
	        /// Времени, допустимого на стоянке
	        /// </summary>
	        public static string AlarmTooltip() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.AlarmTooltip");

			/// <summary>
	        /// Допустимое время на стоянке:
	        /// </summary>
	        public static string AllowableTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.AllowableTime");

			/// <summary>
	        /// Отчет Видеоаналитики за последние
	        /// </summary>
	        public static string AutoVPRSForTheLast() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.AutoVPRSForTheLast");

			/// <summary>
	        /// Отчет по анализу дорожной обстановки
	        /// </summary>
	        public static string CarReportButton() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.CarReportButton");

			/// <summary>
	        /// Канал:
	        /// </summary>
	        public static string Channel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Channel");

			/// <summary>
	        /// Сбросить фильтры
	        /// </summary>
	        public static string ClearFilters() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ClearFilters");

			/// <summary>
	        /// Закрыть
	        /// </summary>
	        public static string CloseExport() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.CloseExport");

			/// <summary>
	        /// Цвет:
	        /// </summary>
	        public static string Color() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Color");

			/// <summary>
	        /// ПОДРОБНЫЙ ОТЧЕТ ПО ПОДСЧЕТУ ПРОЕЗЖАЮЩИХ ТРАНСПОДРТНЫХ
	        /// СРЕДСТВ
	        /// </summary>
	        public static string CountingDetailedReportTitle() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.CountingDetailedReportTitle");

			/// <summary>
	        /// ОБЩИЙ ОТЧЕТ ПО ПОДСЧЕТУ ТС НА ПАРКОВКЕ
	        /// </summary>
	        public static string CountingGeneralReportTitle() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.CountingGeneralReportTitle");

			/// <summary>
	        /// ОТЧЕТ ПО ПОДСЧЕТУ
	        /// ПРОЕЗЖАЮЩИХ ТРАНСПОДРТНЫХ
	        /// СРЕДСТВ
	        /// </summary>
	        public static string CountingReportTitle() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.CountingReportTitle");

			/// <summary>
	        /// Дата/Время
	        /// </summary>
	        public static string DateTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.DateTime");

			/// <summary>
	        /// Направление:
	        /// </summary>
	        public static string Direction() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Direction");

			/// <summary>
	        /// Въезд на парковку
	        /// </summary>
	        public static string DirectionIn() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.DirectionIn");

			/// <summary>
	        /// Выезд с парковки
	        /// </summary>
	        public static string DirectionOut() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.DirectionOut");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.Reports.DirectionUnknown", the third direction label next to
	        /// DirectionIn and DirectionOut.
	        /// </summary>
	        public static string DirectionUnknown() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.DirectionUnknown");

			/// <summary>
	        /// Въехавшие
	        /// </summary>
	        public static string EnteredCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.EnteredCount");

			/// <summary>
	        /// Дата въезда
	        /// </summary>
	        public static string EntryDate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.EntryDate");

			/// <summary>
	        /// Время въезда
	        /// </summary>
	        public static string EntryTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.EntryTime");

			/// <summary>
	        /// Возможно, время въезда не соответствует реальному,
	        /// так как на Парковке уже было ТС с таким номером или отчет формируется за указанный интервал времени
	        /// </summary>
	        public static string EntryTimeNotRealHint() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.EntryTimeNotRealHint");

			/// <summary>
	        /// Дата выезда
	        /// </summary>
	        public static string ExitDate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ExitDate");

			/// <summary>
	        /// Выехавшие
	        /// </summary>
	        public static string ExitedCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ExitedCount");

			/// <summary>
	        /// Время выезда
	        /// </summary>
	        public static string ExitTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ExitTime");

			/// <summary>
	        /// Экспорт
	        /// </summary>
	        public static string Export() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Export");

			/// <summary>
	        /// Экспорт отчета
	        /// </summary>
	        public static string ExportHeader() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ExportHeader");

			/// <summary>
	        /// Экспорт отчета может занять продолжительное время, ожидайте
	        /// </summary>
	        public static string ExportStarting() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ExportStarting");

			/// <summary>
	        /// Фильтровать по:
	        /// </summary>
	        public static string FilterDirection() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.FilterDirection");

			/// <summary>
	        /// ГРЗ:
	        /// </summary>
	        public static string FilterPlate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.FilterPlate");

			/// <summary>
	        /// Время:
	        /// </summary>
	        public static string FilterTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.FilterTime");

			/// <summary>
	        /// Искать
	        /// </summary>
	        public static string Find() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Find");

			/// <summary>
	        /// Из группы:
	        /// </summary>
	        public static string FromGroup() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.FromGroup");

			/// <summary>
	        /// Из группы (групп)
	        /// </summary>
	        public static string FromGroups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.FromGroups");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.Reports.FullName", a key separate from CarCatalog.FullName.
	        /// </summary>
	        public static string FullName() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.FullName");

			/// <summary>
	        /// Группы
	        /// </summary>
	        public static string Groups() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Groups");

			/// <summary>
	        /// Превышение времени
	        /// </summary>
	        public static string IsAlarm() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.IsAlarm");

			/// <summary>
	        /// Фамилия:
	        /// </summary>
	        public static string LastNameFilter() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.LastNameFilter");

			/// <summary>
	        /// Модель:
	        /// </summary>
	        public static string Model() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Model");

			/// <summary>
	        /// Открыть архив
	        /// </summary>
	        public static string OpenArchive() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.OpenArchive");

			/// <summary>
	        /// Множество значений
	        /// </summary>
	        public static string ParkingExceededTimeValue() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ParkingExceededTimeValue");

			/// <summary>
	        /// Номер
	        /// </summary>
	        public static string Plate() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.Plate");

			/// <summary>
	        /// ГРЗ:
	        /// </summary>
	        public static string PlateNumber() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.PlateNumber");

			/// <summary>
	        /// Всего по ГРЗ
	        /// </summary>
	        public static string PlatesTotal() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.PlatesTotal");

			/// <summary>
	        /// Примечание к отчету
	        /// </summary>
	        public static string ReportNote() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.ReportNote");

			/// <summary>
	        /// Сборка и выгрузка данных за выбранный период
	        /// </summary>
	        public static string StartExport() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.StartExport");

			/// <summary>
	        /// Всего ТС
	        /// </summary>
	        public static string TotalCarCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.TotalCarCount");

			/// <summary>
	        /// ОТЧЕТ ПО АНАЛИЗУ ДОРОЖНОЙ ОБСТАНОВКИ
	        /// </summary>
	        public static string TrafficReportTitle() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Reports.TrafficReportTitle");
		}
		/// <summary>
		/// Texts for the live visualizer, all under "AutoVPRSPlugin.Visualizator.". The summaries
		/// of ActualCountErrorMessage and ErrorLicense contain the placeholder {0}. These methods
		/// return the text with the placeholder still in it, so the caller has to fill it, for
		/// example with string.Format. If a translation drops {0}, the value simply does not
		/// appear; if it adds {1} with only one argument, string.Format throws FormatException.
		/// ErrorLicenseHeader reads the key "Visualizator.ErrorLicanseHeader", and that spelling
		/// has to match the store entry.
		/// </summary>
		public static class VisualizatorStrings
        {

			/// <summary>
	        /// В КАРТОЧКЕ АВТОМОБИЛЯ ДАННЫЕ ОТНОСЯТСЯ К ОПРЕДЕЛЕНИЮ № {0}
	        /// </summary>
	        public static string ActualCountErrorMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ActualCountErrorMessage");

			/// <summary>
	        /// Добавить в карточку
	        /// </summary>
	        public static string AddToCard() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.AddToCard");

			/// <summary>
	        /// Автоматический выбор камер
	        /// </summary>
	        public static string AutoSelection() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.AutoSelection");

			/// <summary>
	        /// Отмена
	        /// </summary>
	        public static string Cancel() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.Cancel");

			/// <summary>
	        /// Сброс подсчёта
	        /// </summary>
	        public static string ChangeOfParkingCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ChangeOfParkingCount");

			/// <summary>
	        /// Закрыть шлагбаум
	        /// </summary>
	        public static string CloseBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.CloseBarrier");

			/// <summary>
	        /// Клик по элементу слева выделенной строки открывает связанную с ним карточку
	        /// </summary>
	        public static string ErrorHelperMessage() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ErrorHelperMessage");

			/// <summary>
	        /// Ошибки лицензии модуля
	        /// </summary>
	        public static string ErrorLicenseHeader() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ErrorLicanseHeader");

			/// <summary>
	        /// Ошибки лицензии: {0}
	        /// </summary>
	        public static string ErrorLicense() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ErrorLicense");

			/// <summary>
	        /// Ошибки настроек модуля
	        /// </summary>
	        public static string ErrorSettingsHeader() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ErrorSettingsHeader");

			/// <summary>
	        /// Заполненность
	        /// </summary>
	        public static string Fullness() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.Fullness");

			/// <summary>
	        /// Открыть карточку
	        /// </summary>
	        public static string GoToCard() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.GoToCard");

			/// <summary>
	        /// К отчетам
	        /// </summary>
	        public static string GoToReports() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.GoToReports");

			/// <summary>
	        /// Отображать группами
	        /// </summary>
	        public static string Grouping() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.Grouping");

			/// <summary>
	        /// Нажмите, чтобы отобразить в роевом отображении 
	        /// ранее показанные события
	        /// </summary>
	        public static string GroupingHelp() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.GroupingHelp");

			/// <summary>
	        /// Общие настройки
	        /// </summary>
	        public static string HeaderSettings() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.HeaderSettings");

			/// <summary>
	        /// Показать / скрыть шлагбаум
	        /// </summary>
	        public static string HideShowBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.HideShowBarrier");

			/// <summary>
	        /// Открыть шлагбаум
	        /// </summary>
	        public static string OpenBarrier() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.OpenBarrier");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.Visualizator.PanelEnabled" in the same way as the other
	        /// visualizer labels.
	        /// </summary>
	        public static string PanelEnabled() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.PanelEnabled");

			/// <summary>
	        /// Применить
	        /// </summary>
	        public static string Save() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.Save");

			/// <summary>
	        /// Настройки роевого отображения
	        /// </summary>
	        public static string ViewerSettings() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ViewerSettings");

			/// <summary>
	        /// НАСТРОЙКИ ОТОБРАЖЕНИЯ
	        /// </summary>
	        public static string ViewerSettingsHeader() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ViewerSettingsHeader");

			/// <summary>
	        /// Режим подключения интеллектуального модуля
	        /// анализа
	        /// </summary>
	        public static string ViewMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.Visualizator.ViewMode");
		}
		/// <summary>
		/// Texts for the main module settings window, all under
		/// "AutoVPRSPlugin.WindowPluginSettings.". EnableFastMode and
		/// AutomarshalPluginSettings.FastMode read different keys even though their summaries
		/// match. The QualityMin to QualityMax methods are five separate keys, and nothing here
		/// orders them. Several summaries show a literal \n, so the stored text may span lines.
		/// </summary>
		public static class WindowPluginSettingsStrings
        {

			/// <summary>
	        /// Архив
	        /// </summary>
	        public static string ArchiveMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.ArchiveMode");

			/// <summary>
	        /// Подсчет проезжающих ТС
	        /// </summary>
	        public static string CountingZonesTitle() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.CountingZonesTitle");

			/// <summary>
	        /// Страна
	        /// </summary>
	        public static string Country() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.Country");

			/// <summary>
	        /// Выключить быстрый режим
	        /// </summary>
	        public static string DisableFastMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.DisableFastMode");

			/// <summary>
	        /// Сохранить настройки модуля?
	        /// </summary>
	        public static string DoYouWantSave() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.DoYouWantSave");

			/// <summary>
	        /// Быстрый режим распознавания
	        /// </summary>
	        public static string EnableFastMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.EnableFastMode");

			/// <summary>
	        /// ОБЯЗАТЕЛЬНО настройте На каждый потоковый канал свой сервер видеоаналитики! \nНа сервере видеоаналитики необходимо настроить входные и выходные камеры комплексов для автоматического разграничения потоков проезжающего транспорта (в противном случае статистика въезжающего транспорта будет сложена с выехавшим)!
	        /// </summary>
	        public static string EntryExitCamerasHint() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.EntryExitCamerasHint");

			/// <summary>
	        /// Не удалось загрузить настройки описания модуля, версии не совпадают!
	        /// </summary>
	        public static string ErrorVersion() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.ErrorVersion");

			/// <summary>
	        /// НАСТРОЙКА МОДУЛЯ
	        /// </summary>
	        public static string Header() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.Header");

			/// <summary>
	        /// МОДУЛЬ ИНТЕЛЛЕКТУАЛЬНЫЙ АНАЛИЗ ДОРОЖНОЙ ОБСТАНОВКИ
	        /// </summary>
	        public static string HeaderPluginAnalyse() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.HeaderPluginAnalyse");

			/// <summary>
	        /// Макс.
	        /// </summary>
	        public static string MaxSize() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.MaxSize");

			/// <summary>
	        /// Мин.
	        /// </summary>
	        public static string MinSize() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.MinSize");

			/// <summary>
	        /// Ключ браузера не определён! Закройте браузер и в настройках пользователя очистите его данные!
	        /// </summary>
	        public static string NoKey() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.NoKey");

			/// <summary>
	        /// Ключ браузера не определён! \nЗакройте браузер и в настройках пользователя очистите его данные!
	        /// </summary>
	        public static string NoKeyMessage1() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.NoKeyMessage1");

			/// <summary>
	        /// Закройте браузер и в настройках пользователя очистите его данные!
	        /// </summary>
	        public static string NoKeyMessage2() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.NoKeyMessage2");

			/// <summary>
	        /// Как минимум один из обязательных для работы ПО параметров грубо некорректен или не определен, \nне возможно получить его значение. \nНеобходимо перестроить настройки ПО. \nЗакройте браузер и в настройках пользователя очистите его данные!
	        /// </summary>
	        public static string ObligatorySettingsNotSet() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.ObligatorySettingsNotSet");

			/// <summary>
	        /// На каждый потоковый канал свой сервер видеоаналитики (за исключением камер без потокового проезда) !
	        /// </summary>
	        public static string OneServerPerZone() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.OneServerPerZone");

			/// <summary>
	        /// Вероятность совпадения букв номера, при которой номер будет считаться распознанным
	        /// </summary>
	        public static string PlateMinProbabilityCount() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.PlateMinProbabilityCount");

			/// <summary>
	        /// Режим работы модуля
	        /// </summary>
	        public static string PluginMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.PluginMode");

			/// <summary>
	        /// Высокого
	        /// </summary>
	        public static string QualityHigh() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.QualityHigh");

			/// <summary>
	        /// Низкого
	        /// </summary>
	        public static string QualityLow() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.QualityLow");

			/// <summary>
	        /// Максимального
	        /// </summary>
	        public static string QualityMax() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.QualityMax");

			/// <summary>
	        /// Среднего
	        /// </summary>
	        public static string QualityMedium() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.QualityMedium");

			/// <summary>
	        /// Минимального
	        /// </summary>
	        public static string QualityMin() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.QualityMin");

			/// <summary>
	        /// Режим подсчёта парковки
	        /// </summary>
	        public static string RealTimeMode() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.RealTimeMode");

			/// <summary>
	        /// Зоны распознавания
	        /// </summary>
	        public static string RecognitionZones() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.RecognitionZones");

			/// <summary>
	        /// Установить сторону проезда
	        /// </summary>
	        public static string SetDirection() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.SetDirection");

	        /// <summary>
	        /// Reads "AutoVPRSPlugin.WindowPluginSettings.SettingsExportError", the export
	        /// counterpart of SettingsImportError below. The two keys are separate entries.
	        /// </summary>
	        public static string SettingsExportError() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.SettingsExportError");

			/// <summary>
	        /// Настройки отсутствуют!
	        /// </summary>
	        public static string SettingsImportError() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.SettingsImportError");

			/// <summary>
	        /// Настройки успешно перезаписаны :)
	        /// </summary>
	        public static string SettingsImportSuccess() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.SettingsImportSuccess");

			/// <summary>
	        /// Совместная настройка зон распознавания
	        /// </summary>
	        public static string TitleZones() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.TitleZones");

			/// <summary>
	        /// Использовать сторону проезда
	        /// </summary>
	        public static string UseDirection() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.UseDirection");

			/// <summary>
	        /// Версия
	        /// </summary>
	        public static string Version() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.Version");

			/// <summary>
	        /// Максимальное время, допустимое нахождения ТС на Парковке
	        /// </summary>
	        public static string ZoneMaxAllowedTime() => LocalizationStore.GetInstance().GetString("AutoVPRSPlugin.WindowPluginSettings.ZoneMaxAllowedTime");
		}

        #endregion
    }
}
