/*
 * Serves HLS video in several steps. A first request whose URL has no known extension
 * authenticates the user and checks the channel, permissions and stream type. It then creates a
 * session GUID, starts an HLS worker cached under that id, and returns the playlist name. Later
 * requests for "<session>.m3u8" or "<session>…ts" get the session id back from the last path
 * segment, fetch the playlist or segment from the cached worker, and send its bytes.
 * ProcessInputParameters must run first, because it sets _requestType, _sessionId and
 * _segmentName, which every handler checks or uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using SymeZo.Hls;
using Imaging;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Registered as "hls" without a licence requirement; authentication runs inside the auth
    /// branch of ProcessInputParameters instead.
    /// </summary>
    [RawRequestProcessorRegInfo(RequestName = "hls", NeedLicense = false, RequestProcessorType = typeof(HlsRequestProcessor))]
    internal class HlsRequestProcessor : VideoRequestProcessorBase
    {      
        private readonly IArchiveProvider _archiveProvider;
        private readonly RtChannelsProvider _channelsProvider;
        private readonly ICameraStreamSettingsProvider _streamSettingsProvider;    
        private string _segmentName;
        /// <summary>
        /// Defaults to PlayList until ProcessInputParameters classifies the URL.
        /// </summary>
        private RequestTypes _requestType = RequestTypes.PlayList;
        private StreamTypes _streamType;
        private Guid? _computerId;        
        /// <summary>
        /// Generated per processor instance; it tags log lines and logged exceptions so that all
        /// messages from one request can be grouped.
        /// </summary>
        private readonly Guid _requestId = Guid.NewGuid();
        private readonly HlsLogger _logger = new HlsLogger();
        /// <summary>
        /// Empty until SetSessionId assigns it, either from the URL or from a new GUID in
        /// ProcessAuth.
        /// </summary>
        private Guid _sessionId = Guid.Empty;

        public HlsRequestProcessor(RequestContext context, IAuthorizator authorizator, IArchiveProvider archiveProvider, IChannelsConfigReader channelsConfigReader, RtChannelsProvider channelsProvider, CameraSource cameraSource) : base(context, authorizator, channelsConfigReader, cameraSource)
        {
            _archiveProvider = archiveProvider;
            _channelsProvider = channelsProvider;
            _streamSettingsProvider = new CameraStreamSettingsProvider(channelsConfigReader);
        }

        /// <summary>
        /// Chosen from the URL file name by ProcessInputParameters; Auth is the fallback when no
        /// known extension is present.
        /// </summary>
        private enum RequestTypes
        {
            PlayList,
            TransportStream,
            Auth,            
            Info,
        }

        private class ContentInfo
        {
            public string FileExtension;
            public string MimeType;
            public Encoding Encoding;
        }

        /// <summary>
        /// Maps each request type to the response MIME type and encoding, all UTF-8 without BOM.
        /// The extensions also drive URL matching and playlist name generation, so changing ".m3u8"
        /// changes both what is produced and what is parsed.
        /// </summary>
        private readonly Dictionary<RequestTypes, ContentInfo> _contentInfos = new Dictionary<RequestTypes, ContentInfo>
        {
            {
                RequestTypes.Auth,
                new ContentInfo
                {
                    MimeType = "text/html",
                    FileExtension = string.Empty,
                    Encoding = new UTF8Encoding(false)
                }
            },
            {
                RequestTypes.PlayList,
                new ContentInfo
                {
                    MimeType = "application/vnd.apple.mpegurl",
                    FileExtension = ".m3u8",
                    Encoding = new UTF8Encoding(false)
                }
            },
            {
                RequestTypes.TransportStream,
                new ContentInfo
                {
                    MimeType = "video/MP2T",
                    FileExtension = ".ts",
                    Encoding = new UTF8Encoding(false)
                }
            },
            {
                RequestTypes.Info,
                new ContentInfo
                {
                    MimeType = "text/html",
                    FileExtension = ".info",
                    Encoding = new UTF8Encoding(false)
                }
            }
        };

        public override void ProcessRequest()
        {
            try
            {
                // The prefix is set before parsing so early errors carry the request id;
                // SetSessionId refreshes it once the session is known.
                _logger.SetPrefix(LogPrefix);
                if (!ProcessInputParameters())
                {
                    ReportError("Process input parametrs fail");
                    return;
                }

                GetRequest().GetInputStream().Close();
                // Any other type, including Info, throws HlsException, which the catch below logs.
                switch (_requestType)
                {
                    case RequestTypes.Auth:
                        ProcessAuth();
                        break;
                    case RequestTypes.PlayList:
                        ProcessPlayList();
                        break;
                    case RequestTypes.TransportStream:
                        ProcessTransportStream();
                        break;
                    default:
                        throw new HlsException("Request not implemented");
                }
            }          
            catch (Exception x)
            {
                // Exceptions are logged with the request id and not rethrown; nothing is written
                // to the response here.
                HlsLogger.LogException(x, "Process request RequestId " + _requestId.ToString("N").ToLowerInvariant());
            }
        }

        /// <summary>
        /// In the auth path the URL gives no session id, so _sessionId is still empty and the new
        /// GUID takes effect. The worker is registered in HlsWorkerCache under that id before the
        /// wait, so later playlist and segment requests can find it. The response body is only the
        /// playlist name, e.g. 32 hex digits plus ".m3u8".
        /// </summary>
        private void ProcessAuth()
        {
            CheckRequestType(RequestTypes.Auth);
            SetSessionId(Guid.NewGuid());
            _logger.Write("Create new sesion id and gnerate play list name. Compute ID = {0}", _computerId);            
            var playListName = GetPlayListName(_sessionId);
            var playListSettings = new HlsParameters(playListName, GetChannelId(), GetUser(), _streamType,
                IsArchive, IsForward, PlaybackSpeed, StartTime, false);
            _logger.Write("Create new worker with params {0}", playListSettings.DescribeParameters());
            HlsWorkerCache.Create(_archiveProvider, _channelsProvider, playListSettings, _sessionId);
            var worker = HlsWorkerCache.Get(_sessionId);
            var time = DateTime.UtcNow;
            // Blocks this request for up to 60 000 ms (60 s) until the worker has its first
            // portion.
            worker.WaitForFirstPortion(60 * 1000);
            _logger.DebugWrite("Wait portion: {0} ms", (DateTime.UtcNow - time).TotalMilliseconds);
            using (var responseWriterStream = new MemoryStream())
            using (var writer = new StreamWriter(responseWriterStream, Encoding.UTF8) { AutoFlush = true })
            {
                writer.Write(playListName);
                SendContent(_requestType, responseWriterStream.ToArray());
            }
        }

        /// <summary>
        /// Looks up the worker by the session id parsed from the URL and asks it for the playlist
        /// under the name GetPlayListName rebuilds from that id. If the content is null, nothing is
        /// sent.
        /// </summary>
        private void ProcessPlayList()
        {
            CheckRequestType(RequestTypes.PlayList);
            var worker = HlsWorkerCache.Get(_sessionId);
            _logger.DebugWrite("Get play list");
            var playListName = GetPlayListName(_sessionId);
            var content = worker.GetResource(HlsWorker.HlsTypes.PlayList, playListName);
            // The expiry is the current UTC time plus the resource's duration; it is computed
            // before the null check and used only for logging and SendContent.
            var expiresOn = DateTime.UtcNow.AddSeconds(content.GetDuration());
            if (content.GetContent() == null)
                return;
            _logger.DebugWrite("Play list, expires{0}, name {1} bytes count {2}", expiresOn, playListName,
                content.GetContent().Length);
            if (HlsLogger.IsDebugEnabled)
            {
                var text = new UTF8Encoding(false).GetString(content.GetContent());
                _logger.DebugWrite(text);
            }

            SendContent(_requestType, content.GetContent(), expiresOn);
            // Start receives the current tick count only after the bytes have been written.
            content.Start(Environment.TickCount);
        }

        /// <summary>
        /// Same flow as the playlist, but the resource is looked up by the segment file name taken
        /// from the URL.
        /// </summary>
        private void ProcessTransportStream()
        {
            CheckRequestType(RequestTypes.TransportStream);
            var worker = HlsWorkerCache.Get(_sessionId);
            _logger.DebugWrite("Get transport segment");            
            var content = worker.GetResource(HlsWorker.HlsTypes.TransportStream, _segmentName);
            var expiresOn = DateTime.UtcNow.AddSeconds(content.GetDuration());
            if (content.GetContent() == null)
                return;
            _logger.DebugWrite("Transport Stream segment, expires{0}, name {1} bytes count {2}", expiresOn,
                _segmentName,
                content.GetContent().Length);
            SendContent(_requestType, content.GetContent(), expiresOn);
            content.Start(Environment.TickCount);
        }
   
        /// <summary>
        /// Only the first non-empty assignment sticks; later calls just refresh the log prefix with
        /// the current id.
        /// </summary>
        private void SetSessionId(Guid i)
        {
            if (_sessionId == Guid.Empty)
            {
                _sessionId = i;
            }
            _logger.SetPrefix(LogPrefix);
        }

        /// <summary>
        /// Builds the name from the id in "N" format (32 lowercase hex digits) plus the playlist
        /// extension, 37 characters in all. An empty id throws.
        /// </summary>
        private string GetPlayListName(Guid i)
        {
            if (i == Guid.Empty)
                throw new HlsException("Generate play list error - invalid hls session id, empty");
            return i.ToString("N").ToLowerInvariant() + _contentInfos[RequestTypes.PlayList].FileExtension;
        }

        private void CheckRequestType(RequestTypes i)
        {           
            if (i != _requestType)
                throw new HlsException($"Invalid request type: {_requestType} != {i}");
        }

        /// <summary>
        /// Lowercases the raw URL and takes the text after the last '/' as the file name. It
        /// classifies the request by the first extension found among .m3u8, .ts and .info, tested
        /// in that order; otherwise the request is Auth. In the file cases a trailing part from the
        /// last '&amp;' is cut off before the GUID is parsed. For example, "…/&lt;32
        /// hex&gt;.m3u8&amp;t=1" becomes a 37-character name whose text before '.' must parse as a
        /// GUID. Returns false only from the auth branch; parse errors throw.
        /// </summary>
        private bool ProcessInputParameters()
        {
            var url = GetRequest().GetRawUrl().ToLowerInvariant();
            var fileName = url.Substring(url.LastIndexOf("/", StringComparison.InvariantCultureIgnoreCase) + 1);            
            if (fileName.Contains(_contentInfos[RequestTypes.PlayList].FileExtension))
            {
                _requestType = RequestTypes.PlayList;
                var temp = fileName;               
                // Only the part after the last '&' is removed; a name that still holds an earlier
                // '&' then fails the 37-character length check.
                if (temp.Contains("&"))
                {
                    var x = temp.LastIndexOf("&", StringComparison.InvariantCultureIgnoreCase);
                    if (x <= 0)
                        throw new HlsException($"invalid input parametr m3u8 0");                    
                    temp = temp.Substring(0, x);  
                }

                // The expected length is 32 GUID digits plus the 5-character ".m3u8", so 37.
                if (temp.Length !=
                    (Guid.NewGuid().ToString("N") + _contentInfos[RequestTypes.PlayList].FileExtension).Length)
                    throw new HlsException($"invalid input parametr m3u8 1");
                var z1 = temp.LastIndexOf(".", StringComparison.InvariantCultureIgnoreCase);
                if (z1 <= 0)
                    throw new HlsException($"invalid input parametr m3u8 2");
                if (!Guid.TryParse(temp.Substring(0, z1), out var value))
                    throw new HlsException($"invalid input parametr m3u8 3");
                SetSessionId(value);
            }
            else if (fileName.Contains(_contentInfos[RequestTypes.TransportStream].FileExtension))
            {
                _requestType = RequestTypes.TransportStream;
                _segmentName = fileName;                
                // Unlike the playlist case, an '&' at position 0 is left in place rather than
                // rejected.
                if (_segmentName.Contains("&"))
                {
                    var x = _segmentName.LastIndexOf("&", StringComparison.InvariantCultureIgnoreCase);
                    if (x > 0)
                        _segmentName = _segmentName.Substring(0, x);
                }
                // The first 32 characters of the segment name must be the session GUID; a name
                // shorter than 32 characters makes Substring throw, which ProcessRequest logs.
                if (!Guid.TryParse(_segmentName.Substring(0, 32), out var value))
                    throw new HlsException($"invalid input parametr ts 0");
                SetSessionId(value);
            }      
            else if (fileName.Contains(_contentInfos[RequestTypes.Info].FileExtension))
            {
                _requestType = RequestTypes.Info;
                var temp = fileName;
                // An Info name must carry an '&' suffix after a 37-character "<32 hex>.info" part,
                // or parsing throws.
                var z1 = temp.LastIndexOf("&", StringComparison.InvariantCultureIgnoreCase);
                if (z1 <= 0)
                    throw new HlsException($"invalid input parametr inf 0");
                temp = temp.Substring(0, z1);
                if (temp.Length !=
                    (Guid.NewGuid().ToString("N") + _contentInfos[RequestTypes.Info].FileExtension).Length)
                    throw new HlsException($"invalid input parametr inf 1");
                var z2 =temp.LastIndexOf(".", StringComparison.InvariantCultureIgnoreCase);
                if (z2 <= 0)
                    throw new HlsException($"invalid input parametr inf 2");
                if (!Guid.TryParse(temp.Substring(0, z2), out var value))
                    throw new HlsException($"invalid input parametr inf 3");
                SetSessionId(value);
            }
            else
            {
                // Checks run in order: auth parameters, channel, archive mode and common
                // parameters, then the user, archive permission and local group. Each failure
                // returns false, and ProcessRequest then logs and stops; a null user gets an
                // access-denied response here.
                _requestType = RequestTypes.Auth;
                if (!RecvAuth())
                    return false;
                if (!CheckChannel())
                    return false;
                ParseArchiveMode();
                ParseCommonParameters();
                var user = GetAuthenticatedUser();               
                if (user == null)
                {
                    SendAccessDenied();
                    return false;
                }

                SetUser(user);
                if (IsArchive && !CheckArchivePermission())
                {
                    return false;
                }
                if (!CheckGroupForLocalRequest())
                    return false;
                // The stream type is optional. For live requests it must be one of the channel's
                // streams with the MobileClient role, or HlsException is thrown; archive requests
                // skip this check.
                if (GetParameters().ContainsKey("streamtype"))
                {
                    _streamType = GatewayHelpers.ParseStreamType(GetParameters()["streamtype"], default(StreamTypes));
                    var streams = _streamSettingsProvider.GetAllStreamTypesByRole(GetChannelId(), CameraStreamRole.MobileClient);
                    if (!IsArchive &&
                        !streams.Contains(_streamType)) //Проверка на прямые ссылки для мобильных клиентов
                        throw new HlsException(
                            $"Requeried stream type ({_streamType}) hasn't mobile clients role");
                }

                // The computer id is optional and is ignored if it does not parse as a GUID; it is
                // only written to the log in ProcessAuth.
                ReadComputerId();
            }

            return true;
        }

        private User GetAuthenticatedUser()
        {
            // If an Authorization header is present, credentials come from it together with the
            // UserType header; otherwise they come from the request parameters. A null result from
            // the authorizator means no authenticated user.
            var authorization = GetRequest().GetHeaders()["Authorization"];
            var t = GetRequest().GetHeaders()["UserType"];
            var authInfo = authorization == null
                ? AuthInfoFactory.FromParameters(GetParameters())
                : HeaderAuthInfoFactory.FromHeader(authorization, t);
            return GetAuthorizator().TryGetAuthenticatedUser(authInfo);
        }

        private void ReadComputerId()
        {

            if (GetParameters().TryGetValue("computerid", out var s) && Guid.TryParse(s, out var id))
            {
                _computerId = id;
            }
        }

        /// <summary>
        /// Sets CORS, no-cache and the type's MIME type and encoding, then sets the content length
        /// from the array and writes the whole array to the output stream.
        /// </summary>
        private void SendContent(RequestTypes requestType, byte[] content, DateTime? expiresOn = null)
        {
            GetResponse().GetHeaders()["Access-Control-Allow-Origin"] = "*";
            GetResponse().SetHeaderValue("Cache-Control", "no-cache");
            GetResponse().SetContentType(_contentInfos[requestType].MimeType);
            GetResponse().SetContentEncoding(_contentInfos[requestType].Encoding);            
            GetResponse().SetContentLength(content.LongLength);
            GetResponse().GetOutputStream().Write(content, 0, content.Length);            
            _logger.DebugWrite("Sended byetes {0}, HTTP Method:{1}",  content.Length, GetRequest().GetHttpMethod());           
        }
      
        /// <summary>
        /// Built from the current field values, so it reflects the request type and session id at
        /// the time SetPrefix is called.
        /// </summary>
        private string LogPrefix => $"RequestId {_requestId.ToString("N").ToLowerInvariant()}, RequestType{_requestType}, HlsSessionId {_sessionId.ToString("N").ToLowerInvariant()}";
    }
}
