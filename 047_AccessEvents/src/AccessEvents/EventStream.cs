using System;
using PluginContracts;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace AccessEvents
{
    /// <summary>
    /// Сохраняет последние полученные события.
    /// </summary>
    internal class SyncState
    {
        /// <summary>
        /// Дата получения последнего события.
        /// </summary>
        public DateTime EventLastDate { get; private set; }

        /// <summary>
        /// Последние события.
        /// </summary>
        private readonly List<AccessEvent> cachedEvents = new List<AccessEvent>();

        /// <summary>
        /// Возвращает последние события.
        /// </summary>
        public List<AccessEvent> GetCachedEvents() => this.cachedEvents;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SyncState()
        {
            // Starts five seconds in the past so events stamped just before startup are still
            // picked up; anything older is never delivered.
            this.EventLastDate = DateTime.Now - TimeSpan.FromSeconds(5);
        }

        /// <summary>
        /// Обновляет дату последнего события.
        /// </summary>
        public void MarkSeen(AccessEvent eventDto)
        {
            // Throws if EventTime is null or not in the expected pattern, which aborts the whole
            // fetch and triggers a reconnect.
            var eventDate = EventTimeFormat.ParseEventTime(eventDto.EventTime);

            // Overwrites rather than takes the maximum, so the last event in server order sets the
            // new lower bound.
            this.EventLastDate = eventDate;
        }

        /// <summary>
        /// Обновляет последние события.
        /// </summary>
        public void ReplaceCache(List<AccessEvent> events)
        {
            // An empty poll keeps the previous cache and date, so duplicates from the last batch
            // stay filtered.
            if (!events.Any())
            {
                return;
            }

            // The cache holds only the most recent non-empty batch; the same list instance is
            // returned by GetCachedEvents.
            this.GetCachedEvents().Clear();
            this.GetCachedEvents().AddRange(events);
            // Moves the lower bound 1 ms forward, because the timestamps carry whole seconds only;
            // the cache still rejects same-second events by Id.
            this.EventLastDate = this.EventLastDate.AddMilliseconds(1);
        }
    }

    /// <summary>
    /// Получение новых событий.
    /// </summary>
    internal class EventSyncer
    {
        /// <summary>
        /// Запрос событий.
        /// </summary>
        private readonly TransactionService transactionService;

        /// <summary>
        /// Последние события.
        /// </summary>
        private readonly SyncState eventLast;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="transactionService">Запрос событий.</param>
        /// <param name="eventLast">Последние события.</param>
        public EventSyncer(TransactionService transactionService, SyncState eventLast)
        {
            this.transactionService = transactionService;
            this.eventLast = eventLast;
        }

        /// <summary>
        /// Получает новые события.
        /// </summary>
        /// <param name="cancellationToken">Отмена.</param>
        /// <returns>Новые события.</returns>
        public async Task<List<AccessEvent>> FetchNewEventsAsync(CancellationToken cancellationToken)
        {
            // The query window spans from the last seen time to one day past the later of it and
            // now, so events after more than a day without any are still fetched.
            var eventStart = this.eventLast.EventLastDate;
            var eventEnd = (eventStart > DateTime.Now ? eventStart : DateTime.Now) + TimeSpan.FromDays(1);
            var eventDtos = await this.transactionService.GetTransactionsAsync(eventStart, eventEnd, cancellationToken);
            var result = new List<AccessEvent>();
            // Every event of the batch is checked against the previous state before any is
            // marked, so events of the same second in one batch all come.
            foreach (var eventDto in eventDtos.Where(this.IsNewEvent).ToList())
            {
                this.eventLast.MarkSeen(eventDto);
                result.Add(eventDto);
            }
            // Runs after the loop so IsNewEvent compares against the previous batch, not the one
            // being built.
            this.eventLast.ReplaceCache(result);

            return result;
        }

        /// <summary>
        /// Проверяет следует ли получить событие.
        /// </summary>
        /// <param name="eventDto">Событие.</param>
        /// <returns>Истина - следует, ложь - нет.</returns>
        public bool IsNewEvent(AccessEvent eventDto)
        {
            // Ids from the last non-empty batch are rejected even if the server returns them again
            // at the boundary second.
            if (this.eventLast.GetCachedEvents().Any(eventDtoLast => eventDtoLast.Id == eventDto.Id))
            {
                return false;
            }

            var eventDate = EventTimeFormat.ParseEventTime(eventDto.EventTime);

            // Strictly greater, so an event exactly at EventLastDate is skipped unless its date
            // was just passed by the cache bump.
            var eligible = eventDate > this.eventLast.EventLastDate;

            return eligible;
        }
    }

    /// <summary>
    /// Получение событий.
    /// </summary>
    public class EventReceiver : IDisposable
    {
        /// <summary>
        /// Подключение к серверу.
        /// </summary>
        private readonly ConnectionManager connectionManager;

        /// <summary>
        /// Ожидание между запросами.
        /// </summary>
        private readonly PollTimer pollTimer;

        /// <summary>
        /// Отмена.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Последние полученные события.
        /// </summary>
        private readonly SyncState eventLast = new SyncState();

        /// <summary>
        /// Присваивает/удаляет обработчик получения события.
        /// </summary>
        private EventHandler<AccessEvent> eventReceived;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="connectionManager">Подключение к серверу.</param>
        /// <param name="pollInterval">Параметр ожидания между запросами.</param>
        public EventReceiver(ConnectionManager connectionManager, int pollInterval)
        {
            this.connectionManager = connectionManager;
            this.pollTimer = new PollTimer(pollInterval);
            // The loop starts in the constructor, so handlers added afterwards may miss the first
            // events.
            Task.Run(this.Receive, this.cancellationTokenSource.Token);
        }

        /// <summary>
        /// Присваивает обработчик получения события.
        /// </summary>
        public event EventHandler<AccessEvent> EventReceived
        {
            add => this.eventReceived += value;

            remove => this.eventReceived -= value;
        }

        /// <summary>
        /// Завершает получение событий.
        /// </summary>
        public void Dispose()
        {
            IntegrationPlugin.GetHost().LogDebug("ZkBioSecurity. Finishing receiving events.");
            // Cancels waits and requests; the receive loop then exits on its next check.
            this.cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Получает события.
        /// </summary>
        private async void Receive()
        {
            var token = this.cancellationTokenSource.Token;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    // Each connection gets its own service and syncer, but shares eventLast, so
                    // deduplication survives reconnects.
                    using (var auth = await this.connectionManager.ConnectWithRetryAsync(token))
                    {
                        var transactionService = new TransactionService(auth);
                        var eventSyncer = new EventSyncer(transactionService, this.eventLast);

                        while (!token.IsCancellationRequested)
                        {
                            var eventDtos = await eventSyncer.FetchNewEventsAsync(token);

                            foreach (var eventDto in eventDtos)
                            {
                                // Handlers run on the polling thread; an exception thrown by one
                                // is caught below and forces a reconnect.
                                this.OnEventReceived(eventDto);
                            }

                            // The wait follows delivery, so a slow handler lengthens the polling
                            // period.
                            await this.pollTimer.WaitAsync(token);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    IntegrationPlugin.GetHost().LogDebug("ZkBioSecurity. Events receiving canceled.");
                }
                catch (Exception e)
                {
                    // Any other failure is logged and the outer loop reconnects immediately
                    // without a delay.
                    IntegrationPlugin.GetHost().LogException(e, "ZkBioSecurity. Error receiving events.");
                }
            }
        }

        /// <summary>
        /// Возбуждает событие получения события.
        /// </summary>
        /// <param name="eventDto">Данные.</param>
        private void OnEventReceived(AccessEvent eventDto)
        {
            this.eventReceived?.Invoke(this, eventDto);
        }
    }
}
