/*
 * Carries RTSP text over a plain TCP socket, or over an HTTP tunnel split into a GET and a POST
 * connection, and builds the SDP description of each media track. TcpNetClient and
 * LargeBufferTcpClient read whatever bytes are waiting on a socket into an allocated segment, and
 * they write segments back. The text channels turn those bytes into UTF-8 strings and back. For
 * the tunnel, HttpTunnelManager keys every object by xSessionCookie, and the GET must arrive
 * before its POST. Both halves share one SessionMessageQueue, and disposing either half tears down
 * the whole session under one lock.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Collections.Specialized;
using MacroscopSdk;
using Common;
using Logging;

using RtpFrameTypes = Gardalor.ClientServer.Rtsp.MediaSources.RtpFrameTypes;
using RtspException = Gardalor.ClientServer.Rtsp.Exceptions.RtspException;
using RtspBadRequestException = Gardalor.ClientServer.Rtsp.Exceptions.RtspBadRequestException;
using RtspTimeoutException = Gardalor.ClientServer.Rtsp.Exceptions.RtspTimeoutException;
using RtspDisposedException = Gardalor.ClientServer.Rtsp.Exceptions.RtspDisposedException;

namespace RequestProcessors
{
    /// <summary>
    /// Ответ Rtsp с содержимым сообщения.
    /// </summary>
    internal class RtspResponse : CSeqParser
    {
        /// <summary>
        /// </summary>
        /// <param name="transactionNumber">Идентификатор транзакции.</param>
        /// <param name="payload">Сообщение без обвязки.</param>
        public RtspResponse(int transactionNumber, string payload) : base(transactionNumber)
        {
            // Payload holds the decoded text produced by Parse. The transaction number is kept by
            // the base class and reused by ToMessage.
            this.Payload = payload;
        }

        /// <summary>
        /// Decoded message text. ToMessage never reads it.
        /// </summary>
        public readonly string Payload;

        /// <summary>
        /// Получение запроса с тем же номером транзакции.
        /// </summary>
        public ResponseBase ToMessage()
        {
            // Only the transaction number carries over: the result is an OK response with the same
            // number and without Payload, so a caller that needs the text must read Payload
            // itself.
            return new RtspOkResponse(this.TransactionNumber);
        }

        /// <summary>
        /// Разбор строки на части.
        /// </summary>
        public static RtspResponse Parse(string text)
        {
            // Decoding and the transaction-number lookup each work on the original text
            // independently; only the decoded string becomes Payload.
            string result = CommandParser.DecodeFromText(CommandParser.TxtNet, text);
            return new RtspResponse(CSeqParser.GetTransactionNumber(text), result);
        }

    }

    /// <summary>
    /// Класс для разбора строки запроса Setup.
    /// </summary>
    internal static class RangeHeaderBuilder
    {
        /// <summary>
        /// Получить время из строки запроса
        /// </summary>
        public static NameValueCollection CreateRangeHeader(IArchiveQuery c, string[] queryParts)
        {
            // No query parameters means no Range header. An empty collection is returned rather
            // than null, so callers can add its entries without a check.
            if (queryParts.Length == 0) { return new NameValueCollection(); }
            // Every part must equal "position" exactly, and a single other value fails the whole
            // request. For example, ["position", "speed"] gives "Parameters position, speed are
            // not supported.", which lists all parts, valid ones included.
            if (!queryParts.All(p => p == "position"))
            {
                string str = string.Join(", ", queryParts);
                throw new RtspBadRequestException($"Parameters {str} are not supported.");
            }
            // A null query, or a query whose StartTime has no value, yields no Range header even
            // when "position" was requested.
            DateTime? dt = c?.StartTime();
            if (!dt.HasValue) { return new NameValueCollection(); }
            // The time is formatted as given, followed by a literal Z, with no conversion, so
            // StartTime must already be in UTC. The value is 8 date digits, a T, 6 time digits,
            // then Z.
            return new NameValueCollection { { "Range", $"clock={dt.Value:yyyyMMddTHHmmss}Z" } };
        }
    }

    /// <summary>
    /// Tcp-клиент с увеличенным буфером чтения.
    /// </summary>
    internal class LargeBufferTcpClient : TcpNetClient, IDisposable
    {
        /// <summary>
        /// Размер буфера чтения.
        /// </summary>
        private const int LargeBufferSize = 153600;

        /// <summary>
        /// The same TcpClient the base holds; the override needs its own reference because the base
        /// field is private.
        /// </summary>
        private readonly TcpClient tcpClient;

        /// <summary>
        /// </summary>
        public LargeBufferTcpClient(TcpClient tcpClient) : base(tcpClient, LargeBufferSize)
        {
            this.tcpClient = tcpClient;
        }

        /// <summary>
        /// Dispose only closes the connection through Finish.
        /// </summary>
        public void Dispose()
        {
            Finish();
        }

        /// <summary>
        /// Чтение доступных данных из сокета.
        /// </summary>
        public override ByteSegment GetState(BufferAllocator allocator)
        {
            // Uses the same read loop as TcpNetClient.GetState, but with a 153600-byte (150 KiB)
            // segment, three times the base default of 51200. The segment is released when the
            // using block ends.
            using (ByteSegment segment = allocator.Allocate(LargeBufferSize))
            {
                int received = 0;
                while (received < segment.Length)
                {
                    // The first Read blocks until at least one byte arrives. Later passes run only
                    // after Available reported more bytes, so they normally return at once.
                    int count = tcpClient.GetStream().Read(segment.Buffer, segment.Offset + received, segment.Length - received);
                    // Read returns 0 when the peer has closed the connection. That, or any
                    // negative count, ends the call with an IOException.
                    if (count <= 0) { throw new IOException("NetClient: Couldn't read from network (disconnect or timeout)."); }
                    received += count;
                    // Stops as soon as nothing more is queued, so one call returns one burst,
                    // which may hold part of a message or several. Example: 300 bytes are waiting,
                    // Read returns 300, Available is 0, and a 300-byte segment is returned.
                    if (tcpClient.Available <= 0)
                    {
                        return segment.DropData(0, received);
                    }
                }
                // Unlike the base class, a full buffer is not an error. All 153600 bytes read are
                // returned, and anything still waiting stays in the socket for the next call.
                return segment.Copy();
            }
        }
    }

    /// <summary>
    /// Клиент для чтения/записи в Tcp-сокет.
    /// </summary>
    internal class TcpNetClient : IArchiveSessionState
    {
        private readonly TcpClient tcpClient;
        /// <summary>
        /// Size of each read segment. In the base GetState, a burst larger than this throws.
        /// </summary>
        private readonly int bufferSize;
        /// <summary>
        /// Captured once at construction. IsActive and the IPv4 branch of SessionKey use this
        /// value, so the client must already be connected when it is passed in.
        /// </summary>
        private readonly IPEndPoint remoteEndPoint;

        /// <summary>
        /// Адрес и порт удалённой стороны.
        /// </summary>
        public string SessionKey
        {
            get
            {
                // An IPv4-mapped IPv6 endpoint is shown in plain dotted IPv4 form with its port,
                // so one IPv4 peer gets the same key whichever way the socket reports it.
                if (IsActive)
                {
                    IPAddress address = remoteEndPoint.Address.MapToIPv4();
                    int port = remoteEndPoint.Port;
                    return $"{address}:{port}";
                }
                // Other endpoints use the socket's own formatting, read live. For IPv6, this puts
                // the address in square brackets before the port.
                return tcpClient.Client.RemoteEndPoint.ToString();
            }
        }

        /// <summary>
        /// Является ли адрес удалённой стороны IPv4-адресом, отображённым в IPv6.
        /// </summary>
        public bool IsActive
        {
            // Used by SessionKey to choose its formatting branch. A native IPv4 peer and a real
            // IPv6 peer both give false.
            get { return remoteEndPoint.Address.IsIPv4MappedToIPv6; }
        }

        /// <summary>
        /// </summary>
        public TcpNetClient(TcpClient tcpClient, int bufferSize = 51200)
        {
            this.tcpClient = tcpClient;
            this.bufferSize = bufferSize;
            remoteEndPoint = (IPEndPoint)tcpClient.Client.RemoteEndPoint;
        }

        /// <summary>
        /// Чтение доступных данных из сокета.
        /// </summary>
        public virtual ByteSegment GetState(BufferAllocator allocator)
        {
            // Allocates a segment of bufferSize bytes (51200 by default), fills it from the
            // stream, and returns only the bytes received.
            using (ByteSegment segment = allocator.Allocate(bufferSize))
            {
                int received = 0;
                while (received < segment.Length)
                {
                    int count = tcpClient.GetStream().Read(segment.Buffer, segment.Offset + received, segment.Length - received);
                    if (count <= 0) { throw new IOException("NetClient: Couldn't read from network (disconnect or timeout)."); }
                    received += count;
                    // Available counts bytes already received by the socket but not yet read. At
                    // zero, the burst is taken as complete.
                    if (tcpClient.Available <= 0)
                    {
                        return segment.DropData(0, received);
                    }
                }
                // Reached only when the segment is full and Available still shows more bytes.
                // Example: 60000 bytes arrive against 51200; the first pass fills the buffer and
                // the call fails instead of splitting the data.
                throw new IOException("NetClient: Couldn't read from network (too much packet).");
            }
        }

        /// <summary>
        /// Запись данных в сокет.
        /// </summary>
        public void SetState(ByteSegment segment)
        {
            // Write blocks until the stream has accepted the whole segment.
            tcpClient.GetStream().Write(segment.Buffer, segment.Offset, segment.Length);
        }

        /// <summary>
        /// Количество байт, доступных для чтения.
        /// </summary>
        public int GetAvailableBytes()
        {
            // Used by NetworkTextMessager.IsConnected. Zero means nothing is waiting right now,
            // not that the connection is gone.
            return tcpClient.Available;
        }

        public void Finish()
        {
            // After the client is closed, later GetState or SetState calls on this object fail
            // because the stream can no longer be obtained.
            tcpClient.Close();
        }
    }

    /// <summary>
    /// Базовый класс для отправки/получения текстовых сообщений Rtsp.
    /// </summary>
    internal abstract class TextMessagerBase : IMessageChannel, IDisposable
    {
        /// <summary>
        /// Выделитель буферов для чтения/записи.
        /// </summary>
        protected readonly BufferAllocator bufferAllocator;

        /// <summary>
        /// Volatile, so a Dispose on one thread is seen by ThrowIfDisposed in a read or write
        /// running on another.
        /// </summary>
        private volatile bool isDisposed;

        /// <summary>
        /// Вызывается при освобождении объекта.
        /// </summary>
        public event Action<IMessageChannel> OnDisposed;

        public abstract bool IsConnected { get; }

        public abstract string GetRemoteAddress();

        public abstract void SendMessage(string text);

        /// <summary>
        /// </summary>
        protected TextMessagerBase(BufferAllocator bufferAllocator)
        {
            this.bufferAllocator = bufferAllocator;
        }

        /// <summary>
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Once isDisposed is set, repeated calls return here.
                if (isDisposed) { return; }
                // The handler is taken and the event cleared before it runs. HttpTunnelManager's
                // handler disposes the paired channel, whose own handler can dispose this channel
                // again before isDisposed is set. Because OnDisposed is already null, that nested
                // call raises nothing, so teardown does not recurse.
                Action<IMessageChannel> handler = OnDisposed;
                OnDisposed = null;
                handler?.Invoke(this);
                // Set only after the handler returns. A handler that throws leaves the object
                // unmarked, and the exception is only logged.
                isDisposed = true;
            }
            catch (Exception ex) { MediaLog.LogError(ex, "TextMessager->Dispose"); }
        }

        /// <summary>
        /// Проверка, что объект ещё не освобождён.
        /// </summary>
        protected void ThrowIfDisposed()
        {
            // Subclasses call this before and after blocking socket reads and before writes.
            if (isDisposed) { throw new RtspDisposedException("TextMessager already Disposed."); }
        }
    }

    /// <summary>
    /// Класс для построчного чтения из сокета стандартных сообщений Rtsp
    /// </summary>
    internal class NetworkTextMessager : TextMessagerBase
    {
        /// <summary>
        /// Netclient  для чтения/записи в сокет.
        /// </summary>
        private readonly IArchiveSessionState netClient;

        /// <summary>
        /// </summary>
        public NetworkTextMessager(IArchiveSessionState netClient, BufferAllocator copyBufferFrame) : base(copyBufferFrame)
        {
            // Disposing this channel never calls Finish on netClient.
            this.netClient = netClient;
        }

        /// <summary>
        /// Решить, есть ли входящие данные для чтения
        /// </summary>
        public override bool IsConnected
        {
            // Reports only whether unread bytes are waiting, so a live but idle connection reads
            // false.
            get { return netClient.GetAvailableBytes() > 0; }
        }

        /// <summary>
        /// Получение строки сообщения из сокета.
        /// </summary>
        public override string GetRemoteAddress()
        {
            // Checked before the blocking read and again after it, because Dispose can run on
            // another thread while GetState waits. In that case, the bytes just read are dropped
            // and RtspDisposedException is thrown.
            ThrowIfDisposed();
            using (var temp = netClient.GetState(bufferAllocator))
            {
                ThrowIfDisposed();
                // Decodes the whole burst from one GetState call as UTF-8. A burst may hold part
                // of an RTSP message or several, and a multi-byte character split across bursts
                // decodes to replacement characters.
                return System.Text.Encoding.UTF8.GetString(temp.Buffer, temp.Offset, temp.Length);
            }
        }

        /// <summary>
        /// Отправка сообщения в сокет.
        /// </summary>
        public override void SendMessage(string text)
        {
            // Null and empty text both raise ArgumentNullException.
            if (string.IsNullOrEmpty(text)) { throw new ArgumentNullException(nameof(text)); }
            // Four bytes per UTF-16 char exceeds the UTF-8 maximum of three per char (a surrogate
            // pair takes four bytes for two chars), so the encoding always fits. Example:
            // "OPTIONS" gets 28 bytes and encodes to 7.
            using (var temp = bufferAllocator.Allocate(text.Length * 4))
            {
                int length = System.Text.Encoding.UTF8.GetBytes(text, 0, text.Length, temp.Buffer, temp.Offset);
                if (length <= 0) { throw new ArgumentOutOfRangeException(nameof(text)); }
                // Checked after encoding but before writing, so nothing is sent on a channel
                // already disposed.
                ThrowIfDisposed();
                using (var temp2 = temp.DropData(0, length))
                {
                    // DropData(0, length) limits the write to the encoded bytes, not the whole
                    // allocation.
                    netClient.SetState(temp2);
                }
            }
        }
    }

    /// <summary>
    /// Класс для отправки сообщений Rtsp в сокет Http Get и чтения их из очереди сессии.
    /// </summary>
    internal class HttpGetChannel : TextMessagerBase
    {
        /// <summary>
        /// Значение xSessionCookie.
        /// </summary>
        public readonly string SessionCookie;
        /// <summary>
        /// </summary>
        public HttpGetChannel(IArchiveSessionState netClient, BufferAllocator copyBufferFrame, IMessageChannel externalMessageReceiver, string sessionCookie) : base(copyBufferFrame)
        {
            // Both are required: the GET socket carries outgoing messages, and the receiver
            // supplies incoming ones.
            if (netClient == null) { throw new ArgumentNullException(nameof(netClient)); }
            if (externalMessageReceiver == null) { throw new ArgumentNullException(nameof(externalMessageReceiver)); }
            this.netClient = netClient;
            this.externalMessageReceiver = externalMessageReceiver;
            SessionCookie = sessionCookie;
        }

        /// <summary>
        /// Решить, есть ли входящие данные для чтения
        /// </summary>
        public override bool IsConnected { get { return externalMessageReceiver.IsConnected; } }
        /// <summary>
        /// Получение строки сообщения.
        /// </summary>
        public override string GetRemoteAddress()
        {
            // When built by HttpTunnelManager, this reads the session queue filled by the paired
            // POST channel. It blocks until a message arrives or the queue's timeout raises
            // RtspTimeoutException, and the GET socket itself is never read.
            return externalMessageReceiver.GetRemoteAddress();
        }

        /// <summary>
        /// Отправка сообщения в сокет.
        /// </summary>
        public override void SendMessage(string text)
        {
            // Same encoding and write as NetworkTextMessager.SendMessage, so replies go out on the
            // GET connection's socket.
            if (string.IsNullOrEmpty(text)) { throw new ArgumentNullException(nameof(text)); }
            using (var temp = bufferAllocator.Allocate(text.Length * 4))
            {
                int length = System.Text.Encoding.UTF8.GetBytes(text, 0, text.Length, temp.Buffer, temp.Offset);
                if (length <= 0) { throw new ArgumentOutOfRangeException(nameof(text)); }
                ThrowIfDisposed();
                using (var temp2 = temp.DropData(0, length))
                {
                    netClient.SetState(temp2);
                }
            }
        }
        /// <summary>
        /// Netclient  для чтения/записи в сокет.
        /// </summary>
        private readonly IArchiveSessionState netClient;

        /// <summary>
        /// Объект, из которого читаются сообщения.
        /// </summary>
        private readonly IMessageChannel externalMessageReceiver;
    }

    /// <summary>
    /// Класс для построчного чтения из сокета Http Post стандартных сообщений Rtsp
    /// </summary>
    internal class HttpPostChannel : TextMessagerBase
    {
        /// <summary>
        /// Значение xSessionCookie.
        /// </summary>
        public readonly string SessionCookie;

        /// <summary>
        /// </summary>
        public HttpPostChannel(IArchiveSessionState netClient, BufferAllocator copyBufferFrame, IMessageChannel externalMessageReceiver, string sessionCookie) : base(copyBufferFrame)
        {
            // Unlike HttpGetChannel, the receiver is not checked here. HttpTunnelManager always
            // passes the queue it found for the cookie.
            if (netClient == null) { throw new ArgumentNullException(nameof(netClient)); }
            this.netClient = netClient;
            this.externalMessageReceiver = externalMessageReceiver;
            SessionCookie = sessionCookie;
        }

        /// <summary>
        /// Решить, есть ли входящие данные для чтения
        /// </summary>
        public override bool IsConnected { get { return externalMessageReceiver.IsConnected; } }

        /// <summary>
        /// Получение строки сообщения из сокета.
        /// </summary>
        public override string GetRemoteAddress()
        {
            // Reads the POST connection's own socket, with the same dispose checks before and
            // after as NetworkTextMessager.
            ThrowIfDisposed();
            using (var temp = netClient.GetState(bufferAllocator))
            {
                ThrowIfDisposed();
                return System.Text.Encoding.UTF8.GetString(temp.Buffer, temp.Offset, temp.Length);
            }
        }

        /// <summary>
        /// Отправка сообщения в очередь сессии.
        /// </summary>
        public override void SendMessage(string text)
        {
            // Text given to this channel is not written to the POST socket. It goes into the
            // session queue, where the paired HttpGetChannel's GetRemoteAddress picks it up.
            externalMessageReceiver.SendMessage(text);
        }


        /// <summary>
        /// Netclient для чтения/записи в сокет.
        /// </summary>
        private readonly IArchiveSessionState netClient;

        /// <summary>
        /// Объект, в который пишутся сообщения.
        /// </summary>
        private readonly IMessageChannel externalMessageReceiver;
    }

    /// <summary>
    /// Очередь сообщений сессии Http-туннеля.
    /// </summary>
    internal class SessionMessageQueue : IMessageChannel, IDisposable
    {
        #region Fields
        /// <summary>
        /// Значение xSessionCookie.
        /// </summary>
        public readonly string SessionCookie;
        /// <summary>
        /// Таймаут ожидания сообщения.
        /// </summary>
        private readonly int timeOutMs;

        /// <summary>
        /// Volatile, so a Dispose on one thread stops SendMessage and GetRemoteAddress on others.
        /// </summary>
        private volatile bool isDisposed;

        /// <summary>
        /// Очередь сообщений
        /// </summary>
        private readonly CommonTools.DataQueue.DataQueue<string> sendQueue = new CommonTools.DataQueue.DataQueue<string>(1, false, false);
        #endregion

        #region .ctor
        /// <summary>
        /// </summary>
        public SessionMessageQueue(string sessionCookie, int timeOutMs)
        {
            SessionCookie = sessionCookie;
            // Applied to every Dequeue in GetRemoteAddress.
            this.timeOutMs = timeOutMs;
        }

        /// <summary>
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (isDisposed) { return; }
                // Marked before the queue is disposed, so later calls throw RtspDisposedException
                // instead of touching the disposed queue.
                isDisposed = true;
                sendQueue.Dispose();
            }
            catch (Exception ex) { MediaLog.LogError(ex, "Rtsp(534)"); }
        }
        #endregion

        /// <summary>
        /// Решить, есть ли входящие данные для чтения
        /// </summary>
        public bool IsConnected
        {
            // True only while messages are queued. An empty queue reads false even though the
            // session is open.
            get { return sendQueue.Count > 0; }
        }

        public string GetRemoteAddress()
        {
            // A disposed queue fails at once instead of waiting for the timeout.
            if (isDisposed) { throw new RtspDisposedException(); }
            // Waits up to timeOutMs; a null result is treated as no message arriving in that time.
            string s = sendQueue.Dequeue(this.timeOutMs);
            if (s == null) { throw new RtspTimeoutException("Rtsp(30)"); }
            return s;

        }

        /// <summary>
        /// Помещение сообщения в очередь.
        /// </summary>
        public void SendMessage(string text)
        {
            // Null is refused because GetRemoteAddress uses null to mean a timeout. An empty
            // string is accepted here.
            if (text == null) { throw new ArgumentNullException(nameof(text)); }
            if (isDisposed) { throw new RtspDisposedException(); }
            this.sendQueue.Enqueue(text);
        }
    }

    /// <summary>
    /// Класс для создания каналов связи с клиентом и согласования пар Http Get/Post.
    /// </summary>
    internal class HttpTunnelManager : ISessionFactory
    {
        #region Fields

        /// <summary>
        /// Таймаут определения зомби-выдачи.
        /// </summary>
        private readonly int timeOutMs;

        /// <summary>
        /// Очереди сессий с учётом xSessionCookie.
        /// </summary>
        private readonly Dictionary<string, SessionMessageQueue> allRtspMessagerHttpGetSender = new Dictionary<string, SessionMessageQueue>();

        /// <summary>
        /// Обработчики клиентских поключений с учётом xSessionCookie.
        /// </summary>
        private readonly Dictionary<string, HttpGetChannel> allRtspMessagerHttpGetReceiver = new Dictionary<string, HttpGetChannel>();

        /// <summary>
        /// Обработчики клиентских поключений с учётом xSessionCookie.
        /// </summary>
        private readonly Dictionary<string, HttpPostChannel> allRtspMessagerHttpPostReceiver = new Dictionary<string, HttpPostChannel>();

        /// <summary>
        /// </summary>
        private readonly object _sync_Http = new object();

        #endregion

        #region .ctor

        /// <summary>
        /// </summary>
        public HttpTunnelManager(int timeOutMs)
        {
            // Every session queue created later gets this value as its dequeue timeout.
            this.timeOutMs = timeOutMs;
        }
        #endregion

        #region Sessions
        /// <summary>
        /// Метод для создания общих каналов связи с клиентом.
        /// </summary>
        public IMessageChannel CreateSession(IArchiveSessionState netClient, BufferAllocator copyBufferFrame)
        {
            // Plain RTSP over TCP: the channel needs no cookie and is not registered in any
            // dictionary, so its Dispose triggers no teardown here.
            lock (_sync_Http)
            {
                return new NetworkTextMessager(netClient, copyBufferFrame);
            }
        }

        /// <summary>
        /// Метод для создания канала связи с клиентом по запросу Http Get.
        /// </summary>
        public IMessageChannel CreateNamedSession(IArchiveSessionState netClient, BufferAllocator copyBufferFrame, string xSessionCookie)
        {
            lock (_sync_Http)
            {
                // A second GET with a cookie that already has a queue is refused, and the existing
                // session is left intact.
                if (allRtspMessagerHttpGetSender.ContainsKey(xSessionCookie))
                {
                    throw new RtspException($"Can't process HttpGet command: dublicate xsessioncookie ({xSessionCookie}).");
                }
                // The queue is created first because the GET channel reads its incoming messages
                // from it.
                SessionMessageQueue inst = new SessionMessageQueue(xSessionCookie, this.timeOutMs);
                HttpGetChannel inst2 = new HttpGetChannel(netClient, copyBufferFrame, inst, xSessionCookie);
                // Disposing the GET channel later runs Disconnect for this cookie, which removes
                // the queue, any POST channel and this entry.
                inst2.OnDisposed += this.OnGetReceiverDisposed;
                // Both dictionaries are filled under the same lock, so a POST handled in parallel
                // finds either the full pair or nothing.
                allRtspMessagerHttpGetSender.Add(xSessionCookie, inst);
                allRtspMessagerHttpGetReceiver.Add(xSessionCookie, inst2);
                return inst2;
            }
        }

        /// <summary>
        /// Метод для создания канала связи с клиентом по запросу Http Post, парному к уже открытому Http Get.
        /// </summary>
        public IMessageChannel CreateLabeledSession(IArchiveSessionState netClient, BufferAllocator copyBufferFrame, string xSessionCookie)
        {
            lock (_sync_Http)
            {
                SessionMessageQueue bufferedMessager;
                // The POST must come after its GET. Without a queue for the cookie, the request
                // fails with RtspException.
                if (!allRtspMessagerHttpGetSender.TryGetValue(xSessionCookie, out bufferedMessager))
                {
                    throw new RtspException($"Can't process HttpPost command: not found xsessioncookie ({xSessionCookie}).");
                }
                // The POST channel gets the same queue the GET channel reads from, and this shared
                // queue is what links the two connections.
                HttpPostChannel inst = new HttpPostChannel(netClient, copyBufferFrame, bufferedMessager, xSessionCookie);
                inst.OnDisposed += this.OnPostSenderDisposed;
                // Dictionary.Add throws ArgumentException for a second POST with the same cookie,
                // so only one POST per session is accepted while the first is registered.
                allRtspMessagerHttpPostReceiver.Add(xSessionCookie, inst);
                return inst;
            }
        }
        /// <summary>
        /// Runs from the channel's Dispose with its event already cleared. The lock is re-entrant,
        /// so the nested Dispose calls that Disconnect makes on the same thread can take it again.
        /// </summary>
        private void OnPostSenderDisposed(IMessageChannel identifier)
        {
            lock (_sync_Http)
            {
                HttpPostChannel receiver = identifier as HttpPostChannel;
                if (receiver == null) { return; }
                string cookie = receiver.SessionCookie;
                Disconnect(cookie);
            }
        }
        /// <summary>
        /// Same teardown as OnPostSenderDisposed, triggered from the GET side.
        /// </summary>
        private void OnGetReceiverDisposed(IMessageChannel identifier)
        {
            lock (_sync_Http)
            {
                HttpGetChannel receiver = identifier as HttpGetChannel;
                if (receiver == null) { return; }
                string cookie = receiver.SessionCookie;
                Disconnect(cookie);
            }
        }
        /// <summary>
        /// Removes and disposes the queue, the POST channel and the GET channel for the cookie,
        /// each only if still present; a missing cookie does nothing. Each entry is removed before
        /// it is disposed, so a nested Disconnect from a channel's handler skips what is already
        /// gone.
        /// </summary>
        private void Disconnect(string c)
        {
            SessionMessageQueue bufferedMessager;
            if (allRtspMessagerHttpGetSender.TryGetValue(c, out bufferedMessager))
            {
                allRtspMessagerHttpGetSender.Remove(c);
                // After this, further reads and writes through the queue throw
                // RtspDisposedException.
                bufferedMessager.Dispose();
            }
            HttpPostChannel post;
            if (allRtspMessagerHttpPostReceiver.TryGetValue(c, out post))
            {
                allRtspMessagerHttpPostReceiver.Remove(c);
                // The POST channel's handler re-enters Disconnect here. Since the queue and POST
                // entries are already removed, that nested call only removes and disposes the GET
                // channel if it remains.
                post.Dispose();
            }
            HttpGetChannel get;
            if (allRtspMessagerHttpGetReceiver.TryGetValue(c, out get))
            {
                allRtspMessagerHttpGetReceiver.Remove(c);
                // Reached with an entry only if the GET channel is still registered after the POST
                // step, which closes the pair whichever side started.
                get.Dispose();
            }
        }

        #endregion
    }

    /// <summary>
    /// Трек и номера каналов Rtp и Rtcp для него.
    /// </summary>
    internal class TrackChannels
    {
        /// <summary>
        /// </summary>
        public TrackChannels(MediaTrack track, byte rtpChannel, byte rtcpChannel)
        {
            this.Track = track;
            this.RtpChannel = rtpChannel;
            this.RtcpChannel = rtcpChannel;
        }

        public readonly MediaTrack Track;
        /// <summary>
        /// Channel numbers are single bytes, matching the one-byte channel id of RTSP interleaved
        /// framing. RtcpChannel carries this track's RTCP.
        /// </summary>
        public readonly byte RtpChannel;
        public readonly byte RtcpChannel;
    }

    /// <summary>
    /// Класс для описания трека Sdp.
    /// </summary>
    internal class G711AudioTrack : MediaTrack
    {
        /// <summary>
        /// </summary>
        public G711AudioTrack(string trackNameWithNumber = "trackID=1") : base(trackNameWithNumber)
        {
        }
        /// <summary>
        /// Получить строку описания Sdp для аудио.
        /// </summary>
        public override string BuildSdp()
        {
            // Payload type 0 is the static RTP/AVP type for G.711 µ-law, which matches
            // AcceptsFrameType accepting only G711U. AS:64 announces 64 kbit/s, the G.711 rate of
            // 8000 eight-bit samples per second.
            string codec = "m=audio 0 RTP/AVP 0" + "\r\n";
            string bitr = "b=AS:64" + "\r\n";
            // TrackName becomes the control attribute, so with the default name the client refers
            // to this track as trackID=1.
            string track = $"a=control:{TrackName}" + "\r\n";
            return codec + bitr + track;
        }
        /// <summary>
        /// Решить, принадлежит ли пакет данному треку.
        /// </summary>
        public override bool AcceptsFrameType(RtpFrameTypes frameType)
        {
            switch (frameType)
            {
                // Every frame type other than G711U is refused.
                case RtpFrameTypes.G711U: return true;
                default: return false;
            }
        }
    }

    /// <summary>
    /// Класс для описания трека Sdp.
    /// </summary>
    internal class H264Track : MediaTrack
    {
        /// <summary>
        /// Each parameter set is stored with four bytes in front of the NAL unit, which BuildSdp
        /// skips.
        /// </summary>
        public readonly ByteSegment spsPacket;
        public readonly ByteSegment ppsPacket;

        /// <summary>
        /// </summary>
        public H264Track(string trackNameWithNumber = "trackID=0", ByteSegment spsWp = null, ByteSegment ppsWp = null) : base(trackNameWithNumber)
        {
            // Either set may be null, but BuildSdp reads both, so a track built without SPS and
            // PPS can only be used for AcceptsFrameType.
            if (spsWp != null) { spsPacket = spsWp.Copy(); }
            if (ppsWp != null) { ppsPacket = ppsWp.Copy(); }
        }

        /// <summary>
        /// Получить строку описания Sdp для видео.
        /// </summary>
        public override string BuildSdp()
        {
            // Bytes 5 to 7 follow the four skipped bytes and the one-byte NAL header. They are
            // profile_idc, the constraint flags and level_idc of the SPS, packed big-endian into
            // the six hex digits of profile-level-id. Example: 0x42, 0xE0, 0x1E give "42E01E". The
            // SPS must therefore be at least eight bytes long.
            uint profileId = ((uint)spsPacket.Buffer[spsPacket.Offset + 5] << 16) | ((uint)spsPacket.Buffer[spsPacket.Offset + 6] << 8) | spsPacket.Buffer[spsPacket.Offset + 7];
            string profile = profileId.ToString("X6");
            // Each parameter set is Base64-encoded without its first four bytes, then joined SPS
            // first and PPS second with a comma.
            string sps = Convert.ToBase64String(spsPacket.Buffer, spsPacket.Offset + 4, spsPacket.Length - 4);
            string pps = Convert.ToBase64String(ppsPacket.Buffer, ppsPacket.Offset + 4, ppsPacket.Length - 4);
            // Dynamic payload type 96 with the 90000 Hz video clock.
            return $"m=video 0 RTP/AVP 96" + "\r\n" +
                $"a=control:{TrackName}" + "\r\n" +
                $"a=rtpmap:96 H264/90000" + "\r\n" +
                $"a=fmtp:96 profile-level-id={profile};sprop-parameter-sets={sps},{pps}" + "\r\n"
            ;
        }
        /// <summary>
        /// Решить, принадлежит ли пакет данному треку.
        /// </summary>
        public override bool AcceptsFrameType(RtpFrameTypes frameType)
        {
            switch (frameType)
            {
                // All three H.264 frame kinds (I, P and B) go to this track.
                case RtpFrameTypes.H264I:
                case RtpFrameTypes.H264P:
                case RtpFrameTypes.H264B: return true;
                default: return false;
            }
        }
    }

    /// <summary>
    /// Также для описания трека Sdp.
    /// </summary>
    internal class H265Track : MediaTrack
    {
        /// <summary>
        /// As in H264Track, each parameter set carries four leading bytes that BuildSdp skips.
        /// </summary>
        public readonly ByteSegment vpsPacket;
        public readonly ByteSegment spsPacket;
        public readonly ByteSegment ppsPacket;

        /// <summary>
        /// </summary>
        public H265Track(ByteSegment vpsData, ByteSegment spsWp, ByteSegment ppsWp) : this()
        {
            // All three parameter sets are required here. The parameterless constructor leaves
            // them null, and BuildSdp then cannot run.
            this.vpsPacket = vpsData.Copy();
            this.spsPacket = spsWp.Copy();
            this.ppsPacket = ppsWp.Copy();
        }

        /// <summary>
        /// </summary>
        public H265Track() : base("trackID=0")
        {
        }

        /// <summary>
        /// Получить строку описания Sdp для видео.
        /// </summary>
        public override string BuildSdp()
        {
            // VPS, SPS and PPS are encoded the same way as in H264Track, without their first four
            // bytes.
            string vps = Convert.ToBase64String(this.vpsPacket.Buffer, this.vpsPacket.Offset + 4, this.vpsPacket.Length - 4);
            string sps = Convert.ToBase64String(this.spsPacket.Buffer, this.spsPacket.Offset + 4, this.spsPacket.Length - 4);
            string pps = Convert.ToBase64String(this.ppsPacket.Buffer, this.ppsPacket.Offset + 4, this.ppsPacket.Length - 4);

            // Payload type 98 with a 90000 Hz clock. Unlike H264Track, no profile or level
            // parameter is derived.
            return $"m=video 0 RTP/AVP 98\r\na=control:{TrackName}\r\na=rtpmap:98 H265/90000\r\na=fmtp:98 sprop-vps={vps};sprop-sps={sps};sprop-pps={pps}\r\n";
        }
        /// <summary>
        /// Решить, принадлежит ли пакет данному треку.
        /// </summary>
        public override bool AcceptsFrameType(RtpFrameTypes frameType)
        {
            switch (frameType)
            {
                case RtpFrameTypes.H265I:
                case RtpFrameTypes.H265P: return true;
                default: return false;
            }
        }
    }

    /// <summary>
    /// Ещё один класс для описания трека Sdp.
    /// </summary>
    internal class MjpegTrack : MediaTrack
    {
        /// <summary>
        /// </summary>
        public MjpegTrack(string trackNameWithNumber = "trackID=0") : base(trackNameWithNumber)
        {
        }

        /// <summary>
        /// Получить строку описания Sdp для видео.
        /// </summary>
        public override string BuildSdp()
        {
            // Static payload type 26 is JPEG in RTP/AVP, so no fmtp line is sent.
            return $"m=video 0 RTP/AVP 26" + "\r\n" +
                $"a=control:{TrackName}" + "\r\n" +
                $"a=rtpmap:26 JPEG/90000" + "\r\n"
            ;
        }
        /// <summary>
        /// Решить, принадлежит ли пакет данному треку.
        /// </summary>
        public override bool AcceptsFrameType(RtpFrameTypes frameType)
        {
            switch (frameType)
            {
                // Only Mjpeg frames belong to this track.
                case RtpFrameTypes.Mjpeg: return true;
                default: return false;
            }
        }
    }

    /// <summary>
    /// Абстрактный класс для описания трека Sdp.
    /// </summary>
    internal abstract class MediaTrack
    {
        /// <summary>
        /// Дополнительный параметр описания трека.
        /// </summary>
        public readonly string TrackName;

        /// <summary>
        /// </summary>
        protected MediaTrack(string trackNameWithNumber)
        {
            // Null and empty names are both refused, so every track has a non-empty control value
            // for its SDP.
            if (string.IsNullOrEmpty(trackNameWithNumber)) { throw new ArgumentNullException(nameof(trackNameWithNumber)); }
            this.TrackName = trackNameWithNumber;
        }
        /// <summary>
        /// Получить строку описания Sdp.
        /// </summary>
        public abstract string BuildSdp();
        /// <summary>
        /// Решить, принадлежит ли пакет данному треку.
        /// </summary>
        public abstract bool AcceptsFrameType(RtpFrameTypes frameType);
    }
}
