/*
 * Streams one channel to an HTTP client as an open-ended multipart response of JPEG images,
 * optionally interleaved with sound parts. ProcessRequest validates the query, resolves and
 * authorizes the channel, and then subscribes one bounded frame queue. The queue is fed either by
 * the live camera (video, plus sound if enabled) or by an archive searcher replaying from a start
 * time at a given speed. A loop waits on the queue, turns each frame into a part with its own
 * header and writes it to a chunked response stream. The loop ends on a failed write, archive
 * completion or a long idle period, after which the queue is disposed and the subscriptions
 * released.
 */
namespace RequestProcessors
{
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    using Gardalor;
    using Gardalor.IpDevices;
    using Gardalor.ClientServer;
    using Gardalor.Config;
    using Gardalor.NewArchive;
    using Gardalor.RealTimeFrameProviding;
    using Logging;
    using ServerCore;

    /// <summary>
    /// Устарело от 11.07.2012. Для совместимости
    /// </summary>
    [Obsolete("Устарело от 11.07.2012. Для совместимости")]
    [RawRequestProcessorRegInfo(RequestName = "mjpeg", NeedAuth = true, RequestProcessorType = typeof(MjpegRequestProcessor))]
    class MjpegRequestProcessor : RequestProcessorBase
    {
        #region Поля _______________________________________________________

        #region Object references

        private readonly RequestContext requestContext;
        private readonly ArchiveFramesReceiverFabric archiveFramesReceiverFabric;
        private readonly IAuthorizator authorizator;
        private readonly IChannelsConfigReader channelsConfigReader;

        /// <summary>
        /// Set to 1 in AfterConstruct and passed unchanged to the response stream factory.
        /// </summary>
        private byte streamMode;

        protected ServerResponse response;
        protected ServerRequestInfo requestInfo;
        #endregion

        #region General

        /// <summary>
        /// Volatile because the archive callback sets it on the searcher's thread while the
        /// streaming loop reads it; once it is true, the loop exits.
        /// </summary>
        private volatile bool stopped;

        #endregion

        #region Headers

        /// <summary>
        /// Every part written to the response begins with this line, which is how the client
        /// separates the parts.
        /// </summary>
        private const string BoundaryString = "--myboundary";

        protected ColorTools.IDataQueue<FrameRef> frameReader;

        private DependentFrameQueue frameQueue;

        private ArchiveSearcher archiveSearcher;

        private User user;

        private Guid channelId;

        private bool soundEnabled;
        private bool archiveMode;

        private DateTime startTimeUtc;
        private double _realSpeed;
        /// <summary>
        /// Shared by all instances. It is incremented with Interlocked when a stream starts and
        /// decremented in the loop's finally block, so it also drops when the loop throws.
        /// </summary>
        private static int activeStreamCount;
        private readonly VideoEncoder encoder;

        #endregion

        #endregion Поля

        #region Свойства ___________________________________________________

        /// <summary>
        /// Количество активных потоков
        /// </summary>
        public static int GetActiveStreamCount()
        {
            return activeStreamCount;
        }

        /// <summary>
        /// Idle thresholds for the streaming loop. maxIdlePolls also sets the value given to the
        /// response stream factory: 1000 × 25 = 25000.
        /// </summary>
        protected int maxIdlePolls = 25;
        protected int maxIdleTicks = 50;
        /// <summary>
        /// Уникальный идентификатор экземпляра <see cref="MjpegRequestProcessor"/>
        /// </summary>
        private readonly Guid queueId = Guid.NewGuid();

        #endregion Свойства




        #region Метод - конструктор ________________________________________

        /// <summary></summary>
        public MjpegRequestProcessor(RequestContext requestContext, FrameDecodingService frameDecodingService,
            ArchiveFramesReceiverFabric archiveFramesReceiverFabric, IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader)
        {
            this.requestContext = requestContext;
            this.archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            this.authorizator = authorizator;
            this.channelsConfigReader = channelsConfigReader;

            // One encoder per instance turns sound frames into the payload written after an audio
            // part header.
            encoder = frameDecodingService.CreateEncoder();


        }
        #endregion

        #region Инициализация

        /// <summary>
        /// Вызывается после установки базовых значений для входного запроса, после его парсинга
        /// </summary>
        protected override void AfterConstruct()
        {
            // Runs after the request is parsed and before ProcessRequest, which relies on
            // frameReader being set here.
            streamMode = 1;

            // Holds at most 10 frames. frameReader refers to this same object, so disposing
            // frameReader also disposes the queue the channels feed.
            frameQueue = new DependentFrameQueue(queueCapacity: 10, maxWaitingTime: 5000, popIsBlocked: false);

            frameReader = frameQueue;

            #region Заполнение заголовка ответа.
            // The response is sent chunked because its length is open-ended, and the following
            // headers keep clients and proxies from caching it.
            this.WritePageResult().SetHeaderIn(true);
            this.WritePageResult().SendChunkedInternal(NetworkAddressHelper.Chunked);
            this.WritePageResult().AddHeaders("Cache-Control", "no-cache,no-store,max-age=0,must-revalidate");
            this.WritePageResult().AddHeaders("Pragma", "no-cache");
            this.WritePageResult().AddHeaders("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");


            #endregion

        }

        #endregion Инициализация

        #region AttachToFrameQueue/DetachFromFrameQueue

        /// <summary>
        /// Присоединить к очереди фреймов
        /// </summary>
        protected void AttachFrameQueues()
        {
            if (!archiveMode)
            {
                // Live mode registers this instance's queue under queueId; ReleaseResources
                // detaches it using the same id.
                RealTimeCameraChannel channel = ServerCoreAccessor.GetRealTimeCamera(channelId);
                channel.AttachFrameQueue(ChannelStreamTypes.MainVideo, queueId, frameQueue);

                if (soundEnabled)
                {
                    // Sound frames enter the same queue as video, so the loop receives both
                    // interleaved in arrival order.
                    channel.AttachFrameQueue(ChannelStreamTypes.MainSound, queueId, frameQueue);
                }
            }

            else
            {
                // Режим архива.
                archiveSearcher = new ArchiveCamera(archiveFramesReceiverFabric, channelId, user, null, false);
                // Archive frames arrive through OnArchiveFrameReceived on the searcher's side and
                // are copied into frameQueue by HandleArchiveFrame.
                archiveSearcher.SetFrameCallback(OnArchiveFrameReceived);
                // Replay starts at startTimeUtc at _realSpeed. The flag after the start time is
                // true for speeds of 2 or more, e.g. 4 gives true and 1.5 gives false.
                archiveSearcher.StartSearch(true, _realSpeed, true, false, NetworkAddressHelper.MtsQuery, startTimeUtc, _realSpeed >= 2, false, false, SearchTypes.Auto);


            }
        }

        /// <summary>
        /// Получение и добавление фреймов из архива в буфер.
        /// </summary>
        /// <param name="notification"></param>
        private void HandleArchiveFrame(ArchiveSearchNotification notification)
        {
            try
            {
                IFrameSearchResult result = notification;
                // A notification carrying a completion time sets stopped, so the streaming loop
                // exits on its next check.
                if (notification.CompletedAt.HasValue)
                {
                    stopped = true;
                    frameQueue.Enqueue(result.Frame.GetCopy());
                }
                // Only video frames are queued from the archive, so archive mode sends no sound
                // parts; queued frames are copies made by GetCopy.
                if (result.Frame.FrameWrapper.IsVideoFrame())
                {
                    frameQueue.Enqueue(result.Frame.GetCopy());
                }

            }
            catch (Exception ex)
            {

                // Errors are logged and not rethrown, so a bad notification does not propagate
                // back into the searcher.
                LoggerFactory.LogError(ex, "Error in recieving frames from archive");
            }
        }

        /// <summary>
        /// Признак запроса на остановку
        /// </summary>
        /// <returns><c>true</c> if this instance should stop; otherwise, <c>false</c></returns>
        protected bool IsStopRequested()
        {
            // Returns false, so the loop in ProcessRequest ends only through stopped.
            return false;
        }

        /// <summary>
        /// Отсоединить от очереди фреймов
        /// </summary>
        protected void ReleaseResources()
        {
            // Detaches from the live channel in either mode whenever the channel exists,
            // identifying the subscription by queueId.
            RealTimeCameraChannel channel = ServerCoreAccessor.GetRealTimeCamera(channelId);

            if (channel != null)
            {
                channel.DetachFrameQueue(ChannelStreamTypes.MainVideo, queueId);

                if (soundEnabled)
                {
                    channel.DetachFrameQueue(ChannelStreamTypes.MainSound, queueId);
                }
            }

            // The searcher is stopped, disposed and cleared, so a repeated call skips this block.
            if (archiveSearcher != null)
            {
                archiveSearcher.Stop();
                archiveSearcher.Dispose();
                archiveSearcher = null;
            }

            frameQueue = null;
        }

        #endregion

        #region GetMessage

        /// <summary>
        /// Возвращает заголовок части ответа для jpeg-кадра.
        /// </summary>
        /// <param name="jpegFrame"></param>
        /// <param name="frameTimestamp"></param>
        /// <returns></returns>
        private static byte[] GetMessage(ByteSegment jpegFrame, DateTime frameTimestamp)
        {
            // Builds one part header: boundary, content type, the timestamp in the current
            // culture's default DateTime format, and a Content-Length equal to the payload length.
            // The blank line that ends the header separates it from the bytes the caller appends.
            var header = String.Format("{0}\r\nContent-Type: image/jpeg\r\nTimestamp: {1}\r\nContent-Length: {2}\r\n\r\n", BoundaryString, frameTimestamp, jpegFrame.GetLength());

            return Encoding.Default.GetBytes(header);
        }

        /// <summary>
        /// Получить заголовок части ответа для звука
        /// </summary>
        /// <param name="audioData"></param>
        /// <param name="frameTimestamp"></param>
        /// <returns></returns>
        private static byte[] GetMessageAudio(ByteSegment audioData, DateTime frameTimestamp)
        {
            // Same layout as GetMessage but marked as PCMU audio, for encoded sound payloads.
            var headerAudio = String.Format("{0}\r\nContent-Type: audio, PCMU\r\nTimestamp: {1}\r\nContent-Length: {2}\r\n\r\n", BoundaryString, frameTimestamp, audioData.GetLength());

            return Encoding.Default.GetBytes(headerAudio);
        }

        #endregion



        #region Обработка запроса

        /// <summary>
        /// Процесс чтения и записи запросов.
        /// </summary>
        public override void ProcessRequest()
        {
            ChannelNameFilter channelFilter = new ChannelNameFilter();

            // A URL without a query string is rejected before any parameter is read.
            if (this.GetRequest().GetRawUrl().IndexOf('?') == -1)
            {

                this.WriteError("Params required");

                return;
            }

            // Only mode=archive, in any letter case, selects archive playback; any other value, or
            // no mode, means live.
            if (this.GetQueryParameters().ContainsKey("mode") && String.Compare(this.GetQueryParameters()["mode"], "archive", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                archiveMode = true;
            }
            if (archiveMode)
            {
                _realSpeed = 1;
                if (this.GetQueryParameters().ContainsKey("speed"))
                {
                    try
                    {
                        // Parsed with en-US rules, so "0.5" means one half whatever the server
                        // culture; without the parameter the speed stays 1.
                        _realSpeed = double.Parse(this.GetQueryParameters()["speed"], new CultureInfo("en-US"));
                    }
                    catch
                    {
                        this.WriteError("Parsing Speed parameter has failed");
                        return;
                    }
                }

                if (!this.GetQueryParameters().ContainsKey("starttime"))
                {
                    this.WriteError("Parameter StartTime should be determined in URL query");
                    return;
                }
                // Parsed with the server's current culture and then converted to UTC;
                // ToUniversalTime treats a value without zone information as local time.
                if (!DateTime.TryParse(this.GetQueryParameters()["starttime"], out startTimeUtc))
                {
                    this.WriteError("Parsing StartTime parameter has failed");
                    return;
                }
                    startTimeUtc = startTimeUtc.ToUniversalTime();

            }
            channelFilter.channelName = null;
            // Either channel or channelid must be present; if both are given, channelid wins and
            // channel is ignored.
            if (!this.GetQueryParameters().ContainsKey("channel") && !this.GetQueryParameters().ContainsKey("channelid"))
            {

                this.WriteError("Channel name or id should be determined in URL query");
                return;
            }

            if (this.GetQueryParameters().ContainsKey("channelid"))
            {
                try
                {
                    channelId = Guid.Parse(this.GetQueryParameters()["channelid"]);
                }
                catch
                {
                    this.WriteError("Parsing Channelid parameter has failed");
                    return;
                }
            }
            else
            {
                channelFilter.channelName = this.GetQueryParameters()["channel"];
            }

            bool withSound = false;
            if (this.GetQueryParameters().ContainsKey("sound"))
            {
                withSound = String.Compare(this.GetQueryParameters()["sound"], "on", StringComparison.InvariantCultureIgnoreCase) == 0;
            }
            if (ServerCoreAccessor.GetServerState() != ServerStates.Active)
            {

                this.WriteError("Server state is not active. State is: " + GetLocalizedDescription(ServerCoreAccessor.GetServerState()));

                return;
            }

            SecChannel chan;

            // A name lookup takes the first configured channel whose name matches exactly, case
            // included; otherwise the id is looked up in the channel configuration.
            if (channelFilter.channelName != null && channelId == Guid.Empty)
            {
                chan = channelsConfigReader.SecChannels.FirstOrDefault(channelFilter.MatchesChannelName);
                if (chan != null)
                {
                    channelId = chan.Id;
                }
            }
            else
            {
                chan = channelsConfigReader.FindChannelConfig(channelId)?.ChDef;
            }

            if (chan == null)
            {

                this.WriteError("Channel is not found");

                return;

            }

            if (chan.IsDisabled)
            {

                this.WriteError("Channel is disabled. Check your configuration");

                return;
            }

            bool authFail = false;

            // Archive and live viewing are authorized separately for the current user and channel.
            if (archiveMode)
            {
                if (!authorizator.IsGrantedArchiveForUser(GetUser(), channelId))
                {
                    authFail = true;
                }
            }
            else
            {
                if (!authorizator.IsGrantedRtForUser(GetUser(), channelId))
                {
                    authFail = true;
                }
            }

            if (authFail)
            {

                this.WriteError("Access denied");

                return;
            }

            // Sound is sent only when the client asks for it with sound=on and the channel has
            // sound switched on.
            if (withSound && chan.IsSoundOn)
            {
                soundEnabled = true;

            }

            // The request body is not used, so its input stream is closed before streaming starts.
            this.GetRequest().GetInputStream().Close();


            frameReader.IsClientServerQueue = true;
            var waitHandle = frameReader.GetWaitHandle();

            using (var responseStream = requestContext.GetStreamFactory().CreateResponseStream(this.WritePageResult().GetOutputStream(), streamMode, 1000 * maxIdlePolls))
            {
                int processLoopCount = 0;
                // Incremented just before the try block, so the decrement in finally always pairs
                // with it.
                System.Threading.Interlocked.Increment(ref activeStreamCount);
                try
                {

                    AttachFrameQueues();

                    int emptyFramesCounter = 0;
                    while (!IsStopRequested() && !stopped)
                    {
                        // Waits up to one second for the queue's signal; a timeout counts as an
                        // idle tick in the else branch.
                        if (waitHandle.WaitOne(1000))
                        {
                            // A signal that arrives after stopped was set, such as on archive
                            // completion, ends the loop without sending.
                            if (stopped)
                            {
                                break;
                            }
                            else
                            {
                                // Any signal resets both idle counters, so only consecutive idle
                                // seconds can stop the stream.
                                emptyFramesCounter = 0;
                                processLoopCount = 0;
                            }

                            FrameRef frameRef = frameReader.Dequeue();

                            if (frameRef == null)
                            {
                                continue;
                            }

                            ByteSegment jpegFrame;
                            // Sound frames go through the encoder and are skipped when it returns
                            // null. Video frames are sent as their undecoded bytes, taken to be
                            // JPEG already.
                            if (frameRef.FrameWrapper.IsSoundFrame())
                            {
                                jpegFrame = encoder.Encode(frameRef);
                                if (jpegFrame == null)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                jpegFrame = new ByteSegment(frameRef.FrameWrapper.UndecodedRefData.GetPixels());
                            }

                            // The header follows the frame type: video frames get the JPEG header,
                            // and every other frame gets the PCMU audio header.
                            var ImgsBytes = frameRef.FrameWrapper.IsVideoFrame() ? GetMessage(jpegFrame, frameRef.FrameWrapper.TimeStamp) : GetMessageAudio(jpegFrame, frameRef.FrameWrapper.TimeStamp); 

                        // Header and payload are copied into one buffer so each part goes out in
                        // one write; a 90-byte header and a 20000-byte image make a 20090-byte
                        // buffer.
                        byte[] frame = new byte[ImgsBytes.Length + jpegFrame.GetLength()];
                        Buffer.BlockCopy(ImgsBytes, 0, frame, 0, ImgsBytes.Length);
                        Buffer.BlockCopy(jpegFrame.GetBuffer(), jpegFrame.GetOffset(), frame, ImgsBytes.Length, jpegFrame.GetLength());



                        // A write that returns false ends the stream after this iteration.
                        if(!responseStream.Write(frame, 0, frame.Length, false))
                        {
                            stopped = true;

                        }
                        }

                        else
                        {
                            // A timeout while the queue still reports data counts toward
                            // maxIdlePolls; 25 such timeouts in a row stop the stream.
                            if (frameReader.HasData)
                            {
                                emptyFramesCounter++;
                            }
                            processLoopCount++; // Защита от долгого простоя - если из очереди фреймов уже долго не поступают новые, нужно остановить цикл.
                        }

                        if (emptyFramesCounter >= maxIdlePolls)
                        {
                            stopped = true;
                        }

                        // With one-second waits, 50 consecutive timeouts (maxIdleTicks) end the
                        // stream after about 50 seconds without signals.
                        if (processLoopCount >= maxIdleTicks)
                        {
                            stopped = true;
                        }
                    }
                }
                catch (HttpListenerException)
                {
                    // Listener and null-reference errors while streaming are logged and end the
                    // session; other exceptions propagate once the finally block has run.
                    ActionLog.LogMessage(this, "BeginWrite HttpListenerException.");
                }
                catch (NullReferenceException)
                {
                    ActionLog.LogMessage(this, "BeginWrite NullReferenceException.");
                }
                finally
                {
                    // Runs on every exit path: the counter is decremented, the shared queue
                    // disposed, and the channel or archive subscriptions released.
                    System.Threading.Interlocked.Decrement(ref activeStreamCount);
                    frameReader.Dispose();
                    ReleaseResources();
                }
            }
        }

        #endregion

        #region DescriptionAttribute

        /// <summary>
        /// Возвращает локализованное описание значения перечисления.
        /// </summary>
        /// <param name="enumObj"></param>
        /// <returns></returns>
        private static String GetLocalizedDescription(Enum enumObj)
        {
            // Turns the enum's description text into a translated string for the error message
            // sent to the client.
            String strValue = GetDescription(enumObj);

            return (ErrorMessages.LocalizationProvider.GetInstance().Translate(strValue));
        }

        /// <summary> Возвращает описание значения перечисления из <see cref="DescriptionAttribute"/>. </summary>
        private static String GetDescription(Enum enumObj)
        {
            // Reads the DescriptionAttribute on the enum field named by the value; without one,
            // the field name itself is returned.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

            object[] objArray = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (objArray.Length == 0) return enumObj.ToString();
            DescriptionAttribute attrib = (DescriptionAttribute)objArray[0];

            return attrib.Description;
        }

        #endregion

        #region События ____________________________________________________

        /// <summary>
        /// Callback handed to the archive searcher; the request id argument is not used.
        /// </summary>
        private void OnArchiveFrameReceived(Guid browserReqId, ArchiveSearchNotification data)
        {
            HandleArchiveFrame(data);
        }



        #endregion События

        #region _ВСПОМОГАТЕЛЬНЫЕ КЛАССЫ ___________________ _ _

        private sealed class ChannelNameFilter
        {
            public string channelName;

            internal bool MatchesChannelName(SecChannel channel)
            {
                // Ordinal comparison, so names must match exactly, letter case included.
                return String.CompareOrdinal(channel.Name, channelName) == 0;
            }
        }

    }
    #endregion ВСПОМОГАТЕЛЬНЫЕ КЛАССЫ
}
