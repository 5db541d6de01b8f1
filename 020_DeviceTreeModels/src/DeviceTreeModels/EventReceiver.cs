/*
 * Runs a background loop that opens a session through the client and repeatedly fetches new events
 * through an EventSyncService built over the REST feed and a shared recent-event cache. Each
 * fetched message is passed to the subscribed handlers, then the loop waits on a
 * MinimumDelayWaiter set to the interval. Errors are logged and a new session is opened on the
 * next pass; Dispose cancels the token that ends both loops. Handlers are added and removed
 * without locks through compare-exchange on one delegate field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DorraTro.Client;
using FrameProviding;


namespace DeviceTreeModels
{
    public class EventReceiver : IDisposable
    {
        private readonly DorraTroClient client;
        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        private readonly int interval;
        private EventHandler<EventMessage> received;
        /// <summary>
        /// A field rather than a per-session local, so the cache outlives a failed session and is
        /// handed to each new reader.
        /// </summary>
        private readonly RecentEventCache<EventMessage> buffer = new RecentEventCache<EventMessage>(SystemClock.Instance);

        public EventReceiver(DorraTroClient client, int interval)
        {
            this.client = client;
            this.interval = interval;
            // Started last, after client and interval are set, because the loop reads both.
            Task.Run(ReceiveLoop, cancellation.Token);
        }

        private async void ReceiveLoop()
        {
            var token = cancellation.Token;
            var delay = new MinimumDelayWaiter(interval);
            // Outer pass: when a session throws, the error is logged and this loop opens a fresh
            // session unless cancellation was requested.
            while (!token.IsCancellationRequested)
                try
                {
                    using (var restClient = await client.StartSessionAsync(token))
                    {
                        var reader = new EventSyncService<EventMessage>(new ApiEventSource(new RestEventFeed(restClient)), buffer, SystemClock.Instance);
                        while (!token.IsCancellationRequested)
                        {
                            // Handlers run on the loop's thread, so a slow handler delays the next
                            // fetch.
                            foreach (var message in await reader.FetchNewEventsAsync(token)) OnReceived(message);
                            await delay.WaitAsync(token);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    DorraTroPlugin.GetLogger().VeK570Na9GU("DorraTro. Events receiving canceled.");
                }
                catch (Exception exception)
                {
                    DorraTroPlugin.GetLogger().f9y57Vlv7Ml(exception, "DorraTro. Error receiving events.");
                }
        }

        public void AddReceivedHandler(EventHandler<EventMessage> handler)
        {
            // If another thread changes the field between the read and the exchange,
            // CompareExchange returns that newer value and the loop retries the combine against
            // it.
            var current = received;
            EventHandler<EventMessage> previous;
            do
            {
                previous = current;
                var combined = (EventHandler<EventMessage>)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref received, combined, previous);
            } while (current != previous);
        }

        public void RemoveReceivedHandler(EventHandler<EventMessage> handler)
        {
            var current = received;
            EventHandler<EventMessage> previous;
            do
            {
                previous = current;
                // Removing a handler that was never added leaves the list unchanged; removing the
                // last one leaves null.
                var remaining = (EventHandler<EventMessage>)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref received, remaining, previous);
            } while (current != previous);
        }

        private void OnReceived(EventMessage message)
        {
            // With no subscribers the field is null and nothing is invoked.
            received?.Invoke(this, message);
        }

        public void Dispose()
        {
            DorraTroPlugin.GetLogger().VeK570Na9GU("DorraTro. Finish receiving events");
            cancellation.Cancel();
        }
    }

    internal class ApiEventSource : IEventFetcher<EventMessage>
    {
        private readonly RestEventFeed feed;

        public ApiEventSource(RestEventFeed feed)
        {
            this.feed = feed;
        }

        public async Task<List<EventMessage>> FetchEventsAsync(DateTime from, DateTime to, CancellationToken cancellationToken)
        {
            const string path = "api/eventsystem";
            var begin = TimestampFormat.FormatLocalTimestamp(from);
            // A null formatted time is sent as an empty parameter.
            var end = TimestampFormat.FormatLocalTimestamp(to);
            var parameters = new Dictionary<string, string>
            {
                {"beginDatetime", begin ?? ""},
                {"endDatetime", end ?? ""}
            };
            var events = await feed.GetListAsync<EventMessage>(path, parameters, cancellationToken);
            // Sorted ascending by the value from CJ4AiwnQvH7.
            return events.OrderBy(eventDto => eventDto.CJ4AiwnQvH7()).
                ToList();
        }
    }
}
