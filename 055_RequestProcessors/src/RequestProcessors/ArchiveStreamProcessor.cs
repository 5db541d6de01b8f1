/*
 * Streams media frames to a client over one long-lived HTTP response, while separate update
 * requests with the same session id choose which sources feed it. The initial request claims a
 * session id in a static map shared by all instances. It then loops, pulling frames round-robin
 * from that session's RawHttpDataReader workers, and writes each frame behind a raw chunk header.
 * During idle periods it writes keep-alive data instead. An update request posts an XML
 * DataQueryParams body, and the session's workers are started or stopped to match its camera list.
 * Every read and change of the map happens under a lock on the map itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Gardalor.Config.ConfigProviding;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.ClientServer.RawProcessors.Queues;
using ServerCore;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    /// <summary>
    /// Registered for the data request with authentication required; the same processor serves both
    /// the initial streaming request and the update requests that address it by session id.
    /// </summary>
    [RawRequestProcessorRegInfo(RequestName = "data", NeedAuth = true, RequestProcessorType = typeof(ArchiveStreamProcessor))]
    internal class ArchiveStreamProcessor: RequestProcessorBase
    {
        #region Fields

        /// <summary>
        /// Keyed by session id, holding the readers that feed that session; static so an update
        /// request handled by another instance can change the workers of a running stream.
        /// </summary>
        private static readonly Dictionary<Guid, List<RawHttpDataReader>>
            SessionWorkersMap = new Dictionary<Guid, List<RawHttpDataReader>>();

        /// <summary>
        /// Stays Guid.Empty until this instance has added its own key to SessionWorkersMap, so the
        /// cleanup in ProcessRequest only removes a session this instance created.
        /// </summary>
        private Guid _session = Guid.Empty;

        private readonly RequestContext _requestContext;
        private readonly Gardalor.Config.ServerSettings _serverSettings;

        /// <summary>
        /// Starts at 0, which FragmentSendToClient treats like any value of 4096 or less and
        /// replaces with the current fragment length.
        /// </summary>
        private int StreamReadBufferLen;

        // Таймер контроля соединения
        private int ConnectionControlTimer = Environment.TickCount;

        #endregion

        #region Constructors and initialize

        public ArchiveStreamProcessor(RequestContext requestContext, IServerSettingsCache sc)
        {
            _requestContext = requestContext;
            _serverSettings = sc.GetCachedServerSettings();
        }

        /// <summary>
        /// The stream length is unknown in advance, so HTTP/1.1 or newer clients get a chunked
        /// response; the cache headers stop intermediaries and browsers from storing the stream.
        /// </summary>
        protected override void AfterConstruct()
        {
            if (GetRequest().GetProtVer() >= new Version(1, 1))
            {
                GetHeaderBuilder().UseChunkedResponse(true);
            }

            GetHeaderBuilder().SetHeader("Cache-Control", "no-cache,no-store,max-age=0,must-revalidate");
            GetHeaderBuilder().SetHeader("Pragma", "no-cache");
            GetHeaderBuilder().SetHeader("Expires", "Sat, 26 Jul 1997 05:00:00 GMT");
        }

        #endregion
        #region Session management

        public Guid GetSessionId()
        {
            return _session;
        }

        public void SetSessionId(Guid session)
        {
            _session = session;
        }

        /// <summary>
        /// Builds a complete header plus a UTF-8 body to embed inside the ongoing stream; the
        /// length passed to the header is the byte count, not the character count, so localized
        /// non-ASCII text is measured correctly.
        /// </summary>
        private byte[] BuildEndOfStreamResponse()
        {
            var content = Localize("End of archive");

            var contBytes = Encoding.UTF8.GetBytes(content);

            var header = BuildGoodHttpHeader("text/html", contBytes.Length, DateTime.UtcNow);

            var byteResponse = new byte[header.Length + contBytes.Length];
            Buffer.BlockCopy(header, 0, byteResponse, 0, header.Length);
            Buffer.BlockCopy(contBytes, 0, byteResponse, header.Length, contBytes.Length);

            return byteResponse;
        }

        private byte[] BuildErrorResponse()
        {
            var content = Localize("Archive read error");

            var contBytes = Encoding.UTF8.GetBytes(content);

            var header = BuildGoodHttpHeader("text/html", contBytes.Length, DateTime.UtcNow);

            var byteResponse = new byte[header.Length + contBytes.Length];
            Buffer.BlockCopy(header, 0, byteResponse, 0, header.Length);
            Buffer.BlockCopy(contBytes, 0, byteResponse, header.Length, contBytes.Length);

            return byteResponse;
        }

        #endregion

        /// <summary>
        /// Dispatches on the update query parameter: when it is absent or empty, the request opens
        /// the stream; otherwise it reconfigures an existing stream.
        /// </summary>
        public override void ProcessRequest()
        {
            try
            {
                // Проверка на то что шлюзы отключены
                // Костыль для поддержки обратной совместимости
                if (_serverSettings != null && _serverSettings.GatewaySettings.ForbidGateway)
                {
                    HttpResponseHelper.BuildAndSendErrorReplyInJsonFormat(GetResponse().GetResponseStream(),
                        System.Net.HttpStatusCode.Forbidden, "SymeZo is forbidden");
                    return;
                }

                // GetRequestSession has already answered with a bad request when it returns
                // Guid.Empty, so nothing more is sent here.
                var session = GetRequestSession();

                if (session == Guid.Empty)
                {
                    return;
                }

                var updateOnly = "";

                if (GetQueryStringParams().ContainsKey("update"))
                {
                    updateOnly = GetQueryStringParams()["update"];
                }

                if (string.IsNullOrEmpty(updateOnly))
                {
                    // Это метод начального запроса /data?session=......

                    CreateSessionAndReadData(session);
                }
                else
                {
                    // Этот метод обновления запроса - передача обновленных настроек

                    UpdateSession(session);
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.LogError(exception, "Error processing /data request");
            }
            finally
            {
                // An update request never calls SetSessionId and keeps Guid.Empty, so it skips
                // this block; a streaming request stops all of its workers here when its loop ends
                // for any reason, including an exception.
                lock (SessionWorkersMap)
                {
                    if (GetSessionId() != Guid.Empty && SessionWorkersMap.ContainsKey(GetSessionId()))
                    {
                        // Если мы не смогли создать сессию, то GetSessionId() == Guid.Empty
                        foreach (var worker in SessionWorkersMap[GetSessionId()])
                        {
                            worker?.Stop();
                        }
                        SessionWorkersMap.Remove(GetSessionId());
                    }
                }
            }
        }

        /// <summary>
        /// A missing, unparsable or all-zero session value is rejected, each with its own message.
        /// </summary>
        private Guid GetRequestSession()
        {
            var sessionStr = "";
            if (GetQueryStringParams().ContainsKey("session"))
            {
                sessionStr = GetQueryStringParams()["session"];
            }

            if (string.IsNullOrEmpty(sessionStr))
            {
                SendBadRequest("parameter session not defined");
                return Guid.Empty;
            }

            if (!Guid.TryParse(sessionStr, out Guid session) || session == Guid.Empty)
            {
                SendBadRequest("parameter session incorrect");
                return Guid.Empty;
            }

            return session;
        }

        /// <summary>
        /// A duplicate session id is refused under the lock before SetSessionId runs, so this
        /// request's cleanup cannot tear down the stream that already owns that id.
        /// </summary>
        private void CreateSessionAndReadData(Guid session)
        {
            lock (SessionWorkersMap)
            {
                if (SessionWorkersMap.ContainsKey(session))
                {
                    SendBadRequest("parameter session already exists on serever");
                    return;
                }

                SetSessionId(session);
                SessionWorkersMap.Add(GetSessionId(), new List<RawHttpDataReader>());
            }

            // The opening request carries no body, so the input side is closed before the response
            // stream is created.
            GetRequest().GetRequestStream().Close();

            using (var responseStr = _requestContext.GetConnection().CreateResponseStream(GetHeaderBuilder().BuildHeader(), 3, 0))
            {
                // A keep-alive block is written first so the client gets data at once, even before
                // any worker has been added.
                var byteResponse = BuildKeepAliveResponse();

                if (!responseStr.Write(byteResponse, 0, byteResponse.Length, false))
                {
                    return;
                }

                var iterator = Environment.TickCount;
                var requestIt = 0;

                // The loop has no normal exit; it ends only when a write fails or an exception is
                // thrown, and then the finally block in ProcessRequest releases the session.
                while (true)
                {
                    var data = false;

                    var rsp = getDataFragm(ref requestIt);

                    if (rsp != null)
                    {
                        if (!SendData(rsp, responseStr))
                        {
                            return;
                        }

                        data = true;

                        iterator = Environment.TickCount;
                    }

                    // iterator is reset after every sent frame and every keep-alive, so a
                    // keep-alive goes out only after 2500 ms without any write; a busy stream
                    // sends none.
                    if (TimeHelper.IsDiapasonExpired(iterator, 2500d))
                    {
                        if (!responseStr.Write(byteResponse, 0, byteResponse.Length, false))
                        {
                            return;
                        }

                        data = true;
                        iterator = Environment.TickCount;
                    }

                    // Sleeps 10 ms only when nothing was written in this pass, so a stream with
                    // frames waiting is drained without delay.
                    if (!data)
                    {
                        Thread.Sleep(10);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the client write fails; a frame that yields no bytes counts as
        /// success and is skipped.
        /// </summary>
        private bool SendData(MediaFrame rsp, ResponseStream responseStr)
        {
            var data = GetFragmentData(rsp);
            if (data == null)
            {
                return true;
            }

            if (!FragmentSendToClient(responseStr, data))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every 5000 ms, as judged by TimeHelper, the slice size is recomputed as the send timeout
        /// divided by 3. Example: a result of 10000 writes a 25000-byte fragment as 10000, 10000
        /// and 5000. If the result is 4096 or less, the slice becomes the current fragment length
        /// and is kept until the next recompute. So after a 3000-byte fragment, a later 7000-byte
        /// fragment goes out as 3000, 3000 and 1000.
        /// </summary>
        private bool FragmentSendToClient(ResponseStream responser, byte[] data)
        {
            if (TimeHelper.IsDiapasonExpiredAndReset(ref ConnectionControlTimer, 5000d))
            {
                this.StreamReadBufferLen = (int)responser.GetSendTimeout() / 3;
            }

            if (StreamReadBufferLen <= 4096)
            {
                this.StreamReadBufferLen = data.Length;
            }

            var iterator = 0;

            while (iterator < data.Length)
            {
                var remainBytes = data.Length - iterator;

                var len = remainBytes < StreamReadBufferLen ? remainBytes : StreamReadBufferLen;

                if (!responser.Write(data, iterator, len, false))
                {
                    // Отпали от клиента или таймаут записи в сокет
                    return false;
                }

                iterator += len;
            }

            return true;
        }

        /// <summary>
        /// A null IsComplete marks an ordinary media frame. A true value means the source has no
        /// more data, and false means the read failed. In both of these cases a text response is
        /// returned, and the worker whose query id equals the frame's ChannelId is stopped but
        /// stays in the session's list.
        /// </summary>
        private byte[] GetFragmentData(MediaFrame rsp)
        {
            byte[] readResult = null;

            if (!rsp.IsComplete.HasValue)
            {
                return GetRawDataFragment(rsp);
            }

            switch (rsp.IsComplete.Value)
            {
                case true:
                {
                    // Закончились данные на камере
                    readResult = BuildEndOfStreamResponse();

                    lock (SessionWorkersMap)
                    {
                        if (GetSessionId() != Guid.Empty && SessionWorkersMap.ContainsKey(GetSessionId()))
                        {
                            var worker = SessionWorkersMap[GetSessionId()].Find(w => w.GetQueryId() == rsp.ChannelId);
                            worker?.Stop();
                        }
                    }

                    break;
                }

                case false :
                {
                    // Ошибка запроса данных

                    readResult = BuildErrorResponse();

                    lock (SessionWorkersMap)
                    {
                        if (GetSessionId() != Guid.Empty && SessionWorkersMap.ContainsKey(GetSessionId()))
                        {
                            var worker = SessionWorkersMap[GetSessionId()].Find(w => w.GetQueryId() == rsp.ChannelId);
                            worker?.Stop();
                        }
                    }
                
                    break;
                }
            }

            return readResult;
        }

        /// <summary>
        /// Copies only the valid slice of the frame's buffer, AvailableDataLength bytes from
        /// FirstByteOffset, behind a header that records content type, archive or realtime mode,
        /// length, timestamp and channel.
        /// </summary>
        private byte[] GetRawDataFragment(MediaFrame rsp)
        {
            if (rsp.Data.AvailableDataLength() <= 0) return null;

            var rawHeader = BuildRawDataChunckHeader(
                rsp.ContentType,
                rsp.IsArchive ? "archive" : "realtime",
                rsp.Data.AvailableDataLength(),
                rsp.Timestamp,
                rsp.ChannelId);

            var bytesToSend = new byte[rawHeader.Length + rsp.Data.AvailableDataLength()];

            Buffer.BlockCopy(rawHeader, 0, bytesToSend, 0, rawHeader.Length);
            Buffer.BlockCopy(rsp.Data.GetOriginalData(), rsp.Data.FirstByteOffset(), bytesToSend, rawHeader.Length, rsp.Data.AvailableDataLength());

            return bytesToSend;
        }

        /// <summary>
        /// requestIt persists between calls, so each call resumes after the worker that last
        /// yielded a frame. Example with three workers and requestIt 1: workers 1 and 2 are
        /// checked, and if both are empty the scan wraps and checks worker 0 up to the saved start.
        /// No source can therefore starve the others.
        /// </summary>
        private MediaFrame getDataFragm(ref int requestIt)
        {
            MediaFrame result;
            lock (SessionWorkersMap)
            {
                var requests = SessionWorkersMap[GetSessionId()];

                if (requests == null || requests.Count <= 0) return null;

                if (requestIt > requests.Count)
                {
                    requestIt = 0;
                }

                var rewindindex = requestIt;

                result = EnumRequestData(requests, ref requestIt, requests.Count);

                if (result != null)
                {
                    return result;
                }

                requestIt = 0;

                result = EnumRequestData(requests, ref requestIt, rewindindex);
            }

            return result;
        }

        /// <summary>
        /// Advances startIndex past each worker it checks, including the one that returns a frame,
        /// so the next call starts with the following worker.
        /// </summary>
        private static MediaFrame EnumRequestData(List<RawHttpDataReader> requests, ref int startIndex, int endIndex)
        {
            while (startIndex < endIndex)
            {
                var worker = requests[startIndex];
                startIndex++;

                if (worker.GetFrameQueueReader().HasData)
                {
                    return worker.GetFrameQueueReader().Dequeue();
                }
            }

            return null;
        }

        /// <summary>
        /// The posted camera list is the complete desired set for the session. Missing query ids
        /// get new workers and existing workers not listed are stopped and removed, so an empty
        /// list stops every worker. A null body or a null list leaves the session unchanged, and an
        /// unknown session is ignored without a reply body.
        /// </summary>
        private void UpdateSession(Guid session)
        {
            using (var sr = new StreamReader(GetRequest().GetRequestStream(), System.Text.Encoding.UTF8))
            using (var xmlReader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                var xmlSer = new XmlSerializer(typeof(DataQueryParams));

                var request = (DataQueryParams)xmlSer.Deserialize(xmlReader);

                if (request == null || request.QueryCameras == null)
                {
                    return;
                }

                lock (SessionWorkersMap)
                {

                    if (!SessionWorkersMap.ContainsKey(session))
                    {
                        return;
                    }

                    var curWorkers = SessionWorkersMap[session];

                    foreach (var cam in request.QueryCameras)
                    {
                        if (curWorkers.Find(worker => worker.GetQueryId() == cam.QueryId) == null)
                        {
                            // Each new worker gets the caller's session cookie value, or null when
                            // there is none.
                            var cookies = this.GetSessionCookie();
                            var cookie = cookies?.Value;
                            var queue = new AsyncRawHttpDataWorkerResultQueue(5, false, false);
                            var newWorker = new RawHttpDataReader(GetServer(), cam, queue, cookie);
                            newWorker.Start();
                            curWorkers.Add(newWorker);
                        }
                    }

                    // Removals are collected first because curWorkers cannot be changed while it
                    // is being enumerated.
                    var removeList = new List<RawHttpDataReader>();

                    foreach (var w in curWorkers)
                    {
                        if (request.QueryCameras.Find(param => param.QueryId == w.GetQueryId()) == null)
                        {
                            removeList.Add(w);
                        }
                    }

                    foreach (var worker in removeList)
                    {
                        worker.Stop();
                        SessionWorkersMap[session].Remove(worker);
                    }
                }
            }
        }
    }
}
