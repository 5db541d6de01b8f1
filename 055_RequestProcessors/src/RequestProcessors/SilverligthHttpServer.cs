/*
 * Serves static files from the Web folder under the root directory, and parses framed binary
 * streams. WebProcessor may first redirect a client when insecure internal connections are
 * forbidden. Otherwise it takes the file name from the URI, unescapes and resolves it, and checks
 * that it exists and lies under the Web folder. It then sets headers and streams the file in
 * fixed-size chunks. StreamFrameReader keeps filling a shared buffer, parses CRLF-terminated
 * header lines for the length, type and timestamps, and cuts out a frame body of the declared
 * length; MonitoringServerSettings is a plain settings holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using System.IO;
using Gardalor.Network;
using ServerCore;
using StreamBuffers;

namespace RequestProcessors
{
    [Gardalor.ClientServer.RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "silverlight",
        RequestProcessorType = typeof(WebProcessor))]
    class SilverlightProcessor : RequestProcessorBase
    {
        public override void ProcessRequest()
        {
            // Hands the whole request to the base class's web handling.
            base.ProcessWebRequest();
        }
    }

    /// <summary>
    /// GetFileNameFromHttpRequest reads this attribute at run time, so RequestName also fixes the
    /// URI segment /web/ after which the file name starts.
    /// </summary>
    [Gardalor.ClientServer.RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "web",
        RequestProcessorType = typeof(WebProcessor))]
    class WebProcessor : RequestProcessorBase
    {
        /// <summary>
        /// Size in bytes of the one read buffer used to copy a file into the response; each write
        /// sends at most this many bytes.
        /// </summary>
        private const int MaxBufferSize = 262144;

        private readonly RequestContext _requestContext;
        private readonly Gardalor.ConfigProviding.ISingleServerConfigReader _configReader;
        private readonly NetworkChecker _networkChecker;

        public WebProcessor(RequestContext requestContext, Gardalor.ConfigProviding.ISingleServerConfigReader configReader, NetworkChecker networkChecker)
        {
            _requestContext = requestContext;
            _configReader = configReader;
            _networkChecker = networkChecker;
        }

        /// <summary>
        /// Walks from the directory that contains path up through every parent and returns true as
        /// soon as one has the same DirectoryInfo.FullName as directPath. The match is exact string
        /// equality, so case and trailing separators count. It returns false when path has no
        /// directory part, for example a root.
        /// </summary>
        private static bool IsPathInDirect(string directPath, string path)
        {
            var directory = new DirectoryInfo(directPath);
            var dritectory2 = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dritectory2))
                return false;

            for (var currentDirInfo = new DirectoryInfo(dritectory2); currentDirInfo != null; currentDirInfo = currentDirInfo.Parent)
            {
                if (currentDirInfo.FullName == directory.FullName)
                    return true;
            }

            return false;
        }



        public override void ProcessRequest()
        {
            try
            {
                // A redirect has already produced the whole response, so nothing else is written.
                if (CheckSulutionWithMonitoringService())
                    return;

                string webModuleFileName = GetFileNameFromHttpRequest();

                if (string.IsNullOrEmpty(webModuleFileName))
                {
                    NotFoundResponse();
                    return;
                }

                // Unescaping happens before the path is resolved and checked, so encoded
                // separators and dots are seen by the containment test.
                webModuleFileName = Uri.UnescapeDataString(webModuleFileName);
                // GetFullPath collapses ".." segments, so the check on the next line sees the real
                // target; for example "a/../../x" resolves outside Web, IsPathInDirect returns
                // false, and the client gets not found.
                var webModuleFullPath = Path.GetFullPath(Path.Combine(AnalyticsFeatureSwitch.GetRootDirectory(), "Web", webModuleFileName));

                var isPathInDirect = IsPathInDirect(Path.Combine(AnalyticsFeatureSwitch.GetRootDirectory(), "Web"), webModuleFullPath);

                // Set before the existence check, so a not found response also carries the header.
                ProtectFromClickjacking();

                if (!File.Exists(webModuleFullPath) || !isPathInDirect)
                {
                    NotFoundResponse();
                    return;
                }

                GetRequest().GetRequestStream().Close();

                string webModuleContentType = DetermineContentType(webModuleFullPath);
                // Caching headers are sent only for mapped extensions; an unknown extension gives
                // an empty content type and no caching.
                if (!string.IsNullOrEmpty(webModuleContentType))
                    EnableBrowserCaching();

                GetResponse().SetContentType(webModuleContentType);

                // Chunking is off because the exact Content-Length is set from the file size
                // below.
                GetResponse().SetSendChunked(false);

                // The file goes out through the object opened on the response output stream, and
                // both using blocks dispose their streams even on an early return.
                using (var vrpObj = _requestContext.ItsOperationContext().OpenVideoRequestProcessor(GetResponse().GetOutputStream(), 5, 0))
                {
                    using (var fileStream = new FileStream(webModuleFullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        byte[] rentBufrera = new byte[MaxBufferSize];
                        GetResponse().SetContentLength(fileStream.Length);
                        int readBytes;
                        while ((readBytes = fileStream.Read(rentBufrera, 0, MaxBufferSize)) != 0)
                        {
                            // A false result stops sending; the rest of the file is dropped and
                            // the usings still close the file.
                            if (!vrpObj.InvokeUnsafe(rentBufrera, 0, readBytes, true))
                                return;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception is logged and swallowed, so the client gets no explicit error
                // response.
                LoggerFactory.LogError(e, "Error processing / Web / by http");
            }
        }

        /// <summary>
        /// Перенаправление Web-клиента на адрес сервера при запрете незащищённых соединений для внутренних клиентов
        /// </summary>
        private bool CheckSulutionWithMonitoringService()
        {
            Guid currentServerId = _configReader.TryGetServerId();
            CommonConfig currentServerConfig = _configReader.TryGetSingleServerConfig().Config;
            bool isCopsTransport = _networkChecker.IsCopsTransport(GetRequest().ItsSecurityConnection());
            // Any one of these serves the file without a redirect: the setting is off, the request
            // has the http connection flag, or IsCopsTransport recognises its security connection.
            if (!currentServerConfig.OnlySecureConnectionsAllowedForInternalClients ||
                GetRequest().ItsHttpConnection() ||
                isCopsTransport)
                return false;

            // First throws if the current server id is not in Servers, and the catch in
            // ProcessRequest then logs it.
            string serverUrl = currentServerConfig.Servers.First(s => s.Id == currentServerId).GetServerUrl(NetworkProtocol.Http);
            GetResponse().Redirect(serverUrl);
            LoggerInstance.Info("Redirect Web-client of: " + serverUrl);

            return true;
        }

        private void EnableBrowserCaching()
        {
            // Expiry is one month after the current UTC time; the "R" format gives the RFC 1123
            // GMT form that Expires requires.
            var expireDate = DateTime.UtcNow.AddMonths(1);
            var formatedExpireDate = expireDate.ToString("R");

            // "private" lets only the browser cache the file, not shared caches.
            GetResponse().SetHeader("Cache-Control", "private");
            GetResponse().SetHeader("Expires", formatedExpireDate);
        }

        private void ProtectFromClickjacking()
        {
            // "deny" forbids any page, including this server's own pages, from framing the
            // response.
            GetResponse().SetHeader("X-Frame-Options", "deny");
        }

        /// <summary>
        /// Returns the text between "/name/" and the first '?' or '#'; for example
        /// ".../web/app/index.html?v=2" gives "app/index.html". It returns empty when the attribute
        /// or the segment is missing, and ProcessRequest treats that as not found.
        /// </summary>
        private string GetFileNameFromHttpRequest()                                   
        {
            string fileName = string.Empty;
            var attribute = this.GetType().GetCustomAttributes(typeof(Gardalor.ClientServer.RawRequestProcessorRegInfoAttribute), true).FirstOrDefault() as Gardalor.ClientServer.RawRequestProcessorRegInfoAttribute;

            if (attribute != null)
            {
                var webRequestName = attribute.RequestName;
                webRequestName = "/" + webRequestName + "/";
                // The Contains test is case-sensitive, so only URIs with the segment in exactly
                // this case go on to the case-insensitive IndexOf.
                if (GetRequest().UriToString().Contains(webRequestName))
                {
                    int startOfFileName = GetRequest().UriToString().IndexOf(webRequestName, StringComparison.InvariantCultureIgnoreCase) + webRequestName.Length;
                    int endOfFileName = GetRequest().UriToString().IndexOfAny(new[] { '?', '#' }, startOfFileName);
                    if (endOfFileName < 0)
                        fileName = GetRequest().UriToString().Substring(startOfFileName);
                    else
                        fileName = GetRequest().UriToString().Substring(startOfFileName, endOfFileName - startOfFileName);
                }
            }

            return fileName;
        }

        /// <summary>
        /// Keys are lowercase with a leading dot, to match what DetermineContentType looks up after
        /// lowercasing.
        /// </summary>
        private static readonly Dictionary<string, string> _extMap = new Dictionary<string, string> 
		{
            { ".html", "text/html" },
            { ".htm", "text/html" },
            { ".css", "text/css" },
            { ".xml", "application/xml" },
            { ".js", "text/javascript" },
            { ".png", "image/png" },
            { ".ico", "image/x-icon" },
            { ".swf", "application/x-shockwave-flash" },
            { ".xap", "application/x-silverlight-app" },
            { ".zip", "application/zip" },
            { ".svg", "image/svg+xml" },
		};

        /// <summary>
        /// Gives an empty string when the extension is missing or unmapped; for example ".PNG"
        /// becomes "image/png" and ".txt" becomes "".
        /// </summary>
        private static string DetermineContentType(string path)
        {
            string contentType = "";
            string ext = Path.GetExtension(path);
            if (!string.IsNullOrEmpty(ext))
            {
                ext = ext.ToLowerInvariant();
                if (_extMap.ContainsKey(ext))
                {
                    contentType = _extMap[ext];
                }
            }

            return contentType;
        }
    }

    /// <summary>
    /// Plain holder whose ServerIds starts as an empty list and ServerLimit starts at 100.
    /// </summary>
    public class MonitoringServerSettings
    {
        public ServerUrls Urls { get; set; }

        public DateTime LastUpdateTime { get; set; }

        public DateTime LastSyncTime { get; set; }

        public List<Guid> ServerIds { get; set; } = new List<Guid>();
        public int ServerLimit { get; set; } = 100;

        public int Revision { get; set; }
    }

    /// <summary> Класс, описывающий парсер для HTTP запроса: комплексная задача разберать параметры, которые
    /// пришли как схемой Multipart/mixed, так и Video/mixed.
    /// </summary>
    class StreamFrameReader : BufferedStreamReader
    {
        /// <summary>
        /// Set once a full header has been parsed and cleared after its body has been extracted, so
        /// it carries over between passes of the read loop.
        /// </summary>
        private bool isHeaderComplete;
        /// <summary>
        /// A value of -1 means no length is known yet; it is only set by a Content-Length or
        /// DataLen header.
        /// </summary>
        private int frameLen;
        private string contentType;
        /// <summary>
        /// Holds the text the timestamp pattern matched, exposed through Timestamp.
        /// </summary>
        private string contentDescription;
        private string binaryTimestamp;
        /// <summary>
        /// Raw bytes decoded from the base64 value of the CodecInitData header.
        /// </summary>
        private byte[] codecInitData;

        #region Интерфейс
        #region Конструкторы
        public StreamFrameReader(System.IO.Stream inputStream) :
            base(inputStream)
        {
            isHeaderComplete = false;
            frameLen = -1;
            contentType = string.Empty;
        }

        #endregion

        #region Методы
        public string ContentType { get => contentType; }

        public string Timestamp { get => contentDescription; }
        public string BinaryTimestamp { get => binaryTimestamp; }

        public byte[] CodecInitData { get => codecInitData; }

        /// <summary>
        /// Получить следующий блок данных (кадр)
        /// </summary>
        public override DataChunk<byte> GetNextData()
        {
            DataChunk<byte> dataBlock = null;
            int size = 102400;
            // Length and type are cleared on every call, so each frame's values come only from its
            // own header.
            frameLen = -1;
            contentType = string.Empty;

            while (dataBlock == null)
            {
                // The whole body is in the buffer: frameLen bytes are copied from reqStart into a
                // new chunk and reqStart moves past them, ready for the next header.
                if (remainingBytes >= frameLen && isHeaderComplete)
                {
                    dataBlock = new DataChunk<byte>(new byte[frameLen]);
                    Buffer.BlockCopy(buffer, reqStart, dataBlock.Array, dataBlock.Offset, frameLen);
                    reqStart += frameLen;
                    remainingBytes = bufferUsedSpace - reqStart;
                    isHeaderComplete = false;
                    return dataBlock;
                }
                // Header parsing is tried only once more than headerSearchThreshold unread bytes
                // are waiting.
                if (remainingBytes > headerSearchThreshold && !isHeaderComplete)
                    isHeaderComplete = TryParseHeader();

                if (!isHeaderComplete || remainingBytes < frameLen)
                {
                    // When free space is below the next read size, unread bytes are moved to the
                    // front of the buffer. If they would not fit, an exception reporting the three
                    // sizes is thrown.
                    if (bufferTotalLength - bufferUsedSpace < size)
                    {
                        if (remainingBytes != 0 && reqStart != 0)
                        {
                            if (remainingBytes + reqStart <= buffer.Length)
                            {
                                Buffer.BlockCopy(buffer, reqStart, buffer, 0, remainingBytes);
                            }
                            else
                            {
                                throw new Exception("Mistake: " + remainingBytes.ToString() + " + " + reqStart.ToString() + " > " + buffer.Length.ToString());
                            }
                        }
                        reqStart = 0;
                        bufferUsedSpace = remainingBytes;
                    }

                    // The read size grows only when this result is true and data actually arrived:
                    // 102400, 204800 and so on, doubling until it reaches 52428800.
                    bool oldTimeRunningIsExpire = TryReceiveStream(size);

                    if (GetDataFromReceiving(size) > 0)
                    {
                        if (oldTimeRunningIsExpire && size < 52428800)
                            size *= 2;
                    }
                    else
                    {
                        // No data received ends the stream, and callers get null instead of a
                        // chunk.
                        return null;
                    }
                }
            }

            return dataBlock;
        }

        #endregion
        #endregion

        #region внутренняя реализация
        private bool TryParseHeader()
        {
            bool completeHeaderIsFound = false;
            // Scans adjacent byte pairs (curPos, i) for CR LF, with oldPos marking where the
            // current line began.
            int curPos = reqStart;
            int oldPos = curPos;
            int i = curPos + 1;

            while (!completeHeaderIsFound && i < bufferUsedSpace)
            {
                if (buffer[curPos] == '\r' && buffer[i] == '\n') // буфер, начиная с позиции curPos содержит строку заголовка
                {
                    // The line excludes its CR LF, so an empty string marks the blank line after
                    // the headers.
                    var headerString = Encoding.ASCII.GetString(buffer, oldPos, curPos - oldPos);
                    oldPos = i + 1;

                    // проверяем является ли строка заголовком длины кадра:
                    if (headerString.StartsWith("content-length", StringComparison.OrdinalIgnoreCase))
                    {
                        // The first run of digits that intRegEx finds becomes the length;
                        // Int32.Parse throws on a value that overflows an int.
                        Match match = intRegEx.Match(headerString);
                        if (match != Match.Empty)
                        {
                            frameLen = Int32.Parse(match.Value);
                        }
                    }

                    // DataLen also sets frameLen, so when both headers appear, the one that comes
                    // later wins.
                    if (headerString.StartsWith("DataLen", StringComparison.OrdinalIgnoreCase))
                    {
                        Match match = intRegEx.Match(headerString);
                        if (match != Match.Empty)
                        {
                            frameLen = Int32.Parse(match.Value);
                        }
                    }

                    // проверяем является ли строка заголовком типа контента:
                    if (headerString.StartsWith("content-type", StringComparison.OrdinalIgnoreCase))
                    {
                        // Split(':') keeps only the text between the first and second colon, so
                        // "Content-Type: a:b" yields "a".
                        string[] splitedString = headerString.Split(':');
                        if (splitedString.Length > 1)
                        {
                            contentType = splitedString[1].Trim();
                        }
                    }
                    // проверяем является ли строка заголовком Timestamp:
                    if (headerString.StartsWith("timestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // The timestamp pattern's match text is stored as it is, and becomes
                            // empty when nothing matches.
                            Match match = dateTimeRegEx.Match(headerString);

                            contentDescription = match.ToString();

                        }
                        catch (Exception e)
                        {
                            LoggerFactory.LogError(e, "main parser kdfdfk");
                        }

                    }
                    // проверяем является ли строка заголовком Binary Timestamp:
                    if (headerString.StartsWith("BinaryTimestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        // Same split as content-type, so only the part before any further colon is
                        // kept.
                        string[] splitedString = headerString.Split(':');
                        if (splitedString.Length > 1)
                        {
                            binaryTimestamp = splitedString[1].Trim();
                        }
                    }

                    if (headerString.StartsWith("CodecInitData", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] splitedString = headerString.Split(':');
                        if (splitedString.Length > 1)
                        {
                            var temp_1 = splitedString[1].Trim();

                            // Invalid base64 throws FormatException, which is not caught here and
                            // reaches the caller of GetNextData.
                            codecInitData = Convert.FromBase64String(temp_1);

                        }
                    }



                    // пустая строка при известной длине кадра означает, что заголовок завершён
                    completeHeaderIsFound = (headerString == "") && (frameLen > 0);
                }
                // Moves forward one byte at a time, so a CR at the end of the data is paired with
                // the next byte only after more data arrives.
                curPos = i;
                i++;
            }

            if (completeHeaderIsFound)
            {
                // The body starts right after the LF of the blank line; for "Content-Length:
                // 5\r\n\r\nhello", reqStart ends up on 'h' and frameLen is 5.
                reqStart = i;
                remainingBytes = bufferUsedSpace - reqStart;
            }
            else
            {
                // reqStart stays unchanged, so the whole header is scanned again once more data
                // has arrived.
                frameLen = -1;
            }

            return completeHeaderIsFound;
        }
        #endregion
    }
}
