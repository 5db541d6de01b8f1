/*
 * Streams archive-recording state changes of one camera channel as multipart XML parts. Idle
 * packets go out between them whenever the time helper allows. It validates the request, builds
 * the response context used for XML serialization, attaches a private queue to the shared channel,
 * and loops until stopped or until a write fails. Only events whose ChannelState reports a changed
 * ArchiveRec become ArchiveRecChangedEvent parts; all other events are dropped. The finally block
 * detaches the queue in every outcome.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using SymeZo.RequestProcessors;

namespace CameraStreamsStatistics
{
    [RawRequestProcessorRegInfo(NeedAuth = true, NeedLicense = false, RequestName = "events",
        RequestProcessorType = typeof(EventsProcessor))]
    internal class EventsProcessor : ServerCore.RequestProcessorBase
    {
        private readonly RtChannelsProvider _channelsProvider;
        private readonly DataQueue<CoreEvent> _eventQueue = new DataQueue<CoreEvent>(10, false, false);
        private readonly Imaging.CameraSource _cameraSource;
        private readonly Guid _queueId = Guid.NewGuid();

        private RealTimeCameraChannel _channel;
        private ServerCore.ResponseContext _responseContext;

        public EventsProcessor(ServerCore.RequestContext context, IAuthorizator authorizator, IChannelsConfigReader channelsConfig,
            RtChannelsProvider channelsProvider,
            Imaging.CameraSource cameraSource) : base(context, authorizator, channelsConfig)
        {
            _channelsProvider = channelsProvider;
            _cameraSource = cameraSource;
        }

        protected override void AfterConstruct()
        {
            // Chunked transfer lets the multipart stream run on without a known length.
            GetResponse().SetSendChunked(true);
            GetResponse().SetContentType(Imaging.ContentTypes.MultipartMixed);
            GetResponse().AddHeader("Cache-Control", "no-cache,no-store,max-age=0,must-revalidate");
            GetResponse().AddHeader("Pragma", "no-cache");
            GetResponse().AddHeader("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");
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

        private void AttachToChannel()
        {
            _channel = _channelsProvider.GetOrCreateChannel(GetRequestedChannelId(), GetUser());
            _channel.AttachEventQueue(_queueId, _eventQueue);
            _channel.StartEventsProcessing();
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

                // Must exist before the loop, because BuildEventPacket serializes with it.
                _responseContext = ServerCore.ResponseContext.Create(GetParameters(),
                    GetRequest().GetAcceptTypes(),
                    true);
                AttachToChannel();

                using var eEventPumper = _cameraSource.GetStreamFactory().CreateStream(GetResponse().GetOutputStream(), 5,
                    0);

                // Null at the start, so the first event carrying a ChannelState is always sent,
                // whatever its state. After that, only a change from the last sent value produces
                // a packet. Example: the states true, true, false send two packets.
                bool? lastArchiveRec = null;

                var lastTimeSend = Environment.TickCount;
                while (!IsStopped)
                {
                    var newEvent = _eventQueue.Dequeue(1000);
                    byte[] packet;
                    if (newEvent != null && newEvent.ChannelState != null &&
                        !Equals(lastArchiveRec, newEvent.ChannelState.ArchiveRec))
                    {
                        lastArchiveRec = newEvent.ChannelState.ArchiveRec;
                        var archiveRecState = newEvent.ChannelState.ArchiveRec
                            ? ArchiveRecState.On
                            : ArchiveRecState.Off;

                        packet = BuildEventPacket(new ArchiveRecChangedEvent { ArchiveRecState = archiveRecState });
                    }
                    else if (AppServices.TimeHelper.xHYMlHla6A(ref lastTimeSend,
                                 2500d))
                    {
                        packet = BuildIdlePacket();
                    } else {
                        // Neither a state change nor an idle packet is due, so nothing is written
                        // on this pass.
                        continue;
                    }

                    if (!eEventPumper.TryWrite(packet, 0, packet.Length, false))
                    {
                        // A failed write ends the stream; the queue is detached in the finally
                        // block.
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

        private void DetachFromChannel()
        {
            // The channel stored by attaching; null when none was obtained.
            var eReceiver = _channel;
            eReceiver?.DetachEventQueue(_queueId);
        }

        private byte[] BuildEventPacket(SymeZo.RequestProcessors.Event eEvent)
        {
            var eventData = ServerCore.RequestProcessorBase.SerializeXml(eEvent, _responseContext);

            // The part header carries the XML length and the event's own time, which defaults to
            // UtcNow when the event object is created.
            var header = Imaging.DateParser.BuildPartHeader("text/xml", eventData.Length,
                eEvent.EventTime);

            // Header bytes come first and the XML follows at offset header.Length.
            var packet = new byte[header.Length + eventData.Length];
            Buffer.BlockCopy(header, 0, packet, 0, header.Length);
            Buffer.BlockCopy(eventData, 0, packet, header.Length, eventData.Length);
            return packet;
        }
    }
}
