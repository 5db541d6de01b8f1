/*
 * Streams real-time events of one camera channel to the client for as long as the request runs. It
 * first runs authentication, channel and real-time permission checks, then attaches its own queue
 * to a shared channel from RtChannelsProvider. Each dequeued event is serialized behind a part
 * header and written to the response through a stream from the camera source. The loop ends when
 * the processor is stopped or a write fails. The finally block then detaches the queue, including
 * after an exception.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace CameraStreamsStatistics
{
    [RawRequestProcessorRegInfo(NeedAuth = true, NeedLicense = false, RequestName = "cameraevents",
        RequestProcessorType = typeof(CameraEventsProcessor))]
    internal class CameraEventsProcessor : ServerCore.RequestProcessorBase
    {
        private readonly RtChannelsProvider _channelsProvider;
        private readonly DataQueue<CoreEvent> _eventQueue = new DataQueue<CoreEvent>(10, false, false);
        private readonly Imaging.CameraSource _cameraSource;
        /// <summary>
        /// Identifies this request's queue to the channel, both when attaching and when detaching.
        /// </summary>
        private readonly Guid _queueId = Guid.NewGuid();

        private RealTimeCameraChannel _channel;

        public CameraEventsProcessor(ServerCore.RequestContext context, IAuthorizator authorizator,
            IChannelsConfigReader channelsConfig, RtChannelsProvider channelsProvider,
            Imaging.CameraSource cameraSource) : base(context, authorizator, channelsConfig)
        {
            _channelsProvider = channelsProvider;
            _cameraSource = cameraSource;
        }

        public override void ProcessRequest()
        {
            try
            {
                GetRequest().GetInputStream().Close();

                if (!ValidateRequest())
                {
                    return;
                }

                AttachToChannel();

                using var eEventPumper = _cameraSource.GetStreamFactory().CreateStream(GetResponse().GetOutputStream(), 5,
                    0);

                while (!IsStopped)
                {
                    var coreEvent = _eventQueue.Dequeue(1000);
                    // Nothing was dequeued, so the loop goes round and checks IsStopped again
                    // before the next wait.
                    if (coreEvent == null)
                    {
                        continue;
                    }

                    using var xPacket = CreateEventChunk(coreEvent);
                    if (!eEventPumper.TryWrite(xPacket.GetBuffer(), xPacket.GetOffset(),
                        xPacket.GetLength(), false))
                    {
                        // A failed write ends the loop; the finally block then detaches the queue.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Imaging.Log.Error(ex, "Error in receiving events");
            }
            finally
            {
                DetachFromChannel();
            }
        }

        private void AttachToChannel()
        {
            // Stored in _channel before the attach so DetachFromChannel can undo it even if a
            // later step throws.
            _channel = _channelsProvider.GetOrCreateChannel(GetRequestedChannelId(), GetUser());
            _channel.AttachEventQueue(_queueId, _eventQueue);
            _channel.StartEventsProcessing();
        }

        private void DetachFromChannel()
        {
            // Uses the channel stored by attaching; it is null when no channel was obtained, so
            // detaching also runs when attaching failed part way.
            var eReceiver = _channel;
            eReceiver?.DetachEventQueue(_queueId);
        }

        private EventStreamChunk CreateEventChunk(CoreEvent eEvent)
        {
            var eventData = Buffers.EventSerializer.Serialize(eEvent);

            var header = Imaging.DateParser.BuildPartHeader("event, ", eventData.Length,
                eEvent.RawEvent.EventTime);

            // The packet is the header followed by the serialized event; for a 40-byte header and
            // a 100-byte event it is 140 bytes, with the event starting at offset 40.
            var packet = new byte[header.Length + eventData.Length];
            Buffer.BlockCopy(header, 0, packet, 0, header.Length);
            Buffer.BlockCopy(eventData, 0, packet, header.Length, eventData.Length);

            return Imaging.EventStreamChunkFactory.Create(packet);
        }

        private bool ValidateRequest()
        {
            if (!CheckAuthentication())
            {
                return false;
            }

            if (!CheckChannel())
            {
                return false;
            }

            if (!CheckRealtimePermission())
            {
                return false;
            }

            return true;
        }
    }
}
