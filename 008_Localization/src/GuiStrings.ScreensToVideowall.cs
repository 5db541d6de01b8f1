using System.Text;
using System.Xml.Serialization;

namespace Localization
{
    /// <summary>
    /// Класс, избавляющий от использования текстовых литералов в коде и устанавливающий 
    /// таким образом контроль за опечатками
    /// </summary>
    static public partial class GuiStrings
    {
        ///
        /// Библиотека текстовых литералов проекта
        /// 
        static public partial class Screens
        {
            /// <summary>
            /// Локализации компонента DialogWindow
            /// </summary>
            static public class WarningDialogText
            {
                ///
                /// Заголовок окна
                /// 
                static public string WarningTitle => LocalizationStore.Instance().GetString("GUI.Tracker.DialogWindow.Warning");
            }
            /// <summary>
            /// Локализации компонента MainWindowPC
            /// </summary>
            static public class MainWindowText
            {
                ///
                /// Кнопка "Выгрузка данных в Excel"
                /// 
                static public string ReportExportButton => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ButtonReportExport");
                ///
                /// Заголовок столбца "Вход"
                /// 
                static public string EnteringLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.Entering");
                ///
                /// Заголовок столбца "Вход/Выход"
                /// 
                static public string EnteringExitingLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.EnteringExiting");
                ///
                /// Заголовок столбца "Вход/Выход с подключенных каналов"
                /// 
                static public string ExcelExportAllChannels => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ExcelExportAllChannels");
                ///
                /// Заголовок столбца "Время выгружаемое в Excel"
                /// 
                static public string ExcelExportTime => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ExcelExportTime");
                ///
                /// Заголовок столбца "Выход"
                /// 
                static public string ExitingLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.Exiting");
                ///
                /// Название вкладки "По часам"
                /// 
                static public string HourLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.HourLabel");
                ///
                /// Заголовок столбца "Внутри"
                /// 
                static public string InsideLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.Inside");
                ///
                /// Заголовок столбца "Вход, чел"
                /// 
                static public string PeopleDirectionEnteringLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.PeopleDirectionEntering");
                ///
                /// Заголовок столбца "Выход, чел"
                /// 
                static public string PeopleDirectionExitingLabel => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.PeopleDirectionExiting");
                ///
                /// Заголовок столбца с выбором формата выгрузки в отчет
                /// 
                static public string ReportExportFormat => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ReportExportFormat");
                ///
                /// Кнопка "Сбросить счетчики"
                /// 
                static public string ResetCountersButton => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ResetCounters");
                ///
                /// Сообщение "Вероятно, опорное время настроены не верно. У нижней границы выбранного периода обнаружены установленные счетчики посетителей.
                /// 
                static public string BigTimeMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageBigTime");
                ///
                /// Сообщение "В текущей статистике присутствуют отрицательные временные периоды! Рекомендуется сбросить счетчики."
                /// 
                static public string NegativePersonsMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageNegativePersons");
                ///
                /// Сообщение "Не выбраны каналы для выгрузки в Excel!"
                /// 
                static public string NoChannelsMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageNoChannels");
                ///
                /// Сообщение "Данные не получены! Для нормального отображения статистики требуется минимум одна статистическая запись за выбранный период."
                /// 
                static public string NoDataMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageNoData");
                ///
                /// Сообщение "Не подключен анализ ни одного канала! Для подключения анализа используйте вкладку "Настройка каналов"."
                /// 
                static public string NoPersonsMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageNoPersons");
                ///
                /// Сообщение "Необходимо указать порт для подключения к серверу PC-Counter Server"
                /// 
                static public string NoThreadMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageNoThread");
                ///
                /// Сообщение "Не удалось сформировать excel файл! Возможные причины: файл с таким именем уже существует, файл занят другим приложением."
                /// 
                static public string UnsuccessfulExportMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageUnsuccessfullExport");
                ///
                /// Сообщение "Проверьте время начала и окончания статистики!"
                /// 
                static public string WrongTimeMessage => LocalizationStore.Instance().GetString("GUI.Tracker.MainWindowPC.ShowMessageWrongTime");
            }
            /// <summary>
            /// Локализации компонента PCSettingsControl
            /// </summary>
            static public class PcSettingsControlText
            {
                ///
                /// Кнопка "Скрыть"
                /// 
                static public string HideMiscSettingsLabel => LocalizationStore.Instance().GetString("GUI.Tracker.PCSettingsControl.HideMiscSettings");
                ///
                /// Кнопка "Человеческий размер"
                /// 
                static public string HumanSizeLabel => LocalizationStore.Instance().GetString("GUI.Tracker.PCSettingsControl.HumanSize");
                ///
                /// Кнопка "Дополнительно"
                /// 
                static public string ShowMiscSettingsLabel => LocalizationStore.Instance().GetString("GUI.Tracker.PCSettingsControl.ShowMiscSettings");
            }
            /// <summary>
            /// Локализации компонента SettingsChannelControl
            /// </summary>
            static public class SettingsChannelText
            {
                ///
                /// Сообщение "Видеокарта не определена! Попробуйте обновить драйвер. Работа без графического ускорения может сильно нагружать процессор!"
                /// 
                static public string GpuNotFoundMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControl.GpuNotFound");
                ///
                /// Сообщение "Qty - фиксированный размер минимальной зоны вычисления счетчиков. Данный размер больше максимального Qty=3200. Установите необходимо размер."
                /// 
                static public string MinZoneWrongMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControl.ShowMessageMinZoneWrong");
                ///
                /// Сообщение "Время на обработку кадра превышено. Уменьшите размер подключенных каналов!"
                /// 
                static public string TimeExceededMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControl.ShowMessageTimeExceeded");
                ///
                /// Сообщение "Нельзя установить данный размер! Размер минимальной зоны не должен превышать минимального размера линии обратки. Уменьшите размер, установите меньший размер линии обратки или поменяйте сцену."
                /// 
                static public string ZoneWrongMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControl.ShowMessageZoneWrong");
            }
            /// <summary>
            /// Локализации компонента SettingsChannelControlPC
            /// </summary>
            static public class SettingsChannelPcText
            {
                ///
                /// Метка к галочке "Автоматическая выгрузка данных в CSV-файл"
                /// 
                static public string AutoSaveToCsvLabel => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.AutoSavePCDataToCsvFile");
                ///
                /// Заголовок галочки "Указать вручную"
                /// 
                static public string UnloadChooseDirLabel => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.PCUnloadChooseDir");
                ///
                /// Заголовок поля "Частота выгрузки"
                /// 
                static public string UnloadFrequencyLabel => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.PCUnloadFrequency");
                ///
                /// Заголовок столбца "Папка"
                /// 
                static public string UnloadPathLabel => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.PCUnloadPath");
                ///
                /// Заголовок столбца "Интервал"
                /// 
                static public string UnloadPeriodLabel => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.PCUnloadPeriod");
                ///
                /// Сообщение "Внутренняя ошибка..."
                /// 
                static public string InternalErrorMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.ShowMessageInnternalError");
                ///
                /// Сообщение "Внутренняя ошибка..."
                /// 
                static public string InternalErrorMessage2 => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.ShowMessageInnternalError2");
                ///
                /// Сообщение "Нельзя одному и тому же каналу задавать одинаковые точки. Программа автоматически вернет исходные координаты точек."
                /// 
                static public string WrongPointsMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.ShowMessageWrongPoints");
                ///
                /// Сообщение о неизменившемся размере
                /// 
                static public string SizeNotChangedMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.SizeNotChanged");
                ///
                /// Метка с оптическим потоком
                /// 
                static public string SwitchingToOpticalFlowMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.SwitchingToOpticalFlow");
                ///
                /// Сообщение "Один или несколько настроек PC-Counter Server присутствуют в памяти, но не из файла конфигурации. Они будут переписаны шаблонными настройками. Отредактируйте конфигурационный файл, использую в качестве шаблона значения из окна настроек подключенных каналов."
                /// 
                static public string UsingDeprecatedSettingsMessage => LocalizationStore.Instance().GetString("GUI.Tracker.SettingsChannelControlPC.UsingDeprecatedSettings");
            }
            /// <summary>
            /// Локализации компонента SizeEditor
            /// </summary>
            static public class SizeEditorText
            {
                ///
                /// Заголовок поля размера в пикселях
                /// 
                static public string ObjSizeLabel => LocalizationStore.Instance().GetString("GUI.Tracker.SizeEditor.ObjSize");
            }
            /// <summary>
            /// Локализации компонента ZeroTimeSetterPCControl
            /// </summary>
            static public class ZeroTimeSetterText
            {
                ///
                /// Заголовок поля "Сброс счетчиков"
                /// 
                static public string ResetPeriodLabel => LocalizationStore.Instance().GetString("GUI.Tracker.ZeroTimeSetterPCControl.LabelResetPeriod");
                ///
                /// Заголовок поля "Опорное время"
                /// 
                static public string ZeroTimeLabel => LocalizationStore.Instance().GetString("GUI.Tracker.ZeroTimeSetterPCControl.LabelZeroTime");
                ///
                /// Значение "каждые 12 часов"
                /// 
                static public string ResetPeriod12HourOption => LocalizationStore.Instance().GetString("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriod12Hour");
                ///
                /// Значение "каждый день"
                /// 
                static public string ResetPeriod1DayOption => LocalizationStore.Instance().GetString("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriod1Day");
                ///
                /// Значение "каждую неделю"
                /// 
                static public string ResetPeriod7DayOption => LocalizationStore.Instance().GetString("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriod7Day");
                ///
                /// Значение "не сбрасывать"
                /// 
                static public string ResetPeriodNoResetOption => LocalizationStore.Instance().GetString("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriodNoReset");
            }
            /// <summary>
            /// Локализации компонента ZoneEditor
            /// </summary>
            static public class ZoneEditorText
            {
                ///
                /// Заголовок поля количества зон
                /// 
                static public string ZonesLabel => LocalizationStore.Instance().GetString("GUI.Tracker.ZoneEditor.Zones");
            }
        }

        /// <summary>
        /// Валидаторы
        /// </summary>
        static public class ValidatorText
        {
            ///
            /// Ошибка пути до папки
            /// 
            static public string FolderPathErrorMessage => LocalizationStore.Instance().GetString("GUI.Validator.ErrorFolderPath");
        }

        /// <summary>
        /// Локализация набора элементов окна плеера
        /// </summary>
        static public class VideoFrameViewerText
        {
            ///
            /// Заголовок окна Внимание
            /// 
            static public string AttentionTitle => LocalizationStore.Instance().GetString("GUI.VideoFrameViewer.Attention");
            ///
            /// Рамка нет подключения
            /// 
            static public string NoConnectionMessage => LocalizationStore.Instance().GetString("GUI.VideoFrameViewer.NoConnection");
            ///
            /// Рамка нет данных
            /// 
            static public string NoVideoDataMessage => LocalizationStore.Instance().GetString("GUI.VideoFrameViewer.NoData");
            ///
            /// Рамка не авторизован
            /// 
            static public string NotAuthorizedMessage => LocalizationStore.Instance().GetString("GUI.VideoFrameViewer.NotAuthorized");
            ///
            /// Окно Нет видеоархива
            /// 
            static public string NoVideoArchiveMessage => LocalizationStore.Instance().GetString("GUI.VideoFrameViewer.NoVideoArchive");
            ///
            /// Рамка загрузка
            /// 
            static public string WaitMessage => LocalizationStore.Instance().GetString("GUI.VideoFrameViewer.Wait");
        }

        /// <summary>
        /// Локализации компонентов видеостены
        /// </summary>
        static public class VideowallText
        {
            ///
            /// Сообщение "Видеомонитор не поддерживает аналитику видеостен. Требуется обновление прошивки видеомонитора."
            /// 
            static public string AlarmMonitorNotSupportedMessage => LocalizationStore.Instance().GetString("GUI.Videowall.AlarmMonitorNotSupported");
            ///
            /// Заголовок вкладки "Камеры"
            /// 
            static public string CamerasLabel => LocalizationStore.Instance().GetString("GUI.Videowall.Cameras");
            ///
            /// Сообщение "Выберите камеру"
            /// 
            static public string ChooseCameraLabel => LocalizationStore.Instance().GetString("GUI.Videowall.ChooseCamera");
            ///
            /// Сообщение "Выберите раскладку экранов для настройчики видеостены"
            /// 
            static public string ChooseGridLabel => LocalizationStore.Instance().GetString("GUI.Videowall.ChooseGrid");
            ///
            /// Заголовок вкладки "Настройка"
            /// 
            static public string ConfiguratorLabel => LocalizationStore.Instance().GetString("GUI.Videowall.Configurator");
            ///
            /// Заголовок вкладки "Сетка"
            /// 
            static public string ConfiguratorGridHeader => LocalizationStore.Instance().GetString("GUI.Videowall.ConfiguratorGridHeader");
            ///
            /// Сообщение "Устройство не поддерживает возможность настройки видеостен."
            /// 
            static public string ConfigureNotSupportMessage => LocalizationStore.Instance().GetString("GUI.Videowall.ConfigureNotSupport");
            ///
            /// Сообщение "На устройстве отсутствует возможность дистанционного управления камерами. Вероятно, не купил лицензия."
            /// 
            static public string ConfigureNotSupportCamerasMessage => LocalizationStore.Instance().GetString("GUI.Videowall.ConfigureNotSupportCamerasControl");
            ///
            /// Заголовок вкладки "Контроллер"
            /// 
            static public string ControllerLabel => LocalizationStore.Instance().GetString("GUI.Videowall.Controller");
            ///
            /// Сообщение "Для настройки раскладки раскладки экранов перетаскивайте найденные мониторы в редактор сетки экранов."
            /// 
            static public string DragInGridLabel => LocalizationStore.Instance().GetString("GUI.Videowall.DragInGrid");
            ///
            /// Заголовок вкладки "Раскладка"
            /// 
            static public string GridsLabel => LocalizationStore.Instance().GetString("GUI.Videowall.Grids");
            ///
            /// Заголовок поля с выбором типа видеостен
            /// 
            static public string GridTypeLabel => LocalizationStore.Instance().GetString("GUI.Videowall.GridType");
            ///
            /// Сетка 2X4
            /// 
            static public string GridType2X4Option => LocalizationStore.Instance().GetString("GUI.Videowall.GridType2X4");
            ///
            /// Сетка 2X6
            /// 
            static public string GridType2X6Option => LocalizationStore.Instance().GetString("GUI.Videowall.GridType2X6");
            ///
            /// Сетка 3X6
            /// 
            static public string GridType3X6Option => LocalizationStore.Instance().GetString("GUI.Videowall.GridType3X6");
            ///
            /// Сетка 4X8
            /// 
            static public string GridType4X8Option => LocalizationStore.Instance().GetString("GUI.Videowall.GridType4X8");
            ///
            /// Сообщение "Получение списка камер..."
            /// 
            static public string LoadingClientsInfoMessage => LocalizationStore.Instance().GetString("GUI.Videowall.LoadingClientsInfo");
            ///
            /// Сообщение "Видеомонитор не поддерживает аналитику видеостен. Требуется обновление прошивки видеомонитора."
            /// 
            static public string LocalMonitorNotSupportedMessage => LocalizationStore.Instance().GetString("GUI.Videowall.LocalMonitorNotSupportCamerasControl");
            ///
            /// Заголовок поля IP видеомонитора видеостены
            /// 
            static public string MonitorLabel => LocalizationStore.Instance().GetString("GUI.Videowall.Monitor");
            ///
            /// Заголовок поля ввода IP адреса видеомонитора одиночного экрана
            /// 
            static public string MonitorAddressLabel => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorAdress");
            ///
            /// Сообщение "Мониторы не выбраны. Выберите монитор на форме "Монитор"."
            /// 
            static public string MonitorNotSelectedMessage => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorNotSelected");
            ///
            /// Сообщение "Мониторы еще не выбраны. Иконка SN содержит статус найден-не найден. Для подключения к видеостене IP адрес. "
            /// 
            static public string MonitorNotSelectedInfoMessage => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorNotSelectedInfo");
            ///
            /// Заголовок поля макс. количества мониторов
            /// 
            static public string MonitorNumLabel => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorNum");
            ///
            /// Заголовок вкладки состояния видеомониторов
            /// 
            static public string MonitorsTreeLabel => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorsTree");
            ///
            /// Сообщение "Доступность монитора: Недоступен"
            /// 
            static public string MonitorUnavailableMessage => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorUnavailable");
            ///
            /// Подсказка "Проверьте видеомонитор, возможно он временно недоступен."
            /// 
            static public string MonitorUnavailableInfoMessage => LocalizationStore.Instance().GetString("GUI.Videowall.MonitorUnavailableInfo");
            ///
            /// Заголовок поля позиции видеостены
            /// 
            static public string MonitorVideowallPositionLabel => LocalizationStore.Instance().GetString("GUI.Videowall.MonitoVideowallPosition");
            ///
            /// Сообщение "Нет"
            /// 
            static public string NoOption => LocalizationStore.Instance().GetString("GUI.Videowall.No");
            ///
            /// Сообщение "Без выбора"
            /// 
            static public string NoSelectionOption => LocalizationStore.Instance().GetString("GUI.Videowall.NoSelection");
            ///
            /// Сообщение "Видеомонитор не поддерживает аналитику видеостен. Требуется обновление прошивки видеомонитора."
            /// 
            static public string OverviewMonitorNotSupportedMessage => LocalizationStore.Instance().GetString("GUI.Videowall.OverviewMonitorNotSupported");
            ///
            /// Сообщение "Производится выбор мониторов. Подождите..."
            /// 
            static public string PleaseWaitMessage => LocalizationStore.Instance().GetString("GUI.Videowall.PleaseWait");
            ///
            /// Сообщение "Поиск мониторов и IP адресов видеостены..."
            /// 
            static public string SearchMonitorsAndIpLabel => LocalizationStore.Instance().GetString("GUI.Videowall.SearchMonitorsAndIp");
            ///
            /// Сообщение "Выбирите мониторы для настройки раскладки экранов."
            /// 
            static public string SelectMonitorLabel => LocalizationStore.Instance().GetString("GUI.Videowall.SelectMonitor");
            ///
            /// Заголовок столбца "Мониторы"
            /// 
            static public string ShowMonitorsNumberOption => LocalizationStore.Instance().GetString("GUI.Videowall.ShowMonitorsNumber");
            ///
            /// Сообщение "Синхронизация мониторов видеостены..."
            /// 
            static public string SynchronizationLabel => LocalizationStore.Instance().GetString("GUI.Videowall.Synchronization");
            ///
            /// Заголовок поля имя видеостены
            /// 
            static public string VideowallNameLabel => LocalizationStore.Instance().GetString("GUI.Videowall.VideowallName");
            ///
            /// Сообщение "Да"
            /// 
            static public string YesOption => LocalizationStore.Instance().GetString("GUI.Videowall.Yes");
        }
    }
}
