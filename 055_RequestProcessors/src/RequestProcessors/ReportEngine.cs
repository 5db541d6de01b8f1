using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.Schedule;
using Gardalor.ScheduledReports;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Движок для построения периодических отчетов
    /// </summary>
    public sealed class ReportEngine
    {
        /// <summary>
        /// Список объектов отчётов, содержащих настройки для формирования и отправки отчётов для каждого действия отдельно
        /// </summary>
        private ConcurrentBag<ScheduledReportBatch> _ReportData;

        /// <summary>
        /// Очередь идентификаторов действий для обработки задач на формирование отчёта
        /// </summary>
        private ConcurrentQueue<Guid> _QueueGeneartorIdsForReportDatas;

        /// <summary>
        /// Отправщик периодических отчетов на почту
        /// </summary>
        private readonly IScheduledReportSender<MailScheduledReportSettingsForSend> _MailReportSender;

        /// <summary>
        /// Отправщик периодических отчетов в файл
        /// </summary>
        private readonly IScheduledReportSender<FileScheduledReportSettingsForSend> _FileReportSender;

        /// <summary>
        /// Доступ к файлу конфигурации
        /// </summary>
        private readonly ICommonConfigReader _ConnfReader;

        /// <summary>
        /// Идентификатор текущего сервера
        /// </summary>
        private readonly Guid _gCurrentRootServerId;

        /// <summary>
        /// Токен для остановки задач
        /// </summary>
        private CancellationTokenSource _CancelConstructorExecutor;

        /// <summary>
        /// Логгер движка для построения отчетов
        /// </summary>
        private readonly Logger _Logger = LoggerFactory.CreateLogger("ScheduledReports");

        /// <summary>
        /// Создаёт движок с необходимыми параметрами
        /// </summary>
        /// <param name="connector"></param>
        public ReportEngine(
            EngineContext connector,
            ICommonConfigReader _iConfigReader,
            Guid _gCurrentRootServerId)
        {
            _ConnfReader = _iConfigReader;

            this._gCurrentRootServerId = _gCurrentRootServerId;

            _QueueGeneartorIdsForReportDatas = new ConcurrentQueue<Guid>();

            _ReportData = new ConcurrentBag<ScheduledReportBatch>();

            _MailReportSender = new MailReportSender(connector);

            _FileReportSender = new ScheduledReportSender();

            _Logger.Trace($"Report engine created");
        }

        /// <summary>
        /// Добавляет настройки формирования и отправки отчётов действия в объект отчёта <see cref="ScheduledReportBatch"/>;
        /// если список объектов отчётов пуст, ничего не делает
        /// </summary>
        /// <param name="sendReportAction"></param>
        public void ExecuteReportAction(ISendScheduledReportAction sendReportAction)
        {
            try
            {
                var ActionId = sendReportAction.ActionId;

                _Logger.Trace($"Report action {ActionId} started");

                // An empty list means GenerateActionReports has not yet created any batch, so
                // settings for this action are dropped rather than stored.
                if (!_ReportData.Any())
                {
                    _Logger.Trace($"Report generators list is empty (no analysts enabled), skipping report generation for action {ActionId}...");
                    return;
                }


                InitializeAction(sendReportAction);


                // This only affects the log message. In both cases the new settings are added to
                // the existing ones, not swapped in for them.
                string reportMode = _ReportData.Any(r => r.ReportId == ActionId) ? "replaced" : "added";
                _Logger.Trace("Report settings is " + reportMode);

                var ReportData = _ReportData.FirstOrDefault(r => r.ReportId == ActionId);

                if(ReportData is null)
                {
                    ReportData = new ScheduledReportBatch(ActionId);
                    _ReportData.Add(ReportData);
                }

                var settingsList = sendReportAction.CreateReportSettingsForSend();

                // Channels are re-read from the config on each call, so changes in the config file
                // apply to settings added later.
                var BasicServerChannelsIds = _ConnfReader.GetCommonConfig().GetServerChannels(_gCurrentRootServerId).Select(ch => ch.Id);

                foreach (var settings in settingsList)
                {
                    // Only the current server's channels are kept. Settings with none left are
                    // still queued, with an empty channel list.
                    settings.ReportSettings.ChannelIds = settings.ReportSettings.ChannelIds.Intersect(BasicServerChannelsIds).ToList();
                }


                foreach (var settings in settingsList)
                {
                    ReportData.SettingsToSend.Add(settings);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error(ex, "Failed to generate a scheduled report");
            }
        }

        /// <summary>
        /// Создает объекты отчётов на базе задач, после этого запускает построитель отчётов, если он не запущен
        /// </summary>
        /// <param name="AnalyticScheduledTasksList">Список задач</param>
        /// <param name="reportGeneratorList">Список генераторов аналитик</param>
        public void GenerateActionReports(
                                List<AnalyticScheduledTask> AnalyticScheduledTasksList, 
                                      IReadOnlyList<IScheduledReportGenerator> reportGeneratorList)
        {
            foreach (var task in AnalyticScheduledTasksList
                                                .SelectMany(task => task.Actions.OfType<ISendScheduledReportAction>())
                                                .ToList())
            {
                try
                {
                    InitializeAction(task);

                    var settingsList = task.CreateReportSettingsForSend();

                    // The id is queued before any generator matches, so an action with no matching
                    // generator still cycles through the queue, and Generator returns early for
                    // it.
                    this._QueueGeneartorIdsForReportDatas.Enqueue(task.ActionId);

                    foreach (var settings in settingsList)
                    {
                        AddGeneratorToReportData(
                            task.ActionId,
                            settings.AnalystId,
                            reportGeneratorList);
                    }
                }
                catch (Exception ex)
                {
                    _Logger.Error(ex, $"Failed to create report generator for action {task.ActionId}");
                }
            }

            // The loop is started only if none is running: either it was never started or it has
            // been cancelled. It is also not started while no batch exists, for example when no
            // generator matched.
            if ((_CancelConstructorExecutor is null || 
                _CancelConstructorExecutor.IsCancellationRequested) &&
               !_ReportData.IsEmpty)
            {
                RunConstructorExecutor();
            }
        }

        /// <summary>
        /// Останавливает построитель отчётов и очищает список объектов отчётов и очередь действий
        /// </summary>
        public void ResetReports()
        {
            StopConstructorExecutor();

            // New collections are created instead of being cleared, so the cancelled loop keeps
            // working only on the old ones and does not see new data.
            _ReportData = new ConcurrentBag<ScheduledReportBatch>();

            _QueueGeneartorIdsForReportDatas = new ConcurrentQueue<Guid>();
        }

        /// <summary>
        /// Для генератора с подходящей аналитикой создаёт объект отчёта <see cref="ScheduledReportBatch"/>
        /// с идентификатором действия, если такого ещё нет, и добавляет в него построитель отчёта
        /// </summary>
        /// <param name="ActionId">Идентификатор действия</param>
        /// <param name="analystId">Идентификатор аналитики</param>
        /// <param name="reportGeneratorList">Список генераторов</param>
        private void AddGeneratorToReportData(
            Guid ActionId, 
            Guid analystId, 
            IEnumerable<IScheduledReportGenerator> reportGeneratorList)
        {
            foreach (IScheduledReportGenerator reportGenerator in reportGeneratorList)
            {
                // A generator is matched when the settings' AnalystId equals the GUID of the
                // generator's runtime type.
                var IsKnow = reportGenerator != null && analystId.Equals(reportGenerator.GetType().GUID);
                if (!IsKnow)
                {
                    continue;
                }

                var ReportData = _ReportData.FirstOrDefault(r => r.ReportId == ActionId);

                // A runner is added only when the batch is first created. Later matches for the
                // same action, such as a second analyst, add no runner.
                if (ReportData is null)
                {
                    ReportData = new ScheduledReportBatch(ActionId);
                    _ReportData.Add(ReportData);
                    var runner = new ScheduledReportRunner2(reportGenerator);
                    ReportData.PendingResults.Add(runner);
                }
            }
        }

        /// <summary>
        /// Запускает путем создания <see cref="Task"/> процесс построителя отчёта на выполнение в отдельном потоке 
        /// </summary>
        private void RunConstructorExecutor()
        {
            // The load happens before the loop starts, so report building inside the loop finds
            // this assembly already loaded.
            System.Reflection.Assembly.Load("EPPlus, Version=4.5.1.0");
            _CancelConstructorExecutor = new CancellationTokenSource();

            // LongRunning asks the scheduler for a dedicated thread, because the loop runs until
            // cancellation rather than finishing quickly.
            Task reportTask = new Task(RunEngineLoop, TaskCreationOptions.LongRunning);

            reportTask.Start();

            _Logger.Trace($"Report engine started");
        }

        /// <summary>
        /// Останавливает и обнуляет все ранее инициализированные и работающие задачи
        /// </summary>
        private void StopConstructorExecutor()
        {
            // The method does nothing if the loop never started or was already stopped, so calling
            // it twice is harmless.
            if (_CancelConstructorExecutor is null || _CancelConstructorExecutor.IsCancellationRequested)
            {
                return;
            }

            // The source is cancelled but not replaced, so GenerateActionReports later sees
            // IsCancellationRequested and starts a fresh loop.
            _CancelConstructorExecutor.Cancel();

            _Logger.Trace($"Report engine stopped");
        }

        /// <summary>
        /// Отвечает за непосредственно формирование и отправку отчётов. Берёт одни настройки из объекта отчёта действия
        /// и каждым построителем формирует по ним отчёт и сразу же отправляет его
        /// </summary>
        /// <param name="ActionId">Идентификатор действия</param>
        /// <param name="token"></param>
        private async Task Generator(Guid ActionId, CancellationToken token)
        {
            var wrapReportIntegration =
                _ReportData
                .FirstOrDefault(r => r.ReportId == ActionId);

            if (wrapReportIntegration is null)
            {
                this._Logger.Trace($"Report by actionId {ActionId} was not found!");
                return;
            }

            // Only one settings entry is taken per call. If the bag is empty, the action is
            // skipped until its id comes round again.
            if (!wrapReportIntegration
                    .SettingsToSend
                    .TryTake(out var reportSettings) || reportSettings is null)
            {
                // Nothing due: wait as the loop does on an empty queue, or cycling idle ids spins.
                await Task.Delay(100, token);
                return;
            }

            Guid analystId = default;

            foreach (var item in wrapReportIntegration.PendingResults)
            {
                // Получаем идентификатор аналитики
                analystId = reportSettings.AnalystId;

                _Logger.Trace($"Generating a report with analystId {analystId}");

                // Cancellation is checked before building and again before sending, so a stop does
                // not start new work. Work already under way ends only if RunAsync or SendAsync
                // honours the token.
                token.ThrowIfCancellationRequested();

                // Строим отчет 
                var report = await item.RunAsync(
                                                reportSettings,
                                                token);

                _Logger.Trace($"Sending a report for channel with analystId {analystId}");

                token.ThrowIfCancellationRequested();

                // Отправляем и(или) сохраняем отчёт
                switch (reportSettings.SenderType)
                {
                    ///Отправляем на почту
                    case ScheduledReportSenderType.Mail:
                        await _MailReportSender.SendAsync(
                                                report,
                                                (MailScheduledReportSettingsForSend)reportSettings,
                                                token);

                        break;

                    ///Сохраняем как файл
                    case ScheduledReportSenderType.File:
                        await _FileReportSender.SendAsync(
                                                report,
                                                (FileScheduledReportSettingsForSend)reportSettings,
                                                token);
                        break;
                }


                _Logger.Trace($"Sent a report for channel with analystId {analystId}");
            }
        }

        /// <summary>
        /// Обрабатывает очередь действий, пока не будет запрошена остановка
        /// </summary>
        /// <param name="token"></param>
        private async Task ProcessPendingActions(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (!_QueueGeneartorIdsForReportDatas.TryDequeue(out var id))
                    {
                        // An empty queue is polled every 100 ms; passing the token lets
                        // cancellation end the wait at once instead of after the delay.
                        await Task.Delay(100, token);
                        continue;
                    }

                    //Переставляем в конец очереди, будет обработан после всех
                    _QueueGeneartorIdsForReportDatas.Enqueue(id);

                    await Generator(id, token);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception e)
                {
                    _Logger.Error(e, "Exception in scheduled report engine");
                }
            }
        }

        /// <summary>
        /// Цикл построителя отчётов, выполняемый в отдельной задаче
        /// </summary>
        private async void RunEngineLoop()
        {
            try
            {
                // RunEngineLoop is async void, so an exception escaping here would not reach any
                // caller; this catch is the last place it is logged.
                await ProcessPendingActions(_CancelConstructorExecutor.Token);
            }
            catch (Exception e)
            {
                _Logger.Error(e, "Error in scheduled report engine");
            }
        }

        /// <summary>
        /// Внедряет зависимости в действие и инициализирует его
        /// </summary>
        /// <param name="sendReportAction">Действие</param>
        private static void InitializeAction(ISendScheduledReportAction sendReportAction)
        {
            // Every action gets a host created with an empty id, whichever server runs this code.
            IActionHost actionHost = ActionHostFactory.Create(Guid.Empty);
            ActionInjector injector = ServiceLocator.GetActionInjector();

            IAction action = (IAction)sendReportAction;

            injector.Inject(action);
            action.Initialize(actionHost);
        }
    }
}
