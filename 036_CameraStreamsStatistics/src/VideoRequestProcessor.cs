/*
 * Streams one camera's video, and sound where allowed, to an HTTP client as a chunked multipart
 * response, from either the live channel or the archive. The constructor creates the frame queue
 * that both sources fill. ParseRequestParameters decides the mode and settles `streamType`, and
 * AttachFrameQueues then connects the queue to a live channel or to an archive feeder.
 * ProcessRequest drains the queue, prefixing each frame with a text part header built by
 * BuildPartHeader and GetContentType. On every exit it disposes the queue and detaches the
 * sources.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;

using Imaging;
using ServerCore;
using Frames2;
using Buffers;

using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;

using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace CameraStreamsStatistics
{
    [RawRequestProcessorRegInfo (
        NeedAuth = true,
        NeedLicense = false,
        RequestName = "video",
        RequestProcessorType = typeof(VideoRequestProcessor)
    )]
    internal class VideoRequestProcessor:VideoRequestProcessorBase
    {
        private readonly IArchiveProvider archiveProvider;
        private readonly RtChannelsProvider channelsProvider;
        private readonly CameraSource cameraSource;
        private readonly ICameraStreamSettingsProvider streamSettingsProvider;

        private FrameQueue frameQueue;
        /// <summary>
        /// Sentinel meaning "no stream type chosen yet"; it is the parse default for the
        /// `streamtype` query value and is filtered out of the role lists from the settings
        /// provider.
        /// </summary>
        private const StreamTypes UndefinedStreamType = (StreamTypes)(-1);
        private StreamTypes streamType = UndefinedStreamType;
        private ArchiveFrameFeeder archiveFeeder;
        private readonly IFrameConverter frameConverter;

        public VideoRequestProcessor(
            RequestContext context,
            IAuthorizator authorizator,
            FrameSourceFactory frameSourceFactory,
            IArchiveProvider archive,
            IChannelsConfigReader channelsConfigReader,
            RtChannelsProvider channels,
            CameraSource source)
            :base(context, authorizator, channelsConfigReader, source)
        {
            archiveProvider = archive;
            channelsProvider = channels;
            cameraSource = source;
            // Live channels and the archive feeder both push into this one queue, so the send loop
            // in ProcessRequest reads from a single source whichever mode is active.
            frameQueue = new FrameQueue(300);
            frameConverter = frameSourceFactory.CreateFrameConverter();
            streamSettingsProvider = new CameraStreamSettingsProvider(channelsConfigReader);
        }

        protected override void AfterConstruct()
        {
            // Disabling all caching keeps proxies and browsers from replaying stale parts of this
            // never-ending response.
            GetResponse().SetSendChunked(true);
            GetResponse().SetContentType(ContentTypes.MultipartMixedReplace);
            GetResponse().AddHeader("Cache-Control",
                                   "no-cache,no-store,max-age=0,must-revalidate");
            GetResponse().AddHeader("Pragma", "no-cache");
            GetResponse().AddHeader("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");
        }

        /// <summary>
        /// Must run after ParseRequestParameters, because `streamType`, StartTime, speed and
        /// direction are set there. Live mode registers the shared queue with the channel under
        /// `requestId`, once for video and once for sound when allowed. Archive mode starts a
        /// feeder searching forward from StartTime with GreaterOrEqual.
        /// </summary>
        protected void AttachFrameQueues()
        {
            if (!IsArchive)
            {
                var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
                channel.AttachFrameQueue(streamType.ToVideoChannelStreamType(), requestId, frameQueue);
                if (CanPlaySound())
                {
                    channel.AttachFrameQueue(streamType.ToSoundChannelStreamType(), requestId, frameQueue);
                }
            }
            else
            {
                var query = new ArchiveSearchQuery(GetChannelId(), StartTime, GetUser(),
                                         PlaybackSpeed, IsForward, CanPlaySound(), SearchTypes.GreaterOrEqual);
                archiveFeeder = new ArchiveFrameFeeder(archiveProvider, query, frameQueue, true);
            }
        }

        /// <summary>
        /// Called from ProcessRequest's finally block. It detaches by `requestId` even for archive
        /// requests, because the channel is fetched or created either way. It then disposes any
        /// archive feeder and drops the queue reference.
        /// </summary>
        protected void DetachFrameQueue()
        {
            var channel = channelsProvider.GetOrCreateChannel(GetChannelId(), GetUser());
            if (channel != null)
            {
                channel.FullDetachFrameQueue(requestId);
            }
            if (archiveFeeder != null)
            {
                archiveFeeder.Dispose();
            }
            frameQueue = null;
        }

        /// <summary>
        /// Each check returns false as soon as it fails, so later checks never run. Once this
        /// returns false, ProcessRequest sends nothing further.
        /// </summary>
        private bool ParseRequestParameters()
        {
            if (!CheckMemResources())
                return false;
            ParseArchiveMode();
            if (IsArchive && !ParseSpeedAndTime())
                return false;
            if (!CheckChannel())
                return false;
            CheckSoundParam();
            if (GetQueryParameters().ContainsKey("streamtype"))
                streamType =
                    GatewayHelpers.ParseStreamType(GetQueryParameters()["streamtype"], UndefinedStreamType);

            // In archive mode the requested type must equal the channel's archive-role stream. An
            // omitted `streamtype` stays Undefined and is rejected unless the provider also
            // returns Undefined.
            if (IsArchive)
            {
                var availableStreamType = streamSettingsProvider.GetAnyStreamTypeByRole(GetChannelId(), CameraStreamRole.Archive);
                if (streamType != availableStreamType)
                {
                    // The rejection is sent as a 200 response with a text body. Returning false
                    // keeps the streaming loop from starting.
                    SendResponse(HttpStatusCode.OK,
                                string.Format("Requeried stream ({0}) is not an archive stream ({1})",
                                              streamType, availableStreamType));
                    return false;
                }
            }
            else
            {
                // A null user or group counts as lacking main-stream rights, because `?.` yields
                // null and null is not true.
                if (GetUser()?.Group?.CanReceiveMainStream != true)
                {
                    var recieving = streamSettingsProvider.GetAllStreamTypesByRole(GetChannelId(), CameraStreamRole.Live);
                    if (!recieving.Exists(x => x != UndefinedStreamType))
                    {
                        SendResponse(HttpStatusCode.OK,
                                    String.Format("Receiving ({0}) stream type is forbidden", streamType));
                        return false;
                    }
                    if (streamType == UndefinedStreamType)
                    {
                        // With no explicit type, a restricted user gets the first defined
                        // Live-role stream. For example, roles [Undefined, X] pick X.
                        streamType = recieving.First(x => x != UndefinedStreamType);
                    }
                }
                else if (streamType == UndefinedStreamType)
                    streamType = StreamTypes.Main;
                // This applies to both branches. Even an explicit or defaulted Main is refused if
                // the camera has that stream disabled.
                if (!streamSettingsProvider.GetEnabledStreamTypes(GetChannelId()).Contains(streamType))
                {
                    SendResponse(HttpStatusCode.OK,
                                String.Format("On requested camera requeried stream ({0}) is disabled", streamType));
                    return false;
                }
            }

            if (!CheckGroupForLocalRequest())
                return false;
            ParseLocalRequest();
            return true;
        }

        public override void ProcessRequest()
        {
            if (!ParseRequestParameters())
                return;

            // The request body is not needed once parameters are parsed, so only the response
            // stream stays open.
            GetRequest().GetInputStream().Close();

            var dataWaitHandle = frameQueue.GetWaitHandle();
            int hangCounter = 0;

            using (
                var data =
                    cameraSource.GetStreamFactory().CreateStream(
                        GetResponse().GetOutputStream(), IsLocalRequest ? 1 : 3, 1000)
                )
            {
                try
                {
                    AttachFrameQueues();
                    while (!IsStopped)
                    {
                        // The wait lasts 1000 ms. `hangCounter` counts consecutive timeouts and is
                        // reset only when a real frame arrives. The 51st timeout in a row, when
                        // the counter is already 50, stops the loop, after about 51 seconds
                        // without data.
                        if (!dataWaitHandle.WaitOne(1000))
                        {
                            if (hangCounter++ >= 50)
                                IsStopped = true;
                        }
                        // Dequeue runs even after a timed-out wait; a null result just loops back
                        // to check IsStopped and wait again.
                        using (var frame = frameQueue.Dequeue())
                        {
                            if (frame == null)
                            {
                                // End of archive is declared only when the feeder has finished and
                                // the queue is empty. A final text part is written, and the
                                // finally block still cleans up.
                                if (archiveFeeder != null && archiveFeeder.IsFinished() && !frameQueue.HasData)
                                {
                                    var message = CreateTextPart("End of archive");
                                    data.Write(message, 0, message.Length, false);
                                    return;
                                }
                                continue;
                            }
                            else
                            {
                                hangCounter = 0;
                            }

                            EventStreamChunk ud;

                            // Sound frames go through the converter, and a null result drops that
                            // frame. Video frames are sent as their stored undecoded bytes.
                            if (frame.FrameWrapper.IsSoundFrame())
                            {
                                ud = frameConverter.ConvertSound(frame);
                                if (ud == null) continue;
                            }
                            else
                            {
                                ud = GetUndecodedData(frame);
                            }

                            // Header and payload are copied into one buffer so the whole part goes
                            // out in a single Write. A false result from Write ends the loop.
                            byte[] header = BuildPartHeader(frame, ud);
                            var bfData = BufferSegmentFactory.Wrap(
                                new byte[header.Length + ud.GetLength()]);

                            Buffer.BlockCopy(header, 0, bfData.GetArray(), bfData.GetOffset(),
                                             header.Length);
                            Buffer.BlockCopy(ud.GetBuffer(), ud.GetOffset(), bfData.GetArray(),
                                             bfData.GetOffset() + header.Length, ud.GetLength());
                            if (
                                !data.Write(bfData.GetArray(), bfData.GetOffset(),
                                                  bfData.GetCount(), false))
                                IsStopped = true;
                        }
                    }
                }
                catch (HttpListenerException)
                {
                    Logger.LogDebug(this, "BeginWrite HttpListenerException.");
                }
                catch (NullReferenceException)
                {
                    Logger.LogDebug(this, "BeginWrite NullReferenceException.");
                }
                finally
                {
                    // The queue is disposed first. DetachFrameQueue then removes it from the
                    // channel, disposes the feeder and clears the field.
                    frameQueue.Dispose();
                    DetachFrameQueue();
                }
            }
        }

        /// <summary>
        /// Builds the text headers of one multipart part, using the fixed boundary "myboundary".
        /// The timestamp is sent twice, as text and as DateTime.ToBinary. Content-Length is the
        /// payload length. HEVC and MPEG-4 I-frames also carry a CodecInitData line formatted from
        /// their SpecInitData. A trailing blank line ends the headers, and the string is encoded
        /// with Encoding.Default.
        /// </summary>
        private static
            byte[] BuildPartHeader(FrameRef frame, EventStreamChunk chunk)
        {
            if (frame == null)
                return null;
            var wrapper = frame.FrameWrapper;
            if (wrapper == null)
                return null;
            string contentType = GetContentType(wrapper);
            var timestamp = wrapper.TimeStamp;

            var message =
                String.Format("--{0}\r\nContent-Type: {1}\r\nTimestamp: {2}\r\nContent-Length: {3}\r\nBinaryTimestamp: {4}\r\n",
                              "myboundary", contentType, wrapper.TimeStamp, chunk.GetLength(), timestamp.ToBinary());

            var frameWrapper = frame.FrameWrapper;
            if (frameWrapper.IsHevc() && frameWrapper.IsIFrame())
            {
                string hevcCodecInitData = CodecDataFormatter.Format((frameWrapper.Frame as RawHevcIFrame).SpecInitData);
                message += "CodecInitData: " + hevcCodecInitData + "\r\n";
            }
            if (frameWrapper.IsMpeg4() && frameWrapper.IsIFrame())
            {
                string mpeg4CodecInitData = CodecDataFormatter.Format((frameWrapper.Frame as RawMPEG4IFrame).SpecInitData);
                message += "CodecInitData: " + mpeg4CodecInitData + "\r\n";
            }

            message += "\r\n";
            return Encoding.Default.GetBytes(message);
        }

        /// <summary>
        /// Sound always maps to "audio, PCMU". A frame that is neither an I-frame nor a P-frame is
        /// labelled B-frame. For example, an MxPEG P-frame gives "video, mxpeg, P-frame". A frame
        /// matching none of the four codecs is reported as "image/jpeg", and its frame type is not
        /// used.
        /// </summary>
        private static
            string GetContentType(RawFrameWrapper wrapper)
        {
            if (wrapper.IsSoundFrame())
                return "audio, PCMU";
            var frameType = wrapper.IsIFrame() ? "I-frame" : wrapper.IsPFrame() ? "P-frame" : "B-frame";
            var codec = wrapper.IsH264() ? "h264" :
                           wrapper.IsHevc() ? "hevc" :
                           wrapper.IsMpeg4() ? "mpeg4" :
                           wrapper.IsMxPeg() ? "mxpeg" :
                           null;
            return codec == null
                       ? "image/jpeg"
                       : ("video, " + codec + ", " + frameType);
        }

        /// <summary>
        /// Returns the wrapper's undecoded chunk as is. The caller copies from it using its own
        /// buffer, offset and length.
        /// </summary>
        private static EventStreamChunk GetUndecodedData(FrameRef frame)
        {
            if (frame == null)
                return null;
            return frame.FrameWrapper.UndecodedRefData;
        }
    }
}
