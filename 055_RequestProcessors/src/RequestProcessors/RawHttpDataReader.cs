/*
 * Pulls one channel's live or archive media over HTTP from the server's own loopback endpoint and
 * feeds it to a queue as MediaFrame objects. Start runs DataWorker on a dedicated thread. Each
 * pass builds the URL, issues a GET, splits the response with StreamFrameReader, and publishes
 * every non-HTML chunk while updating the receive statistics. A live stream reconnects after a
 * one-second pause whenever its response ends or fails. An archive stream runs once and ends with
 * a single control frame: IsComplete true for an error, false for a normal end. Stop only raises a
 * volatile flag, which the worker checks between chunks and between passes.
 */
using Gardalor;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.Util;
using ServerCore;
using StreamBuffers;
using System;
using System.Threading;

namespace RequestProcessors {
    public class RawHttpDataReader {
        private readonly AuthInfo authInfo;
        private readonly Guid queryId;
        private readonly Guid channelId;
        private readonly bool isArchive;
        private readonly string isForward;
        private readonly string speed;
        private readonly string startTime;
        private readonly string fps;
        private readonly string resolutionX;
        private readonly string resolutionY;
        private readonly string fullScreen;
        private readonly bool oneFrameOnly;
        private readonly string sound;
        private readonly string soundFormat;
        private readonly bool isInfoChannel;
        private readonly string streamType;
        private readonly bool rawH264;
        /// <summary>
        /// The single output queue. It receives data frames and the terminal control frames, and
        /// the consumer reads it through GetFrameQueueReader.
        /// </summary>
        private readonly DataQueue<MediaFrame> outputFrameQueue;
        private string baseUri;
        /// <summary>
        /// When non-empty, this value is sent as a "RelayState" cookie on every request the worker
        /// makes.
        /// </summary>
        private string relayCookie;

        /// <summary>
        /// Returns the same queue instance the worker writes to, exposed through the
        /// ColorTools.IDataQueue interface.
        /// </summary>
        public ColorTools.IDataQueue<MediaFrame> GetFrameQueueReader() {
            return outputFrameQueue;
        }
        public Guid ChannelId { get { return channelId; } }

        public bool GetIsArchive() {
            return isArchive;
        }

        public Guid GetQueryId() {
            return queryId;
        }

        /// <summary>
        /// Fed only in PublishFrame, with each frame's timestamp; the constructor arguments are
        /// passed through unchanged.
        /// </summary>
        private DateTimeFlowStatistics rxFlowStatistics = new DateTimeFlowStatistics(5000, 5, 0);
        /// <summary>
        /// Returns the running average, or 0 when IsStatisticsActual(5000) fails. A stalled stream
        /// therefore reads as zero instead of keeping its last average.
        /// </summary>
        public double RxFlowBytesPerSecond {
            get {
                if (!rxFlowStatistics.IsStatisticsActual(5000)) {
                    return 0;
                }
                return rxFlowStatistics.Avg;
            }
        }

        public double GetRxFlowBytesPerSecond() => RxFlowBytesPerSecond;

        /// <summary>
        /// Copies the query parameters into readonly fields. The flag strings go through
        /// bool.TryParse, which accepts only "true" or "false" in any case and returns false for
        /// null. For example, rawh264 "True" gives true, while "1" or a missing value gives false.
        /// sound and soundformat default to "" so later ToLowerInvariant and Length calls cannot
        /// hit null.
        /// </summary>
        public RawHttpDataReader(AuthInfo authInfo, DataQueryChannelParams dataQueryChannelParams, DataQueue<MediaFrame> outputFrameQueue, string relayCookie = null) {
            this.authInfo = authInfo;
            this.queryId = dataQueryChannelParams.QueryId;
            this.channelId = dataQueryChannelParams.ChannelId;
            this.isArchive = dataQueryChannelParams.IsArchive;
            this.isForward = dataQueryChannelParams.isforward;
            this.speed = dataQueryChannelParams.speed;
            this.startTime = dataQueryChannelParams.starttime;
            this.fps = dataQueryChannelParams.fps;
            this.resolutionX = dataQueryChannelParams.resolutionx;
            this.resolutionY = dataQueryChannelParams.resolutiony;
            this.fullScreen = dataQueryChannelParams.fullscreen;
            if (!bool.TryParse(dataQueryChannelParams.oneframeonly, out this.oneFrameOnly)) {
                this.oneFrameOnly = false;
            }
            this.sound = dataQueryChannelParams.sound??"";
            this.soundFormat = dataQueryChannelParams.soundformat??"";
            if (!bool.TryParse(dataQueryChannelParams.isinfochannel??"false", out isInfoChannel)) {
                this.isInfoChannel = false;
            }
            this.streamType = dataQueryChannelParams.streamtype;
            if(!bool.TryParse(dataQueryChannelParams.rawh264, out this.rawH264)) {
                this.rawH264 = false;
            }
            this.outputFrameQueue = outputFrameQueue;
            this.relayCookie = relayCookie;
        }

        /// <summary>
        /// Rebuilt on every pass of DataWorker, so each reconnect uses the current base address.
        /// The shape is the base URL, then the path and parameters from one of the two builders,
        /// then login, an optional URL-encoded password, usertype and localrequest=true. An example
        /// is
        /// …/mobile?channelid=&lt;id&gt;&amp;fps=5&amp;login=&lt;user&gt;&amp;usertype=&lt;type&gt;&amp;localrequest=true.
        /// The password is omitted when it is empty or whitespace. The other values are appended as
        /// they are.
        /// </summary>
        void ParseUri() {
            System.Text.StringBuilder sbUri = new System.Text.StringBuilder(GetBaseUrl());
            if (isInfoChannel) {
                BuildUrlToIoServer(sbUri);
            } else {
                BuildUrlToOldServer(sbUri);
            }
            sbUri.Append("&login="+ authInfo.UserName);
            string password = authInfo.Password;
            if (!string.IsNullOrWhiteSpace(password)) {
                sbUri.Append("&password="+ System.Web.HttpUtility.UrlEncode(password));
            }
            sbUri.Append("&usertype="+ authInfo.UserType.ToString());
            sbUri.Append("&localrequest=true");
            baseUri = sbUri.ToString();
        }

        /// <summary>
        /// Info channels use the /events path with the channel id only; archive, video and sound
        /// parameters are never added.
        /// </summary>
        void BuildUrlToIoServer(System.Text.StringBuilder tmpUri) {
            tmpUri.Append("/events?channelid=" + channelId.ToString());
        }

        /// <summary>
        /// rawH264 chooses between the /video path, which may carry streamtype, and /mobile.
        /// Archive adds mode=archive plus any non-empty isforward, speed and starttime. The
        /// remaining parameters apply in both modes. oneframeonly is appended only when true, as
        /// bool.ToString's "True". sound matches "on" in any case, and soundformat is sent only
        /// together with it.
        /// </summary>
        void BuildUrlToOldServer(System.Text.StringBuilder tmpUri) {
            if (rawH264) {
                tmpUri.Append("/video?channelid=" + channelId.ToString());
                if (!string.IsNullOrWhiteSpace(streamType)) {
                    tmpUri.Append("&streamtype=" + streamType);
                }
            } else {
                tmpUri.Append("/mobile?channelid=" + channelId.ToString());
            }
            if (isArchive) {
                tmpUri.Append("&mode=archive");
                if (!string.IsNullOrEmpty(isForward)) {
                    tmpUri.Append("&isforward="+ isForward);
                }
                if (!string.IsNullOrEmpty(speed)) {
                    tmpUri.Append("&speed=" + speed);
                }
                if (!string.IsNullOrEmpty(startTime)) {
                    tmpUri.Append("&starttime=" + startTime);
                }
            }

            if (!string.IsNullOrEmpty(fps)) {
                tmpUri.Append("&fps=" + fps);
            }
            if (!string.IsNullOrEmpty(resolutionX)) {
                tmpUri.Append("&resolutionx=" + resolutionX);
            }
            if (!string.IsNullOrEmpty(resolutionY)) {
                tmpUri.Append("&resolutiony=" + resolutionY);
            }
            if (!string.IsNullOrEmpty(fullScreen)) {
                tmpUri.Append("&fullscreen=" + fullScreen);
            }
            if (oneFrameOnly) {
                tmpUri.Append("&oneframeonly="+ oneFrameOnly.ToString());
            }
            if (sound.ToLowerInvariant() == "on") {
                tmpUri.Append("&sound=on");
                if (soundFormat.Length > 0) {
                    tmpUri.Append("&soundformat=");
                    tmpUri.Append(soundFormat);
                }
            }
        }

        /// <summary>
        /// Each pass makes one connection. A live stream repeats until it is cancelled or stopped.
        /// An archive stream leaves after its first pass, either by a return after an error frame
        /// or through the end-of-archive block below.
        /// </summary>
        private void DataWorker(ThreadArgs args) {
            while (args.IsNotCanceled && !isAborted) {
                try {
                    ParseUri();
                    System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(baseUri);
                    webRequest.Method = "GET";
                    // Timeout bounds GetResponse, and ReadWriteTimeout bounds each read from the
                    // response stream. A feed that goes silent for a minute therefore throws,
                    // which makes a live stream reconnect.
                    webRequest.Timeout = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;
                    webRequest.ReadWriteTimeout = (int)TimeSpan.FromMinutes(1).TotalMilliseconds;
                    webRequest.SendChunked = false;
                    // HttpWebRequest has no cookie container by default, so one is created only
                    // when a cookie must be sent. The cookie is scoped to the request URI.
                    if (!string.IsNullOrEmpty(relayCookie)) {
                        if (webRequest.CookieContainer == null) {
                            webRequest.CookieContainer = new System.Net.CookieContainer();
                        }
                        System.Net.Cookie relayStateCookie = new System.Net.Cookie("RelayState", relayCookie);
                        webRequest.CookieContainer.Add(new System.Uri(baseUri), relayStateCookie);
                    }
                    // A null proxy sends the request straight to loopback and ignores any system
                    // proxy. Nagle is turned off on the ServicePoint so small frames are not held
                    // back to be merged. That setting affects every request that shares this
                    // endpoint's ServicePoint.
                    webRequest.Proxy = null;
                    webRequest.ServicePoint.UseNagleAlgorithm = false;
                    try {
                        System.Net.HttpWebResponse content = (System.Net.HttpWebResponse)webRequest.GetResponse();
                        System.IO.Stream contentStream = content.GetResponseStream();
                        try {
                            StreamFrameReader reader = new StreamFrameReader(contentStream);
                            DataChunk<byte> chunk;
                            // Reading stops on cancellation, on Stop, or when ReadChunk returns
                            // null at the end of the response body.
                            while (args.IsNotCanceled && !isAborted && (chunk = reader.ReadChunk()) != null) {
                                // Every chunk that is not HTML is published. With oneFrameOnly the
                                // worker exits after the first such chunk, sending no end signal
                                // and making no reconnect.
                                if (reader.ContentType != "text/html") {
                                    PublishFrame(chunk, reader);
                                    if (oneFrameOnly) {
                                        return;
                                    }
                                    continue;
                                }

                                // An HTML body ends an archive stream with an error frame. In a
                                // live stream, HTML chunks are skipped and reading continues.
                                if (reader.ContentType == "text/html" && GetIsArchive()) {
                                    EnqueueStreamError();
                                    return;
                                }
                            }
                        } catch (System.IO.IOException) {
                            // A read failure ends an archive stream with an error frame. For a
                            // live stream the exception is swallowed and the outer loop
                            // reconnects.
                            if (GetIsArchive()) {
                                EnqueueStreamError();
                                return;
                            }
                        }
                        catch (System.Net.WebException) {
                            if (GetIsArchive()) {
                                EnqueueStreamError();
                                return;
                            }
                        }
                        catch (System.Threading.ThreadAbortException) {

                        }
                        catch (ThreadInterruptedException) {

                        }

                        catch (System.Exception e) {
                            // A read failure in either mode ends the archive stream with an error
                            // frame; otherwise the exception falls through to the retry path
                            // below.
                            LoggerFactory.LogError(e, "dfgsddffgdfdfidfgkfgkdfdfl");
                        }
                        
                    } catch (System.IO.IOException) {

                    } catch (System.Net.WebException) {

                    } catch (ThreadAbortException) {

                    } catch (ThreadInterruptedException) {

                    }
                    catch (System.Exception e) {
                        LoggerFactory.LogError(e, "sddffgdfdfidfgkfgkdfdfl");
                    } finally {
                        // Runs on every exit path, including normal end, return and exception, so
                        // each pass gives up its connection before the next one starts.
                        webRequest.Abort();
                    }
                } catch (System.IO.IOException) {

                } catch (System.Net.WebException) {

                } catch (ThreadAbortException) {

                } catch (ThreadInterruptedException) {
                } catch (System.Exception e) {
                    LoggerFactory.LogError(e, "dfidfgkfgkdfdfl");
                }
                finally {
                    // Only live streams pause, one second, before reconnecting. Archive and
                    // stopped readers do not wait.
                    if (!isAborted) {
                        if (!GetIsArchive()) {
                            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
                        }
                    }
                }
                // An archive stream gets here after its response ends normally, after Stop, or
                // after a connect failure such as a WebException from GetResponse. Those
                // exceptions are caught above without an error frame, so all of these cases send
                // IsComplete false. ChannelId carries the query id, as in every frame this reader
                // produces.
                if (GetIsArchive()) {
                    MediaFrame endSignal = new MediaFrame() {
                        IsArchive = GetIsArchive(),
                        ChannelId = GetQueryId(),
                        IsComplete = false,
                        Timestamp = DateTime.UtcNow
                    };
                    outputFrameQueue.Enqueue(endSignal);
                    break;
                } 
            }
        }

        /// <summary>
        /// Builds the terminal error frame: IsComplete true, with no Data and no ContentType, so
        /// IsMedia() is false for it.
        /// </summary>
        private void EnqueueStreamError() {
            MediaFrame errorFrame = new MediaFrame() {
                IsArchive = GetIsArchive(),
                ChannelId = GetQueryId(),
                IsComplete = true,
                Timestamp = DateTime.UtcNow
            };
            outputFrameQueue.Enqueue(errorFrame);
        }

        /// <summary>
        /// Wraps the chunk with the reader's current content type and codec setup data. The frame's
        /// timestamp, not the arrival time, is what feeds the flow statistics.
        /// </summary>
        void PublishFrame(DataChunk<byte> chunk, StreamFrameReader reader) {
            MediaFrame frame = new MediaFrame() {
                Data = chunk,
                IsArchive = GetIsArchive(),
                ChannelId = GetQueryId(),
                ContentType = reader.ContentType,
                Timestamp = GetFrameTimestamp(reader),
                CodecConfig = reader.CodecInitData
            };

            outputFrameQueue.Enqueue(frame);
            rxFlowStatistics.Add(frame.Timestamp);
        }

        /// <summary>
        /// BinaryTimestamp takes precedence. It is parsed as an Int64 and decoded with
        /// DateTime.FromBinary, which restores the encoded Kind. When BinaryTimestamp is present
        /// but invalid, the textual Timestamp is not tried. The text form must match "dd.MM.yyyy
        /// H:mm:ss" and is read as UTC, so a single-digit hour such as 7:04:09 is accepted. Any
        /// failure is logged and replaced by DateTime.UtcNow.
        /// </summary>
        private static DateTime GetFrameTimestamp(StreamFrameReader reader) {
            DateTime frameTimestamp = DateTime.UtcNow;
            bool isTimeSetted = false;
            if (!string.IsNullOrEmpty(reader.BinaryTimestamp)) {
                try {
                    Int64 binTimestamp = Int64.Parse(reader.BinaryTimestamp);
                    frameTimestamp = DateTime.FromBinary(binTimestamp);
                    isTimeSetted = true;
                } catch(Exception ex) {
                    LoggerFactory.LogError(ex, "sdfdidffdgmdfmdf");
                }
            } else if (!string.IsNullOrEmpty(reader.Timestamp)) {
                try {
                    frameTimestamp = DateTime.ParseExact(reader.Timestamp, "dd.MM.yyyy H:mm:ss",
                            System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
                    isTimeSetted = true;
                } catch(Exception ex) {
                    LoggerFactory.LogError(ex, "idffdgmdfmdf");
                }
            }

            if (!isTimeSetted) {
                frameTimestamp = DateTime.UtcNow;
            }

            return frameTimestamp;
        }

        /// <summary>
        /// Asks ServerCoreAccessor for the server's base URI on the IPv4 loopback address, so the
        /// request never leaves the machine.
        /// </summary>
        private string GetBaseUrl() {
            string loopbackIpAddress = System.Net.IPAddress.Loopback.ToString();
            return ServerCoreAccessor.GetInstance().ToBaseUri(loopbackIpAddress);
        }

        /// <summary>
        /// Runs DataWorker through ThreadWrapper on a thread named after the query, channel and
        /// mode, using ThreadUtils.ThreadMaxStackSize. Start returns at once.
        /// </summary>
        public void Start() {
            ThreadWrapper.Run(this.DataWorker, string.Format("RawHttpDataWorker. queryId={0}, channelId={1}, isArchive={2}", GetQueryId(), ChannelId, isArchive), ThreadUtils.ThreadMaxStackSize);
        }

        /// <summary>
        /// Marked volatile so the worker thread sees Stop's write. A read that is already blocked
        /// is not interrupted; the flag takes effect after the next chunk or after the one-minute
        /// read timeout.
        /// </summary>
        volatile bool isAborted;
        public void Stop() {
            isAborted = true;
        }
    }
}
