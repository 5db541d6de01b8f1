/*
 * Drives an RTSP client handshake over a transport that subclasses supply through
 * InitializeTransport, SendCommand and ReceiveResponse. The constructor copies connection settings
 * into fields and into a format-specific RtspSession, which then holds the shared state: the
 * sequence counter, the session id, interleaved channel numbers, digest challenge data and the
 * parsed track info. Connect runs OPTIONS, DESCRIBE, one SETUP per requested media and then PLAY,
 * in that order. Each step builds a text request, sends it through SendAndReceive and checks the
 * reply. A 401 reply picks an authentication scheme, and the request is rebuilt with an
 * Authorization header and sent once more.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Gardalor.IpDevices.Exceptions;
using Basic.Exceptions;
using Basic.Protocols.RtspRtp.Rtsp;

namespace Mp4Boxes
{
    public abstract class RtspConnectionBase
    {
        protected RtspConnectionSettings settings;

        protected string Host;

        protected int Port;

        protected string Path;

        protected bool DisableSessionKeepAlive;

        protected bool IsSessionTimeoutEnabled;

        protected string Username;

        protected string Password;

        protected AuthenticationType AuthenticationMode;

        /// <summary>
        /// Created once in ApplySettings and never replaced, so the getters below that read it
        /// never see null. Every request builder reads and advances its CSeq and interleaved
        /// channel counters.
        /// </summary>
        protected RtspSession CurrentSession;

        protected int ResponseTimeoutMs = 1000;

        protected byte[] HeaderTerminator = new byte[4] { 13, 10, 13, 10 };

        #region Ctor
        /// <summary>
        /// ApplySettings calls the virtual CreateFormat here, so an override of CreateFormat runs
        /// before the body of the derived constructor and cannot rely on fields that the derived
        /// constructor sets.
        /// </summary>
        protected RtspConnectionBase(RtspConnectionSettings connectionSettings)
        {
            if (connectionSettings == null)
                throw new ConnectionException("RTSP connection settings are missing");
            ApplySettings(connectionSettings);
        }
        #endregion

        #region Свойства
        protected abstract string GetProtocolName();

        public abstract Stream GetAudioStream();

        public abstract Stream GetVideoStream();

        public abstract Stream GetMetadataStream();

        protected abstract string GetHostAndPath();

        public RtspSession GetSession()
        {
            return CurrentSession;
        }

        public AuthenticationType GetAuthenticationType()
        {
            return AuthenticationMode;
        }

        public NetworkStreamType GetNetworkStreamType()
        {
            return CurrentSession.StreamType;
        }

        /// <summary>
        /// ConnectCore reads this value after DESCRIBE to decide which SETUP requests to send, and
        /// StartReceiving reads it to decide which RTP channels to open.
        /// </summary>
        public void SetNetworkStreamType(NetworkStreamType streamType)
        {
            CurrentSession.StreamType = streamType;
        }
        #endregion

        #region Протокольные методы

        /// <summary>
        /// Writes the string as UTF-8 in a single Write call. A null stream or an empty string
        /// returns false without writing. A write exception is logged, with any Authorization
        /// header masked, and also ends in false.
        /// </summary>
        protected static bool TrySendData(Stream stream, string data, RtspCommandType commandType)
        {
            try
            {
                if (stream == null || string.IsNullOrEmpty(data))
                {
                    return false;
                }

                byte[] bytes = Encoding.UTF8.GetBytes(data);
                stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception e)
            {
                LogHelper.LogException(e, "Error When sending data to the RTSP: \n protocol" + MaskCredentials(data));
                return false;
            }
        }

        /// <summary>
        /// Returns the decoded reply text, or null when the stream is null or a read throws. The
        /// caller never has to catch an exception from this method.
        /// </summary>
        protected static string ReadResponse(Stream stream, byte[] terminator, int timeout, RtspCommandType commandType, bool readWholePlayResponse = false)
        {
            try
            {
                if (stream == null)
                {
                    LogHelper.LogWarning("Error while trying to read response. RTSP stream is null.");
                    return null;
                }

                byte[] buffer;
                int bytesRead;
                // TEARDOWN uses one Read of at most 100 bytes, so any reply text past those bytes
                // stays unread in the stream.
                if (commandType == RtspCommandType.Teardown)
                {
                    buffer = new byte[100];
                    bytesRead = stream.Read(buffer, 0, 100);
                }
                else
                {
                    int chunkSize = 5120;
                    // PLAY is read one byte at a time unless the whole reply is requested. Each
                    // Read then returns at most one byte, so the loop stops at the end of the
                    // headers and does not take in any bytes that follow the reply.
                    if (commandType == RtspCommandType.Play && !readWholePlayResponse)
                    {
                        chunkSize = 1;
                    }

                    buffer = ReadUntilComplete(stream, terminator, chunkSize, out bytesRead);
                }

                return Encoding.UTF8.GetString(buffer, 0, bytesRead);
            }
            catch (Exception e)
            {
                LogHelper.LogException(e, "Error reading data from the Camera via the RTSP protocol when establishing a connection.");
                return null;
            }
        }

        /// <summary>
        /// Reads chunks into a growing buffer until the headers and any body announced by
        /// Content-Length have arrived, or until the stream reports end of data. The whole buffer
        /// is returned, and only the first totalRead bytes are valid.
        /// </summary>
        private static byte[] ReadUntilComplete(Stream stream, byte[] terminator, int chunkSize, out int totalRead)
        {
            byte[] array = new byte[102400];
            int expectedLength = -1;
            totalRead = 0;
            int read;
            while ((read = stream.Read(array, totalRead, chunkSize)) > 0)
            {
                totalRead += read;
                // Doubles the buffer until the next read of chunkSize bytes fits after totalRead,
                // so Read never gets an offset and count that run past the array.
                while (totalRead + chunkSize > array.Length)
                    Array.Resize(ref array, array.Length * 2);
                if (expectedLength == -1)
                {
                    // Searches only the bytes received so far. A result of zero or less is treated
                    // as no terminator yet, so the loop keeps reading.
                    int headerEnd = ByteSearch.IndexOfPattern(array, terminator, 0, totalRead);
                    if (headerEnd <= 0)
                        continue;

                    int contentLength;
                    // Parses Content-Length from the header text before the terminator. A missing,
                    // non-numeric or zero length stops reading here, because a reply without a
                    // body is complete once its headers are in.
                    if (!int.TryParse(Regex.Match(Encoding.UTF8.GetString(array, 0, headerEnd), "Content-Length\\s*:\\s*(?<value>\\d+)").Groups["value"].Value, out contentLength) || contentLength == 0)
                        break;

                    // The body starts after the terminator. For example, with the terminator at
                    // 120, a 4-byte terminator and Content-Length 300, reading goes on until 424
                    // bytes have arrived.
                    expectedLength = headerEnd + contentLength + terminator.Length;
                    if (totalRead < expectedLength)
                        continue;

                    break;
                }

                // Reached only on later passes, once expectedLength is known, and it ends the loop
                // when the body is complete.
                if (totalRead >= expectedLength)
                    break;
            }

            return array;
        }
        #endregion

        #region Параметры
        /// <summary>
        /// Copies the settings into the protected fields and then into a new session. Host comes
        /// from StreamPath and Path from SpropParameters, and request URLs are built from those two
        /// values.
        /// </summary>
        private void ApplySettings(RtspConnectionSettings connectionSettings)
        {
            settings = connectionSettings;

            Username = connectionSettings.Login;
            Password = connectionSettings.Password;
            Host = connectionSettings.StreamPath;
            Port = connectionSettings.Port;
            Path = connectionSettings.SpropParameters;
            DisableSessionKeepAlive = connectionSettings.IsNarrowStream;
            IsSessionTimeoutEnabled = connectionSettings.IsIpv6Enabled;

            // CreateFormat throws ConnectionException when the format has no case, so the
            // constructor fails before any field below is set.
            CurrentSession = CreateFormat(settings.VideoFormat);
            CurrentSession.IsInitialized = false;
            CurrentSession.Host = Host;
            CurrentSession.Port = Port;
            CurrentSession.IsSessionTimeoutEnabled = IsSessionTimeoutEnabled;
            CurrentSession.Path = Path;
            CurrentSession.Login = Username;
            CurrentSession.Password = Password;
            CurrentSession.AutoReconnect = connectionSettings.AutoReconnect;
            CurrentSession.UseTcpInterleaved = connectionSettings.UseTcpInterleaved;
            CurrentSession.UseMulticast = connectionSettings.UseMulticast;
            CurrentSession.TransportType = connectionSettings.TransportType;
            // Flags is reset to its default here, so every new session starts with no request
            // flags set.
            CurrentSession.Flags = default(RequestFlags);
            CurrentSession.AllowRetry = connectionSettings.AllowRetry;
            CurrentSession.Url = string.Format("rtsp://{0}:{1}{2}", Host, Port, Path);
            // Runs after every field above is assigned, so the session's own ApplySettings can
            // read them.
            CurrentSession.ApplySettings(settings);
        }

        /// <summary>
        /// Picks the session subclass from the configured video format. Only the H.264 case passes
        /// format parameters from the settings.
        /// </summary>
        protected virtual RtspSession CreateFormat(Gardalor.Config.VideoStreamFormats format)
        {
            RtspSession result;
            switch (format)
            {
                case Gardalor.Config.VideoStreamFormats.H264:
                    result = new H264SdpMediaParser(settings.H264Parameters);
                    break;
                case Gardalor.Config.VideoStreamFormats.MPEG4_Part2:
                    result = new Mpeg4TrackDescriptor();
                    break;
                case Gardalor.Config.VideoStreamFormats.MJPEG:
                    result = new MjpegTrackDescriptor();
                    break;
                case Gardalor.Config.VideoStreamFormats.Hevc:
                    result = new H265SdpMediaParser();
                    break;
                default:
                    throw new ConnectionException("The video format is not selected while trying to connect RTSP {4A43C137-9023-441F-A54B-65ED93BA91A6}");
            }

            return result;
        }
        #endregion

        #region Процедура коннекта

        /// <summary>
        /// True when either the login or the password is non-empty.
        /// </summary>
        public bool HasCredentials()
        {
            return !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password);
        }

        /// <summary>
        /// UnauthorizedException and StreamFormatException are rethrown so callers can tell these
        /// failures apart. Any other exception, including a non-numeric status code, is logged and
        /// returns false.
        /// </summary>
        public virtual bool Connect()
        {
            try
            {
                LogHelper.LogWarning("Initiating RTSP connection over " + GetProtocolName());
                return ConnectCore();
            }
            catch (UnauthorizedException)
            {
                throw;
            }
            catch (StreamFormatException)
            {
                throw;
            }
            catch (Exception e)
            {
                LogHelper.LogException(e, "Failed to connect to RTSP");
                return false;
            }
        }

        /// <summary>
        /// Stops at the first failed step and returns false. The SETUP requests follow the stream
        /// type that holds after DESCRIBE, and they run in the order video, audio, audio output,
        /// metadata, so interleaved channel pairs are handed out in that order.
        /// </summary>
        private bool ConnectCore()
        {
            if (!InitializeTransport())
            {
                LogHelper.LogWarning("RTSP-" + GetProtocolName() + " Connection failed at Initialization.");
                return false;
            }

            // A failed OPTIONS does not end the handshake by itself. The transport is initialized
            // again, and the handshake goes on to DESCRIBE when that succeeds.
            if (!SendOptions() && !InitializeTransport())
            {
                return false;
            }

            if (!SendDescribe())
            {
                return false;
            }

            // DESCRIBE must leave a stream type other than None, or there is nothing to SETUP.
            if (GetNetworkStreamType() == NetworkStreamType.None)
            {
                LogHelper.LogWarning("RTSP-" + GetProtocolName() + " Connection failed at deciding supported stream to SETUP.");
                return false;
            }

            if (IsVideoRequested() && !SendSetupVideo())
            {
                return false;
            }

            if (IsAudioRequested() && !SendSetupAudio())
            {
                return false;
            }

            if (GetNetworkStreamType() == NetworkStreamType.AudioOutput && !SendSetupAudioOutput())
            {
                return false;
            }

            if (IsMetadataRequested() && !SendSetupMetadata())
            {
                return false;
            }

            // PLAY is sent last and its result is the result of the whole handshake. It uses the
            // session id that the SETUP replies stored.
            return SendPlay();
        }

        private bool IsVideoRequested()
        {
            return GetNetworkStreamType() == NetworkStreamType.VideoAndAudio || GetNetworkStreamType() == NetworkStreamType.VideoOnly || GetNetworkStreamType() == NetworkStreamType.VideoAndAudioAndMetadata || GetNetworkStreamType() == NetworkStreamType.VideoAndMetadata;
        }

        private bool IsAudioRequested()
        {
            return GetNetworkStreamType() == NetworkStreamType.VideoAndAudio || GetNetworkStreamType() == NetworkStreamType.AudioOnly || GetNetworkStreamType() == NetworkStreamType.VideoAndAudioAndMetadata;
        }

        private bool IsMetadataRequested()
        {
            return GetNetworkStreamType() == NetworkStreamType.MetadataOnly || GetNetworkStreamType() == NetworkStreamType.VideoAndMetadata || GetNetworkStreamType() == NetworkStreamType.VideoAndAudioAndMetadata;
        }

        public virtual bool Teardown()
        {
            try
            {
                return SendTeardown();
            }
            catch (Exception e)
            {
                LogHelper.LogException(e, "Error while sending TEARDOWN request.");
                return false;
            }
        }

        /// <summary>
        /// Sends OPTIONS without credentials first. When the reply fails and an authentication mode
        /// is now set (normally by a 401 in ProcessOptionsResponse), the request is rebuilt with an
        /// Authorization header and sent one more time.
        /// </summary>
        protected bool SendOptions()
        {
            string request = BuildOptionsRequest();
            LogHelper.LogWarning("It begins the administration of Options." + Environment.NewLine + "Request: " + MaskCredentials(request));
            string s = string.Empty;
            if (!SendAndReceive(request, out s, ResponseTimeoutMs, RtspCommandType.Options))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted an answer to the Options request." + Environment.NewLine + "Answer: " + s);
            bool flag = HandleOptionsResponse(s);
            if (!flag && AuthenticationMode != AuthenticationType.NotResolved)
            {
                request = BuildOptionsRequest();
                LogHelper.LogWarning("It begins the administration of Options." + Environment.NewLine + "Request: " + MaskCredentials(request));
                if (!SendAndReceive(request, out s, ResponseTimeoutMs, RtspCommandType.Describe))
                {
                    return false;
                }

                LogHelper.LogWarning("Accepted an answer to the Options request." + Environment.NewLine + "Answer: " + s);
                flag = HandleOptionsResponse(s);
            }

            return flag;
        }

        protected virtual string BuildOptionsRequest()
        {
            // The post-increment gives every request a new CSeq. For example, OPTIONS takes 1 and
            // the next DESCRIBE takes 2 if the counter starts at 1.
            string text = "OPTIONS rtsp://" + GetHostAndPath() + " RTSP/1.0\r\n" + $"CSeq: {CurrentSession.CSeq++}\r\n" + "User-Agent: " + CurrentSession.UserAgent + "\r\n";
            if (AuthenticationMode != AuthenticationType.NotResolved)
            {
                string newValue = BuildAuthorizationHeader("OPTIONS");
                text += newValue;
            }

            return text + "\r\n";
        }

        /// <summary>
        /// Returns true only for a 200 status or when no status can be found. A 401 records the
        /// scheme and any digest challenge for the retry and returns false. A status that is not a
        /// number makes Convert.ToInt32 throw.
        /// </summary>
        protected virtual bool ProcessOptionsResponse(string response)
        {
            string text = TextParsingHelper.ExtractLineValue(response, "RTSP/1.0", new char[1] { ' ' }, new char[1] { ' ' });
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            int num = Convert.ToInt32(text);
            // DetectAuthenticationType throws UnauthorizedException when digest was already in
            // use, so a second 401 under digest ends the connection attempt.
            if (num == 401)
            {
                AuthenticationType authenticationType = DetectAuthenticationType(response, AuthenticationMode);
                AuthenticationMode = authenticationType;
                if (AuthenticationTypeExtensions.IsDigestAuthentication(authenticationType))
                {
                    string uri = "rtsp://" + GetHostAndPath();
                    // Keeps the digest challenge from this reply. BuildAuthorizationValue reads
                    // its realm, nonce and opaque values for every later request.
                    CurrentSession.DigestAuthenticator = new DigestAuthenticator2(response, uri);
                }

                return false;
            }

            if (num != 200)
            {
                return false;
            }

            // Any mention of GET_PARAMETER in the reply, in any case, marks the method as
            // supported on the session.
            if (response.IndexOf("GET_PARAMETER", StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                CurrentSession.SupportsGetParameter = true;
            }

            return true;
        }

        /// <summary>
        /// Uses the same single retry with credentials as SendOptions. On success the session has
        /// parsed the SDP body, which supplies the track ids, control URLs and stream type that the
        /// SETUP requests use.
        /// </summary>
        protected bool SendDescribe()
        {
            string request = BuildDescribeRequest();
            LogHelper.LogWarning("It begins the dispatch of Describe." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.Describe))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the Describe request." + Environment.NewLine + "Answer: " + response);
            bool flag = HandleDescribeResponse(response);
            if (!flag && AuthenticationMode != AuthenticationType.NotResolved)
            {
                request = BuildDescribeRequest();
                LogHelper.LogWarning("It begins the dispatch of Describe." + Environment.NewLine + "Request: " + MaskCredentials(request));
                if (!SendAndReceive(request, out response, ResponseTimeoutMs, RtspCommandType.Describe))
                {
                    return false;
                }

                LogHelper.LogWarning("Accepted the answer to the Describe request." + Environment.NewLine + "Answer: " + response);
                flag = HandleDescribeResponse(response);
            }

            return flag;
        }

        private void UpdateBaseUrl()
        {
            if (!CurrentSession.AllowRetry)
            {
                int num = Path.IndexOf('?');
                string text = Path;
                if (num != -1)
                {
                    text = Path.Substring(0, num);
                }

                CurrentSession.Url = "rtsp://" + Host + text;
            }
        }

        protected virtual string BuildDescribeRequest()
        {
            string text = "DESCRIBE rtsp://" + GetHostAndPath() + " RTSP/1.0\r\n" + $"CSeq: {CurrentSession.CSeq++}\r\n" + "User-Agent: " + CurrentSession.UserAgent + "\r\n" + "Accept: application/sdp\r\n";
            if (AuthenticationMode != AuthenticationType.NotResolved)
            {
                string newValue = BuildAuthorizationHeader("DESCRIBE");
                text += newValue;
            }

            return text + "\r\n";
        }

        /// <summary>
        /// Unlike the OPTIONS check, a missing status line counts as failure here. A 401 records
        /// the scheme and challenge in the same way.
        /// </summary>
        protected virtual bool ParseDescribeStatus(string response)
        {
            string text = TextParsingHelper.ExtractLineValue(response, "RTSP/1.0", new char[1] { ' ' }, new char[1] { ' ' });
            if (text == string.Empty)
            {
                return false;
            }

            int num = Convert.ToInt32(text);
            if (num == 401)
            {
                AuthenticationType authenticationType = DetectAuthenticationType(response, AuthenticationMode);
                AuthenticationMode = authenticationType;
                if (AuthenticationTypeExtensions.IsDigestAuthentication(authenticationType))
                {
                    string uri = "rtsp://" + GetHostAndPath();
                    CurrentSession.DigestAuthenticator = new DigestAuthenticator2(response, uri);
                }

                return false;
            }

            return num == 200;
        }

        /// <summary>
        /// Updates the base URL before building the request, because a track URL with no control
        /// URL is built from CurrentSession.Url.
        /// </summary>
        protected bool SendSetupVideo()
        {
            UpdateBaseUrl();
            string request = BuildSetupVideoRequest();
            LogHelper.LogWarning("The send of Setup Video begins." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.SetupVideo))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the SETUP Video request." + Environment.NewLine + "Answer: " + response);
            return HandleSetupVideoResponse(response);
        }

        protected virtual string BuildSetupVideoRequest()
        {
            string text = ResolveControlUrl(CurrentSession.VideoControlUrl, CurrentSession.Url, CurrentSession.VideoTrackId);
            // Each post-increment claims one channel number, so a SETUP takes two consecutive
            // channels. For example, from n, video takes n and n+1 and the next SETUP starts at
            // n+2.
            string transport = $"Transport: RTP/AVP/TCP;unicast;interleaved={CurrentSession.InterleavedChannel++}-{CurrentSession.InterleavedChannel++}\r\n";
            // A Blocksize header is added only when a non-zero block size is configured.
            if (settings.BlockSize != 0)
            {
                transport += $"Blocksize: {settings.BlockSize}\r\n";
            }

            return BuildSetupRequest(text, transport);
        }
        protected virtual bool IsVideoSetupSuccessful(string response)
        {
            return IsResponseOk(response);
        }
        protected bool SendSetupAudio()
        {
            UpdateBaseUrl();
            string request = BuildSetupAudioRequest();
            LogHelper.LogWarning("The send of Setup Audio begins." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.SetupAudio))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the SETUP AUDIO request." + Environment.NewLine + "Answer: " + response);
            return HandleSetupAudioResponse(response);
        }

        /// <summary>
        /// The reply passes through HandleSetupAudioOutputResponse, which checks the status and has
        /// the session parse the reply. It is sent as a SETUP audio command.
        /// </summary>
        protected bool SendSetupAudioOutput()
        {
            UpdateBaseUrl();
            string request = BuildSetupAudioOutputRequest();
            LogHelper.LogWarning("Starts the send of Setup Audio Output." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.SetupAudio))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the SETUP Audio Output request." + Environment.NewLine + "Answer: " + response);
            if (GetNetworkStreamType() == NetworkStreamType.AudioOutput && !HandleSetupAudioOutputResponse(response))
            {
                return false;
            }

            return HandleSetupAudioOutputResponse(response);
        }

        /// <summary>
        /// The base builder returns an empty string, and SendAndReceive would then pass that empty
        /// request to SendCommand.
        /// </summary>
        protected virtual string BuildSetupAudioOutputRequest()
        {
            return string.Empty;
        }

        protected virtual string BuildSetupAudioRequest()
        {
            string text = ResolveControlUrl(CurrentSession.AudioControlUrl, CurrentSession.Url, CurrentSession.AudioTrackId);
            string transport = $"Transport: RTP/AVP/TCP;unicast;interleaved={CurrentSession.InterleavedChannel++}-{CurrentSession.InterleavedChannel++}\r\n";
            return BuildSetupRequest(text, transport);
        }
        /// <summary>
        /// Checks the status for the audio output SETUP, while the audio SETUP reply is checked by
        /// ValidateAudioSetupResponse.
        /// </summary>
        protected virtual bool IsAudioSetupSuccessful(string response)
        {
            return IsResponseOk(response);
        }
        protected bool SendSetupMetadata()
        {
            UpdateBaseUrl();
            string request = BuildSetupMetadataRequest();
            LogHelper.LogWarning("It begins the administration of Setup Metadata." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.SetupMetadata))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the request of Setup Metadata." + Environment.NewLine + "Answer: " + response);
            return HandleSetupMetadataResponse(response);
        }

        protected virtual string BuildSetupMetadataRequest()
        {
            string text = ResolveControlUrl(CurrentSession.MetadataControlUrl, CurrentSession.Url, CurrentSession.MetadataTrackId);
            string transport = $"Transport: RTP/AVP/TCP;unicast;interleaved={CurrentSession.InterleavedChannel++}-{CurrentSession.InterleavedChannel++}\r\n";
            return BuildSetupRequest(text, transport);
        }
        protected virtual bool SendPlay()
        {
            string request = BuildPlayRequest();
            LogHelper.LogWarning("Becoming PLAY starts." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.Play))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the Play request." + Environment.NewLine + "Answer: " + response);
            return IsPlaySuccessful(response);
        }

        /// <summary>
        /// The Range header uses "clock=" plus the configured range when one is set, and otherwise
        /// "npt=0.000-", which requests play from the start with no end point.
        /// </summary>
        protected virtual string BuildPlayRequest()
        {
            string text = (!string.IsNullOrEmpty(settings.Range)) ? ("clock=" + settings.Range) : "npt=0.000-";
            string text2 = "PLAY " + CurrentSession.Url + " RTSP/1.0\r\n" + $"CSeq: {CurrentSession.CSeq++}\r\n" + "User-Agent: " + CurrentSession.UserAgent + "\r\nSession: " + CurrentSession.SessionId + "\r\nRange: " + text + "\r\n";
            if (AuthenticationMode != AuthenticationType.NotResolved)
            {
                string newValue = BuildAuthorizationHeader("PLAY");
                text2 += newValue;
            }

            return text2 + "\r\n";
        }
        protected virtual bool IsPlaySuccessful(string response)
        {
            return IsResponseOk(response);
        }

        /// <summary>
        /// The TEARDOWN reply comes from the single short read that ReadResponse uses for this
        /// command type. Its status line must show 200.
        /// </summary>
        protected bool SendTeardown()
        {
            string request = BuildTeardownRequest();
            LogHelper.LogWarning("Tearing Teardown begins." + Environment.NewLine + "Request: " + MaskCredentials(request));
            if (!SendAndReceive(request, out var response, ResponseTimeoutMs, RtspCommandType.Teardown))
            {
                return false;
            }

            LogHelper.LogWarning("Accepted the answer to the Teardown request." + Environment.NewLine + "Answer: " + response);
            return IsTeardownSuccessful(response);
        }

        protected virtual string BuildTeardownRequest()
        {
            string text = "TEARDOWN " + CurrentSession.Url + " RTSP/1.0\r\n" + $"CSeq: {CurrentSession.CSeq++}\r\n" + "User-Agent: " + CurrentSession.UserAgent + "\r\nSession: " + CurrentSession.SessionId + "\r\n";
            if (AuthenticationMode != AuthenticationType.NotResolved)
            {
                string newValue = BuildAuthorizationHeader("TEARDOWN");
                text += newValue;
            }

            return text + "\r\n";
        }

        protected virtual bool IsTeardownSuccessful(string response)
        {
            return IsResponseOk(response);
        }

        protected abstract bool InitializeTransport();

        /// <summary>
        /// Returns false with an empty or null response when sending fails, when the reply is empty
        /// or when either call throws. Callers can treat true as a non-empty reply.
        /// </summary>
        protected bool SendAndReceive(string request, out string response, int timeout, RtspCommandType commandType)
        {
            response = string.Empty;
            try
            {
                if (!SendCommand(request, commandType))
                {
                    LogHelper.LogWarning("Failure when sending a message " + commandType + " Cameras according to the RTSP protocol.");
                    return false;
                }

                if (string.IsNullOrEmpty(response = ReceiveResponse(timeout, commandType)))
                {
                    LogHelper.LogWarning("Failure when receiving a message " + commandType + " From the camera via the RTSP protocol.");
                    return false;
                }
            }
            catch (Exception e)
            {
                LogHelper.LogException(e, $"Error with connection to camera. Failed command - {commandType}.");
                return false;
            }

            return true;
        }

        protected abstract bool SendCommand(string request, RtspCommandType commandType);

        protected abstract string ReceiveResponse(int timeout, RtspCommandType commandType);

        private bool HandleOptionsResponse(string response)
        {
            if (!ProcessOptionsResponse(response))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The status must be 200 before the session parses the SDP body. A 401 therefore never
        /// reaches the parser.
        /// </summary>
        private bool HandleDescribeResponse(string response)
        {
            if (!ParseDescribeStatus(response))
            {
                return false;
            }

            return CurrentSession.ParseDescribeResponse(response, false);
        }

        /// <summary>
        /// The session parses the SETUP reply only after a 200 status.
        /// </summary>
        private bool HandleSetupVideoResponse(string response)
        {
            if (!IsVideoSetupSuccessful(response))
            {
                return false;
            }

            return CurrentSession.ParseSetupVideoResponse(response, false);
        }

        private bool HandleSetupAudioResponse(string response)
        {
            if (!ValidateAudioSetupResponse(response))
            {
                return false;
            }

            return CurrentSession.ParseSetupAudioResponse(response, false);
        }
        protected virtual bool ValidateAudioSetupResponse(string response)
        {
            return IsResponseOk(response);
        }

        private bool HandleSetupAudioOutputResponse(string response)
        {
            if (!IsAudioSetupSuccessful(response))
            {
                return false;
            }

            return CurrentSession.ParseSetupAudioOutputResponse(response, false);
        }

        private bool HandleSetupMetadataResponse(string response)
        {
            if (!IsMetadataSetupSuccessful(response))
            {
                return false;
            }

            return CurrentSession.ParseSetupMetadataResponse(response);
        }
        protected virtual bool IsMetadataSetupSuccessful(string response)
        {
            return IsResponseOk(response);
        }

        /// <summary>
        /// Builds an RTP channel for each media in the session's stream type, using the channel
        /// numbers that SETUP stored, and starts an RtpStream parser over the subclass streams.
        /// MetadataOnly and AudioOutput add no channel, so those types reach the exception at the
        /// end.
        /// </summary>
        [Obsolete("Устарело от 23.12.2013. Оставлено для совместимости со старыми реализациями", false)]
        public virtual void StartReceiving(MarkerEventHandler videoHandler, MarkerEventHandler audioHandler, MarkerEventHandler metadataHandler, Action<ByteBuffer> dataCallback, CancellationToken token)
        {
            System.Collections.Generic.List<RtpChannel> list = new System.Collections.Generic.List<RtpChannel>();
            if (CurrentSession.StreamType == NetworkStreamType.VideoAndAudio || CurrentSession.StreamType == NetworkStreamType.VideoOnly || CurrentSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata || CurrentSession.StreamType == NetworkStreamType.VideoAndMetadata)
            {
                RtpChannel videoChannel = new RtpChannel(Convert.ToInt32(CurrentSession.VideoRtpChannel), Convert.ToInt32(CurrentSession.VideoRtcpChannel), CurrentSession.VideoMediaInfo, null, false, videoHandler, dataCallback);
                list.Add(videoChannel);
            }

            if (CurrentSession.StreamType == NetworkStreamType.VideoAndAudio || CurrentSession.StreamType == NetworkStreamType.AudioOnly || CurrentSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata)
            {
                RtpChannel audioChannel = new RtpChannel(Convert.ToInt32(CurrentSession.AudioRtpChannel), Convert.ToInt32(CurrentSession.AudioRtcpChannel), CurrentSession.AudioMediaInfo, null, false, audioHandler, dataCallback);
                list.Add(audioChannel);
            }

            if (CurrentSession.StreamType == NetworkStreamType.VideoAndMetadata || CurrentSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata)
            {
                RtpChannel metadataChannel = new RtpChannel(Convert.ToInt32(CurrentSession.MetadataRtpChannel), Convert.ToInt32(CurrentSession.MetadataRtcpChannel), CurrentSession.MetadataMediaInfo, null, false, metadataHandler, dataCallback);
                list.Add(metadataChannel);
            }

            // RunAsync receives the caller's token. The method returns after starting the parser
            // and does not wait for it.
            if (list.Count > 0)
            {
                RtpParserParameters parameters = new RtpParserParameters(GetVideoStream(), GetAudioStream(), GetMetadataStream(), list, CurrentSession, AuthenticationMode);
                RtpStream parser = new RtpStream();
                parser.Parse(parameters);
                parser.RunAsync(token);
                return;
            }

            throw new ApplicationException("Failed to start receiving data on RTSP");
        }
        #endregion

        #region Вспомогательные методы

        protected string BuildAuthorizationHeader(string method)
        {
            return BuildAuthorizationValue(method, AuthenticationMode, Username, Password, CurrentSession);
        }

        /// <summary>
        /// Returns a complete header line ending in CRLF. NotResolved gives an empty value, and
        /// callers skip that case. The digest cases need session.DigestAuthenticator, which the 401
        /// handling sets.
        /// </summary>
        public static string BuildAuthorizationValue(string method, AuthenticationType authenticationType, string login, string password, RtspSession session)
        {
            string text = "";
            switch (authenticationType)
            {
                case AuthenticationType.NotResolved:
                    text = string.Empty;
                    break;
                case AuthenticationType.Basic:
                    text = "Basic " + AuthHeaderBuilder.BuildBasic(login, password);
                    break;
                case AuthenticationType.DigestNoneQop:
                    text = "Digest " + AuthHeaderBuilder.BuildDigest(login, password, session.DigestAuthenticator.Realm, session.DigestAuthenticator.Nonce, method, session.DigestAuthenticator.UserName, session.DigestAuthenticator.GetOpaque());
                    break;
                case AuthenticationType.DigestAuthQop:
                    // Pre-increments NonceCount, so every request built with this challenge
                    // carries a higher count. For example, the first request after the 401 sends 1
                    // and the next sends 2.
                    text = "Digest " + AuthHeaderBuilder.BuildDigestWithQop(login, password, session.DigestAuthenticator.Realm, session.DigestAuthenticator.Nonce, ++session.DigestAuthenticator.NonceCount, session.DigestAuthenticator.CNonce, session.DigestAuthenticator.Qop, method, session.DigestAuthenticator.UserName, session.DigestAuthenticator.GetOpaque());
                    break;
            }

            return $"Authorization: {text}\r\n";
        }

        /// <summary>
        /// Chooses the next scheme from a 401 reply and the current scheme. Only positions greater
        /// than zero count as matches. The method never returns NotResolved; when it cannot choose,
        /// it throws UnauthorizedException.
        /// </summary>
        protected static AuthenticationType DetectAuthenticationType(string response, AuthenticationType current)
        {
            if (AuthenticationTypeExtensions.IsDigestAuthentication(current))
            {
                throw new UnauthorizedException();
            }

            int num = response.IndexOf("Basic", StringComparison.Ordinal);
            bool flag = num > 0;
            int num2 = response.IndexOf("Digest", StringComparison.Ordinal);
            bool flag2 = num2 > 0;
            // When both schemes are offered, Basic is chosen on the first attempt only if it
            // appears before Digest.
            if (flag && flag2 && num < num2 && current == AuthenticationType.NotResolved)
            {
                return AuthenticationType.Basic;
            }

            // Digest wins whenever it is present and the first branch did not apply, for example
            // after Basic was already tried. Any "qop" in the reply chooses the qop variant.
            if (flag2)
            {
                if (!response.Contains("qop"))
                {
                    return AuthenticationType.DigestNoneQop;
                }

                return AuthenticationType.DigestAuthQop;
            }

            // Basic is used only on the first attempt. A second 401 that offers only Basic throws
            // instead of looping.
            if (flag && current == AuthenticationType.NotResolved)
            {
                return AuthenticationType.Basic;
            }

            throw new UnauthorizedException();
        }

        protected static string ResolveControlUrl(string controlUrl, string baseUrl, string trackId)
        {
            string result;
            if (controlUrl == "")
            {
                string text = ((baseUrl.Substring(baseUrl.Length - 1) == "/") ? trackId : ("/" + trackId));
                result = baseUrl + text;
            }
            else
            {
                result = controlUrl;
            }

            return result;
        }

        /// <summary>
        /// The header order is fixed: request line, CSeq, User-Agent, subclass headers, Transport,
        /// then Session when an id is known and Authorization when a scheme is set. The first SETUP
        /// has no session id yet.
        /// </summary>
        protected string BuildSetupRequest(string url, string transport)
        {
            string text = "SETUP " + url + " RTSP/1.0\r\n" + $"CSeq: {CurrentSession.CSeq++}\r\n" + "User-Agent: " + CurrentSession.UserAgent + "\r\n";
            string newValue = GetExtraSetupHeaders();
            text = text + newValue + transport;
            // The Session header is sent only after a SETUP reply has stored an id, so later
            // SETUPs join the same session.
            if (!string.IsNullOrEmpty(CurrentSession.SessionId))
            {
                string newValue2 = "Session: " + CurrentSession.SessionId + "\r\n";
                text += newValue2;
            }

            if (AuthenticationMode != AuthenticationType.NotResolved)
            {
                string newValue3 = BuildAuthorizationHeader("SETUP");
                text += newValue3;
            }

            return text + "\r\n";
        }
        protected virtual string GetExtraSetupHeaders()
        {
            return string.Empty;
        }

        /// <summary>
        /// Only status 200 counts as success, and every other outcome logs a warning. A status that
        /// is not a number makes Convert.ToInt32 throw, and the caller's exception handling takes
        /// over.
        /// </summary>
        protected bool IsResponseOk(string response)
        {
            string text = TextParsingHelper.ExtractLineValue(response, "RTSP/1.0", new char[1] { ' ' }, new char[1] { ' ' });
            bool flag = text != string.Empty && Convert.ToInt32(text) == 200;
            if (!flag)
            {
                LogInvalidResponse();
            }

            return flag;
        }

        protected void LogInvalidResponse()
        {
            LogHelper.LogWarning("Error while processing response. Response is empty or doesn't contain \"200 OK\".");
        }

        /// <summary>
        /// Replaces the value of each Authorization header with "***" before a request is logged.
        /// Only requests pass through this method; replies are logged as received.
        /// </summary>
        private static string MaskCredentials(string request)
        {
            if (string.IsNullOrEmpty(request))
            {
                return request;
            }

            return Regex.Replace(request, "Authorization:[^\r\n]*", "Authorization: ***");
        }
        #endregion
    }
}
