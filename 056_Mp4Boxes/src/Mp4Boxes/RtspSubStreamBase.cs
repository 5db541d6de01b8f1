/*
 * Connects to a camera over RTSP through a TCP or HTTP-tunnel transport, tried in a configured
 * order, then builds RTP channels from the negotiated session and routes their payloads to video
 * and audio decoders and a motion-detection helper. _ConnectRoutine must succeed before
 * CreateFrameSource runs, since that method reads the transport streams and the rtpChannels list.
 * _ReceiveFrames then expects Source to be RtpParserParameters, such as CreateFrameSource builds.
 * It creates the decoders, attaches the channel callbacks and starts the RTP parser.
 * _DisconnectAndFreeRoutine detaches handlers and tears the transport down. DigestAuthenticator2
 * holds values parsed from a digest challenge, and TcpTransport supplies one factory-made TCP
 * client for commands and media.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Gardalor.Frames.Video;
using System.Net;
using Gardalor.Utils;
using Basic.Utils;
using Gardalor.MetadataDetection;
using Basic.Utils.ExtentionsList;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using Basic.Utils.Profiling;
using System.Collections;
using System.Text;
using Basic.Utils.Misc;
using Gardalor.Frames;
using Basic.CrossVidCap;
using Basic.Protocols.RtspRtp.Sdp;
using Basic.Protocols.RtspRtp.Rtsp;
using Basic.Protocols.RtspRtp.Rtp;
using Basic.Protocols.RtspRtp.Server;
using System.Reflection;
using Basic.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Holds realm, nonce, qop and opaque parsed from a digest challenge header, plus a freshly
    /// generated client nonce, for code that builds the digest reply.
    /// </summary>
    [Obsolete("Outdoled from 28.08.2018.Use \"AuthentificatorFactory\"")]
    public class DigestAuthenticator2
    {
        /// <summary>
        /// Captures the text after opaque=" up to the next double quote, ignoring case. For
        /// example, opaque="abc" yields abc, while an unquoted opaque value does not match.
        /// </summary>
        private static readonly Regex OpaqueRegex = new Regex("opaque=\"(?<opaque>[^\"]+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        public string Realm;
        public string Nonce;
        public string UserName;
        /// <summary>
        /// Cryptographic generator used only to produce CNonce.
        /// </summary>
        private readonly System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
        public string Qop;
        /// <summary>
        /// Stays empty unless the header has a quoted opaque value. Because it is readonly, only a
        /// constructor can change it.
        /// </summary>
        private readonly string opaque = string.Empty;
        public string CNonce;
        /// <summary>
        /// Not assigned anywhere in this class, so it starts at 0.
        /// </summary>
        public int NonceCount;

        /// <summary>
        /// Leaves every public field null or zero and opaque empty.
        /// </summary>
        public DigestAuthenticator2()
        {
        }

        public DigestAuthenticator2(string header, string userName)
        {
            // Realm and nonce are taken as the double-quoted values after their keys.
            Realm = TextParsingHelper.ExtractLineValue(header, "realm=", new char[] { '"' }, new char[] { '"' });
            Nonce = TextParsingHelper.ExtractLineValue(header, "nonce=", new char[] { '"' }, new char[] { '"' });
            // This is a case-sensitive substring test over the whole header, so Qop stays null
            // when the text "qop" is absent.
            if (header.Contains("qop"))
            {
                // Passes both comma and quote as end characters for the qop value.
                Qop = TextParsingHelper.ExtractLineValue(header, "qop=", new char[] { '"' }, new char[] { ',', '"' });
                // auth-int is only logged. Construction continues and Qop keeps the value.
                if (Qop.ToLowerInvariant() == "auth-int")
                {
                    LogHelper.LogDebug("Didest authentication with qop auth-int is not supported.");
                }
            }
            // A non-MD5 algorithm is only logged and changes no field. The check is skipped
            // entirely when the header lacks "algorithm".
            if (header.Contains("algorithm") && !StringHelper.EqualsIgnoreCase(TextParsingHelper.ExtractLineValue(header, "algorithm=", new char[] { '"' }, new char[] { ',', '"' }), "md5"))
            {
                LogHelper.LogDebug("Digest authentication is supported only for MD5 algorithm.");
            }
            Match opaqueMatch = OpaqueRegex.Match(header);
            if (opaqueMatch.Success)
            {
                opaque = opaqueMatch.Groups["opaque"].Value;
            }
            UserName = userName;
            // Three 16-byte random buffers are filled, but ToInt32 reads only the first four bytes
            // of each.
            byte[] first = new byte[16];
            byte[] second = new byte[16];
            byte[] third = new byte[16];
            random.GetBytes(first);
            random.GetBytes(second);
            random.GetBytes(third);
            // Each int is printed in lowercase hex with at least two digits. On little-endian
            // platforms, bytes 01 00 00 00 give 1, which prints as "01", and a negative value
            // prints as eight digits. CNonce is therefore 6 to 24 hex characters long.
            CNonce = BitConverter.ToInt32(first, 0).ToString("x2") + BitConverter.ToInt32(second, 0).ToString("x2") + BitConverter.ToInt32(third, 0).ToString("x2");
        }

        public string GetOpaque()
        {
            return opaque;
        }
    }

    /// <summary>
    /// Base for RTSP camera sub-streams. Subclasses change the host, path, ports, frame handlers,
    /// transports and decoders through the virtual methods below.
    /// </summary>
    public abstract class RtspSubStreamBase : CameraStreamBase
    {
        /// <summary>
        /// Created in every constructor, filled further by _ConnectRoutine, and handed to each
        /// transport it creates.
        /// </summary>
        protected RtspConnectionSettings session;

        /// <summary>
        /// Created on the first metadata payload that arrives while camera motion detection is on,
        /// then reused.
        /// </summary>
        protected MotionDetectionHelper motionDetector;

        /// <summary>
        /// Holds the transport from the last connection attempt, successful or not.
        /// CreateFrameSource and teardown both read it.
        /// </summary>
        protected RtspConnectionBase transport;
        protected VideoDecoder frameParser;

        /// <summary>
        /// Built from the negotiated session only after a successful connect.
        /// </summary>
        protected List<RtpChannel> rtpChannels;
        protected RtpParserParameters rtpParserParameters;

        protected AudioDecoder audioParser;

        /// <summary>
        /// RTP stream parser that runs the receive loop. It is created in _ReceiveFrames.
        /// </summary>
        protected RtpStreamParserBase rtspConnection;
        /// <summary>
        /// Its result becomes session.StreamPath. A null or empty value aborts connecting with a
        /// ConnectionException.
        /// </summary>
        protected virtual string GetStreamPath()
        {
            return ConnectionParameterExtensions.GetHost(Connection);
        }

        /// <summary>
        /// Used for HTTP tunnelling when slot 80 of the external port storage is not externally
        /// defined. It passes 80 as the default to GetPort.
        /// </summary>
        protected virtual int GetHttpPort()
        {
            return ConnectionParameterExtensions.GetPort(Connection, 80);
        }

        /// <summary>
        /// Used for RTSP over TCP when slot 554 of the external port storage is not externally
        /// defined.
        /// </summary>
        protected virtual int GetRtspPort()
        {
            return Port;
        }

        /// <summary>
        /// Its result becomes session.SpropParameters. A null value aborts connecting, but an empty
        /// string does not.
        /// </summary>
        protected virtual string GetHostAddress()
        {
            return RelativePath;
        }

        /// <summary>
        /// _ReceiveFrames subscribes this handler to the video decoder's FrameReceived event.
        /// Override it to route decoded video elsewhere.
        /// </summary>
        protected virtual Action<RawVideoFrame> GetVideoFrameHandler()
        {
            return PublishPrimaryFrame;
        }

        protected virtual Action<RawFrame> GetAudioFrameHandler()
        {
            return PublishSecondaryFrame;
        }

        /// <summary>
        /// Connection settings are built from the connection and the sub-stream parameters.
        /// </summary>
        protected RtspSubStreamBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters) : base(connectionParameters, subStreamParameters)
        {
            session = new RtspConnectionSettings(connectionParameters, subStreamParameters);
        }

        /// <summary>
        /// The archive variant builds settings from the connection parameters alone.
        /// </summary>
        protected RtspSubStreamBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters archiveParameters) : base(connectionParameters, archiveParameters)
        {
            session = new RtspConnectionSettings(connectionParameters);
        }

        /// <summary>
        /// Only the first element is used, so an empty array throws IndexOutOfRangeException.
        /// </summary>
        protected RtspSubStreamBase(ConnectionParameters connectionParameters, SubStreamParameters[] subStreamParameters) : base(connectionParameters, subStreamParameters)
        {
            session = new RtspConnectionSettings(connectionParameters, subStreamParameters[0]);
        }

        /// <summary>
        /// With sound on and camera motion detection enabled, the result is
        /// VideoAndAudioAndMetadata. With sound off and only IO processing on, it is
        /// VideoAndMetadata. With neither flag, it is VideoOnly.
        /// </summary>
        protected virtual NetworkStreamType GetNetworkStreamType()
        {
            NetworkStreamType streamType = Connection.IsSoundOn ? NetworkStreamType.VideoAndAudio : NetworkStreamType.VideoOnly;
            if (Connection.IsCamMDEnabled || Connection.IsIOProcessingOn)
            {
                streamType = (streamType == NetworkStreamType.VideoAndAudio ? NetworkStreamType.VideoAndAudioAndMetadata : NetworkStreamType.VideoAndMetadata);
            }
            return streamType;
        }

        protected override bool _ConnectRoutine(CancellationToken cancellationToken)
        {
            // Path and host-address checks run before any network attempt, so missing
            // configuration throws without opening a connection.
            session.TransportType = GetNetworkStreamType();
            session.StreamPath = GetStreamPath();
            if (string.IsNullOrEmpty(session.StreamPath))
            {
                throw new ConnectionException("There is no IP address for connecting");
            }
            session.SpropParameters = GetHostAddress();
            if (session.SpropParameters == null)
            {
                throw new ConnectionException("Missing RTSP Media Pow for Connection");
            }
            bool connected = false;
            // Four orders are handled. Any other value leaves connected false, which leads to the
            // error log below.
            switch (session.ConnectionOrder)
            {
                case RtspProtocolConnectionOrder.OnlyTCP:
                    {
                        // The external port storage is indexed by the standard port. An externally
                        // defined value there overrides the getter's port.
                        session.Port = Connection.ExternalNetworkPortStorage[554].IsExternallyDefined ? Connection.ExternalNetworkPortStorage[554].PortValue : GetRtspPort();
                        transport = CreateTransport(session, ConnectionType.Tcp);
                        connected = transport.Connect();
                        break;
                    }
                case RtspProtocolConnectionOrder.OnlyHTTP:
                    {
                        session.Port = Connection.ExternalNetworkPortStorage[80].IsExternallyDefined ? Connection.ExternalNetworkPortStorage[80].PortValue : GetHttpPort();
                        transport = CreateTransport(session, ConnectionType.Http);
                        connected = transport.Connect();
                        break;
                    }
                case RtspProtocolConnectionOrder.FirstHTTPThenTCP:
                    {
                        session.Port = Connection.ExternalNetworkPortStorage[80].IsExternallyDefined ? Connection.ExternalNetworkPortStorage[80].PortValue : GetHttpPort();
                        // On failure, transport is replaced by the fallback transport. The session
                        // port is switched to the other protocol's port first.
                        transport = CreateTransport(session, ConnectionType.Http);
                        connected = transport.Connect();
                        if (!connected)
                        {
                            LogHelper.LogWarning("Error connecting to the camera via RTP OVER HTTP, an attempt to connect to RTP OVER TCP will be performed.");
                            session.Port = Connection.ExternalNetworkPortStorage[554].IsExternallyDefined ? Connection.ExternalNetworkPortStorage[554].PortValue : GetRtspPort();
                            transport = CreateTransport(session, ConnectionType.Tcp);
                            connected = transport.Connect();
                        }
                        break;
                    }
                case RtspProtocolConnectionOrder.FirstTCPThenHTTP:
                    {
                        session.Port = Connection.ExternalNetworkPortStorage[554].IsExternallyDefined ? Connection.ExternalNetworkPortStorage[554].PortValue : GetRtspPort();
                        transport = CreateTransport(session, ConnectionType.Tcp);
                        connected = transport.Connect();
                        if (!connected)
                        {
                            LogHelper.LogWarning("Error connecting to the RTP OVER TCP camera, now an attempt to connect to RTP OVER HTTP.");
                            session.Port = Connection.ExternalNetworkPortStorage[80].IsExternallyDefined ? Connection.ExternalNetworkPortStorage[80].PortValue : GetHttpPort();
                            transport = CreateTransport(session, ConnectionType.Http);
                            connected = transport.Connect();
                        }
                        break;
                    }
            }
            // CreateRtpChannels throws if the negotiated stream type yields no channel, so a
            // connect can still fail by exception here.
            if (connected)
            {
                rtpChannels = CreateRtpChannels(transport.GetSession());
            }
            else
            {
                // Failure is logged and reported through the false return instead of an exception.
                ErrorLog.LogError("RTSP-Substream", "RTSP Connection failed. For more details see DevConDebug.log after enabling \"debug mode\"", false);
            }
            return connected;
        }

        protected override void _DisconnectAndFreeRoutine()
        {
            // The closed handler is removed first, so the parser's closure during teardown does
            // not call CheckPacketLostSupport.
            if (rtspConnection != null)
            {
                rtspConnection.RemoveClosedHandler(CheckPacketLostSupport);
            }
            if (transport != null)
            {
                // Assigning null removes every Disconnected handler, including
                // OnSessionDisconnected, before Teardown runs.
                transport.GetSession().Disconnected = null;
                transport.Teardown();
            }
        }

        /// <summary>
        /// Decoders are created and subscribed before channels are configured, so every channel
        /// callback has a target before RunAsync delivers packets.
        /// </summary>
        protected override void _ReceiveFrames(CancellationToken cancellationToken)
        {
            frameParser = CreateFrameParser();
            frameParser.FrameReceived += GetVideoFrameHandler();
            audioParser = CreateAudioParser();
            audioParser.FrameReceived += GetAudioFrameHandler();
            // Source must be RtpParserParameters. Any other type, or null, throws
            // NoNullAllowedException.
            rtpParserParameters = Source as RtpParserParameters;
            if (rtpParserParameters == null)
            {
                throw new System.Data.NoNullAllowedException("Failed to convert the type of RTP parser parameters");
            }
            rtspConnection = CreateRtspConnection();
            rtspConnection.AddClosedHandler(CheckPacketLostSupport);
            // The VideoCodec member carries the RTSP session here, and its payload types decide
            // which callback each channel gets.
            ConfigureRtpChannels(rtpParserParameters.Channels, rtpParserParameters.VideoCodec);
            CheckAudioSupport(rtpParserParameters.VideoCodec);
            // Started last, once every channel has its Profile and OnPacketReceived callbacks.
            rtspConnection.RunAsync(cancellationToken);
        }

        /// <summary>
        /// When sound is requested but the session carries no audio stream, it notifies a
        /// SubStreamCommand flagged with this sub-stream's type. For example, sound on with a
        /// VideoOnly session sends the command, and sound off sends nothing.
        /// </summary>
        private void CheckAudioSupport(RtspSession rtspSession)
        {
            bool hasAudio = rtspSession.StreamType == NetworkStreamType.VideoAndAudio || rtspSession.StreamType == NetworkStreamType.AudioOnly || rtspSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata;
            if (Connection.IsSoundOn && !hasAudio)
            {
                ArchiveReadContext.SubStreamCommand command = new ArchiveReadContext.SubStreamCommand();
                ArchiveReadContext.ICommandHeader header = command;
                header.StreamFlag = StreamTypeExtensions.ToChannelStreamFlag(SubStream.StreamType);
                Notify(command);
                LogHelper.LogDebug("The camera does not support sound, or an unsupported codec is selected on the camera");
            }
        }

        /// <summary>
        /// EntityFactory builds an RtpStream from the current Source.
        /// </summary>
        protected virtual RtpStreamParserBase CreateRtspConnection()
        {
            return EntityFactory.CreateEntity<RtpStream>(Source);
        }

        /// <summary>
        /// Every transport built here gets OnSessionDisconnected attached to its session.
        /// _ConnectRoutine requests only Tcp and Http, and any value outside the four cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected RtspConnectionBase CreateTransport(RtspConnectionSettings settings, ConnectionType connectionType)
        {
            RtspConnectionBase connection;
            switch (connectionType)
            {
                case ConnectionType.Tcp:
                    connection = CreateTcpTransport(settings);
                    break;
                case ConnectionType.Http:
                    connection = CreateHttpTransport(settings);
                    break;
                case ConnectionType.Udp:
                    connection = CreateUdpTransport(settings);
                    break;
                case ConnectionType.Https:
                    connection = CreateHttpsTransport(settings);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("connectionType", connectionType, "Indicated unacceptable connection type");
            }
            connection.GetSession().Disconnected += OnSessionDisconnected;
            return connection;
        }

        /// <summary>
        /// UDP and TCP transports take the client factory, while the HTTP and HTTPS tunnels take
        /// only the settings.
        /// </summary>
        protected virtual RtspConnectionBase CreateUdpTransport(RtspConnectionSettings settings)
        {
            return new UdpTransport(settings, ClientFactory);
        }

        protected virtual RtspConnectionBase CreateTcpTransport(RtspConnectionSettings settings)
        {
            return new TcpTransport(settings, ClientFactory);
        }

        protected virtual RtspConnectionBase CreateHttpTransport(RtspConnectionSettings settings)
        {
            return new RtspHttpTunnel(settings);
        }

        protected virtual RtspConnectionBase CreateHttpsTransport(RtspConnectionSettings settings)
        {
            return new RtspHttpsTunnel(settings);
        }

        /// <summary>
        /// This needs a connected transport and rtpChannels from _ConnectRoutine. When the
        /// sub-stream has the stats parameter, the video stream is wrapped in DelayMeasuringStream,
        /// and IsEnabled follows LogDelaysEnabled.
        /// </summary>
        protected override ParserParametersBase CreateFrameSource()
        {
            RtpParserParameters parameters = new RtpParserParameters(SubStreamExtensions.HasStatsParameter(SubStream) ? new DelayMeasuringStream(transport.GetVideoStream()) : transport.GetVideoStream(), transport.GetAudioStream(), transport.GetMetadataStream(), rtpChannels, transport.GetSession(), transport.GetAuthenticationType());
            parameters.IsEnabled = LogDelaysEnabled;
            return parameters;
        }

        /// <summary>
        /// Channels are added in the order video, audio, output sound, metadata. For example,
        /// VideoAndAudio gives a video channel then an audio channel, and AudioOutput gives only
        /// the output-sound channel. Channel numbers go through int.Parse, so a null or non-numeric
        /// value throws.
        /// </summary>
        protected virtual List<RtpChannel> CreateRtpChannels(RtspSession rtspSession)
        {
            List<RtpChannel> list = new List<RtpChannel>();
            if (rtspSession.StreamType == NetworkStreamType.VideoAndAudio || rtspSession.StreamType == NetworkStreamType.VideoOnly || rtspSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata || rtspSession.StreamType == NetworkStreamType.VideoAndMetadata)
            {
                RtpChannel channel = new RtpChannel(int.Parse(rtspSession.VideoRtpChannel), int.Parse(rtspSession.VideoRtcpChannel), rtspSession.VideoPayloadType, null, false, null, null);
                channel.ChannelType = RtpChannelType.Video;
                RtpChannel item = channel;
                list.Add(item);
            }
            if (rtspSession.StreamType == NetworkStreamType.VideoAndAudio || rtspSession.StreamType == NetworkStreamType.AudioOnly || rtspSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata)
            {
                RtpChannel channel = new RtpChannel(int.Parse(rtspSession.AudioRtpChannel), int.Parse(rtspSession.AudioRtcpChannel), rtspSession.AudioPayloadType, null, false, null, null);
                channel.ChannelType = RtpChannelType.Audio;
                RtpChannel item = channel;
                list.Add(item);
            }
            if (rtspSession.StreamType == NetworkStreamType.AudioOutput)
            {
                RtpChannel channel = new RtpChannel(int.Parse(rtspSession.AudioOutputRtpChannel), int.Parse(rtspSession.AudioOutputRtcpChannel), rtspSession.AudioOutputPayloadType, null, false, null, null);
                channel.ChannelType = RtpChannelType.OutputSound;
                RtpChannel item = channel;
                list.Add(item);
            }
            if (rtspSession.StreamType == NetworkStreamType.VideoAndMetadata || rtspSession.StreamType == NetworkStreamType.VideoAndAudioAndMetadata)
            {
                RtpChannel channel = new RtpChannel(int.Parse(rtspSession.MetadataRtpChannel), int.Parse(rtspSession.MetadataRtcpChannel), rtspSession.MetadataPayloadType, null, false, null, null);
                channel.ChannelType = RtpChannelType.Metadata;
                RtpChannel item = channel;
                list.Add(item);
            }
            // An empty list throws ApplicationException, so callers never receive zero channels.
            if (list.Count == 0)
            {
                throw new ApplicationException("There are no RTP channels for processing payload.Failed to start the data parsing on RTP");
            }
            return list;
        }

        /// <summary>
        /// Each channel's payload type is compared with video, then audio, then metadata, and the
        /// first match wins. A channel matching none keeps its existing Profile but still gets
        /// OnMediaFrameReceived.
        /// </summary>
        protected virtual void ConfigureRtpChannels(IEnumerable<RtpChannel> channels, RtspSession rtspSession)
        {
            foreach (var channel in channels)
            {
                if (channel.PayloadType == rtspSession.VideoPayloadType)
                {
                    channel.Profile = OnVideoFrame;
                }
                else if (channel.PayloadType == rtspSession.AudioPayloadType)
                {
                    channel.Profile = OnAudioFrame;
                }
                else if (channel.PayloadType == rtspSession.MetadataPayloadType)
                {
                    channel.Profile = OnMetadataFrame;
                }
                channel.OnPacketReceived = OnMediaFrameReceived;
            }
        }

        /// <summary>
        /// The soft-reset flag comes from the UseSoftResetWhenSkipFrames parameter and defaults to
        /// false.
        /// </summary>
        protected virtual VideoDecoder CreateFrameParser()
        {
            return new VideoDecoder(FramePool)
            {
                UseSoftResetWhenSkipFrames = GetBoolParam("UseSoftResetWhenSkipFrames", false)
            };
        }

        protected virtual AudioDecoder CreateAudioParser()
        {
            return new AudioDecoder(FramePool);
        }

        /// <summary>
        /// Every session disconnect notifies a new SubStreamCommand with default header values.
        /// </summary>
        private void OnSessionDisconnected(object sender, EventArgs e)
        {
            Notify(new ArchiveReadContext.SubStreamCommand());
        }

        /// <summary>
        /// A null buffer means flush: the decoder is flushed and no chunk is decoded. The video
        /// format is read from the session for each chunk.
        /// </summary>
        protected virtual void OnVideoFrame(ByteBuffer buffer, bool marker, double time)
        {
            if (buffer == null)
            {
                frameParser.Flush();
                return;
            }
            frameParser.DecodeChunk(buffer, marker, rtpParserParameters.VideoCodec.GetVideoFormat());
        }

        /// <summary>
        /// Audio chunks are dropped when sound is off, even if an audio channel was negotiated.
        /// </summary>
        protected virtual void OnAudioFrame(ByteBuffer buffer, bool marker, double time)
        {
            if (buffer == null || !Connection.IsSoundOn)
            {
                return;
            }
            audioParser.DecodeChunk(buffer, rtpParserParameters.VideoCodec.AudioFormat);
        }

        /// <summary>
        /// Metadata is ignored unless camera motion detection is enabled. The helper reports
        /// through NotifyMotionRegions and NotifyMotionDetected.
        /// </summary>
        protected virtual void OnMetadataFrame(ByteBuffer buffer, bool marker, double time)
        {
            if (buffer == null || !Connection.IsCamMDEnabled)
            {
                return;
            }
            if (motionDetector == null)
            {
                motionDetector = new MotionDetectionHelper(Connection, NotifyMotionRegions, NotifyMotionDetected);
                motionDetector.Initialize();
            }
            motionDetector.ProcessDetectionData(buffer);
        }

        /// <summary>
        /// Empty hook that runs for every packet on each configured channel. Subclasses can
        /// override it to inspect raw packets.
        /// </summary>
        protected virtual void OnMediaFrameReceived(ByteBuffer buffer)
        {
        }
    }

    /// <summary>
    /// RTSP transport over a single TCP client obtained from a factory. Commands, responses and all
    /// three media streams go through that client's stream.
    /// </summary>
    public class TcpTransport : RtspConnectionBase
    {
        protected readonly ArchiveReadContext.RtspTcpClientFactory clientFactory;
        protected ArchiveReadContext.RtspTcpClient tcpClient;

        public TcpTransport(RtspConnectionSettings connectionSettings, ArchiveReadContext.RtspTcpClientFactory factory) : base(connectionSettings)
        {
            clientFactory = factory;
        }

        public override Stream GetVideoStream()
        {
            return tcpClient.GetStream();
        }

        public override Stream GetAudioStream()
        {
            return tcpClient.GetStream();
        }

        /// <summary>
        /// Metadata shares the same stream as video and audio.
        /// </summary>
        public override Stream GetMetadataStream()
        {
            return GetVideoStream();
        }

        protected override string GetHostAndPath()
        {
            return string.Format("{0}:{1}{2}", Host, Port, Path);
        }

        protected override string GetProtocolName()
        {
            return "TCP";
        }

        public override bool Teardown()
        {
            // The base teardown runs first. Setting 1 ms timeouts keeps Close from waiting on
            // pending I/O.
            bool result = base.Teardown();
            try
            {
                if (tcpClient != null)
                {
                    tcpClient.SetReceiveTimeout(1);
                    tcpClient.SetSendTimeout(1);
                    tcpClient.Close();
                    tcpClient = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex, "Error while closing RTSP TCP Client");
                // A close failure returns false whatever the base result was.
                return false;
            }
            return result;
        }

        protected override bool InitializeTransport()
        {
            try
            {
                // Any earlier client is closed first, so reconnecting replaces it rather than
                // keeping two open.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient = null;
                }
                tcpClient = clientFactory.CreateClient(DisableSessionKeepAlive, IsSessionTimeoutEnabled);
                // For push-device channels, the settings Id as a string is used as the host
                // instead of Host.
                string host = settings.PushDeviceChannel ? settings.Id.ToString() : Host;
                tcpClient.Connect(host, Port);
                return true;
            }
            catch (Exception ex)
            {
                // A partly created client is closed and cleared, so later sends and reads see
                // null.
                if (tcpClient != null)
                {
                    tcpClient.Close();
                    tcpClient = null;
                }
                LogHelper.LogException(ex, "Could not establish connection to camera.");
                return false;
            }
        }

        protected override bool SendCommand(string command, RtspCommandType commandType)
        {
            try
            {
                // With no client, a null stream is passed on. Any exception becomes a false
                // return.
                return RtspConnectionBase.TrySendData(tcpClient?.GetStream(), command, commandType);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex, "Error when sending data Camera via RTSP Protocol when establishing a connection.");
                return false;
            }
        }

        protected override string ReceiveResponse(int timeout, RtspCommandType commandType)
        {
            try
            {
                // HeaderTerminator marks the end of the response. Any exception becomes a null
                // response.
                return RtspConnectionBase.ReadResponse(tcpClient?.GetStream(), HeaderTerminator, timeout, commandType, false);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex, "Error reading data from the Camera via the RTSP protocol when establishing a connection.");
                return null;
            }
        }
    }

}
