/*
 * Runs a background loop that keeps a BiostarWebSocketClient session open, reads its messages,
 * turns each into an Event and raises Received for it. The loop starts in the constructor, so
 * creating the object starts receiving, and Dispose cancels the shared token to stop it. An
 * exception from connecting, reading or a handler is logged, and the outer loop then connects
 * again, so a dropped session is reopened until cancellation. Messages that fail to parse, or that
 * parse to something other than an Event, are logged and dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BioStar.Rest.Models
{
    public class EventReceiver : IDisposable
    {
        public event EventHandler<Event> Received;

        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly BiostarWebSocketClient _client;

        public EventReceiver(BiostarWebSocketClient connector)
        {
            _client = connector;
            // The token given to Task.Run only keeps the task from starting if it is already
            // cancelled; after that, only the loop's own checks of the token end receiving.
            Task.Run(ReceiveLoop, _cancellationTokenSource.Token);
        }

        private async void ReceiveLoop()
        {
            while(!_cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // The using disposes the session whenever the inner loop is left, by
                    // cancellation or by an exception, before the outer loop opens a new one.
                    using (var session = await _client.ConnectWithRetryAsync(_cancellationTokenSource.Token))
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        if (TryParse(await session.ReceiveAsync(_cancellationTokenSource.Token), out Event receivedEvent))
                        {
                            OnEventReceived(receivedEvent);
                        }
                    }
                }
                catch(Exception exception)
                {
                    BiostarPlugin.GetLogger().LogExceptionTimestamped(exception, @"Torvinix.Biostar2. Error receiving events.");
                }
            }
        }

        /// <summary>
        /// Parsing has two stages: EventParser must accept the JSON, and the result must also be an
        /// Event. An EventBase of any other kind is logged as an unknown entity. On false the out
        /// value is null.
        /// </summary>
        private static bool TryParse(string message, out Event hcoEvent)
        {
            hcoEvent = null;

            if(!EventParser.TryParseEvent(message, out EventBase jssEvent))
            {
                BiostarPlugin.GetLogger().LogText($"Can't parse Json message:\r\n{message} ");
                return false;
            }

            hcoEvent = jssEvent as Event;
            if (hcoEvent == null)
            {
                BiostarPlugin.GetLogger().LogText($"Received unknown entity:\r\n{message} ");
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
        }

        protected virtual void OnEventReceived(Event hcoEvent)
        {
            // Handlers run on the receive loop's thread. An exception from a handler reaches the
            // catch in ReceiveLoop, so it is logged and the session is closed and reopened.
            Received?.Invoke(this, hcoEvent);
        }
    }
}
