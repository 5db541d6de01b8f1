/*
 * Connects an RTSP substream by reading its additional-parameter string, filling the session, then
 * trying connection types in order until a transport connects. _ConnectRoutine lowercases the
 * parameters, applies keep-alive and block-size options, resolves the stream and media paths, and
 * picks the type list: only Https for secure parameters, otherwise an rtsptransport or
 * connectionorder override or the default Tcp, Http, Udp. Each attempt sets session.Port and a
 * fresh transport through PrepareConnection. The type that connects is stored, and
 * CreateRtspConnection and CreateFrameSource read it to choose the parser and the UDP streams, so
 * they reflect the last successful connect.
 */
namespace Mp4Boxes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Basic.Exceptions;
    using Basic.Protocols.RtspRtp.Rtp;
    using Basic.Protocols.RtspRtp.Rtsp;
    using Gardalor.RealTimeFrameProviding;

    public abstract class RtspConnectorBase : RtspSubStreamBase
    {
        /// <summary>
        /// When true, a connectionorder list in the parameters is ignored; a single rtsptransport
        /// value still applies.
        /// </summary>
        protected bool ConnectionOrderRequired;
        /// <summary>
        /// Type of the last successful connect; it keeps the enum default until one succeeds.
        /// </summary>
        private ConnectionType connectionType;

        /// <summary>
        /// Types are tried in this order; _ConnectRoutine may replace the field, and the
        /// replacement stays for later calls on this instance.
        /// </summary>
        protected IEnumerable<ConnectionType> ConnectionTypes = new List<ConnectionType>
        {
            ConnectionType.Tcp,
            ConnectionType.Http,
            ConnectionType.Udp
        };

        protected RtspConnectorBase(ConnectionParameters a, SubStreamParameters b)
            : base(a, b)
        {
        }

        protected ConnectionType GetConnectionType()
        {
            return connectionType;
        }

        private void SetConnectionType(ConnectionType a)
        {
            connectionType = a;
        }

        protected override bool _ConnectRoutine(CancellationToken cancellationToken)
        {
            // Secure parameters restrict attempts to Https, and the IsSecure check further down
            // keeps a parameter-given list from replacing it.
            if (ConnectionParameterExtensions.IsSecure(Parameters))
            {
                ConnectionTypes = new List<ConnectionType> {ConnectionType.Https};
            }

            var s = SubStream.AdditionalParams;
            var rawParams = s;
            if (s != null)
            {
                // Options are lowercased once here, so later key and regex matching works on
                // lowercase text. The media path is read from the original text to keep its case.
                s = s.ToLowerInvariant();
                ApplyAdditionalParameters(s);
            }

            session.TransportType = GetNetworkStreamType();
            session.StreamPath = GetStreamPath();

            // A null or empty stream path stops the connect with an exception before any transport
            // is created.
            if (string.IsNullOrEmpty(session.StreamPath))
            {
                throw new ConnectionException("No IP-address found for connection");
            }

            // An explicit empty mediapath="" yields an empty string, not null, so it passes the
            // check below.
            session.SpropParameters = GetMediaPath(rawParams);
            if (session.SpropParameters == null)
            {
                throw new ConnectionException("No RTSP MediaPath found for connection");
            }

            // An empty list from the parameters leaves ConnectionTypes as it is, so the default or
            // Https-only order is used.
            var connectionTypes = GetConnectionTypes(s, ConnectionOrderRequired);
            if (connectionTypes.Any() && !ConnectionParameterExtensions.IsSecure(Parameters))
            {
                ConnectionTypes = connectionTypes;
            }

            var isConnected = false;
            // A failed attempt just moves on to the next type; the first transport whose Connect
            // returns true wins, its RTP channels are built from its session, and only then is the
            // type recorded.
            foreach (var conType in ConnectionTypes)
            {
                PrepareConnection(conType);
                isConnected = transport.Connect();
                if (isConnected)
                {
                    rtpChannels = CreateRtpChannels(transport.GetSession());
                    SetConnectionType(conType);

                    break;
                }
            }

            // Failure after every type is logged, not thrown; the caller only sees false.
            if (!isConnected)
            {
                ErrorLog.WriteError("RTSP-Substream", "RTSP Connection using different protocols failed. For more details see DevConDebug.log after enabling \"debug mode\".", false);
            }

            return isConnected;
        }

        /// <summary>
        /// Example: raw text containing mediapath="/Live/Cam" gives /Live/Cam; without that key the
        /// host address is returned.
        /// </summary>
        private string GetMediaPath(string a)
        { 
            var result = GetHostAddress();
            if (TryExtractMediaPath(a, out var b))
            {
                result = b;
            }

            return result;
        }

        /// <summary>
        /// The query keys are already lowercase because the caller lowercased the text. Order
        /// matters: RtspUseAnyKeepAlive sets four flags and the later options overwrite some of
        /// them, so rtspuseanykeepalive=false&amp;usertspkeepalive=true ends with AutoReconnect
        /// true and ValidateTimestamps false, while UseHttpTunnel and UseMulticast stay true.
        /// </summary>
        private void ApplyAdditionalParameters(string a)
        {
            ApplyRtpMediaBlockSize(a);

            Action<bool> action;
            var nameValueCollection = System.Web.HttpUtility.ParseQueryString(a);

            action = SetUseAnyKeepAlive;
            ApplyBooleanParameter(nameValueCollection, "RtspUseAnyKeepAlive", action, true);

            action = SetUseRtspKeepAlive;
            ApplyBooleanParameter(nameValueCollection, "UseRtspKeepAlive", action, true);

            action = SetUseRtcpKeepAlive;
            ApplyBooleanParameter(nameValueCollection, "UseRtcpKeepAlive", action, true);

            action = SetOneConnectionPerRequest;
            ApplyBooleanParameter(nameValueCollection, "RtspUseOneConnectionPerRequest", action, true);
        }

        /// <summary>
        /// Matched by regex on the string itself, not through the parsed query collection. Example:
        /// rtpmediablocksize=512 stores 512 in session.RetryCount; the pattern allows only digits,
        /// but a run too long for int fails TryParse and stores 0.
        /// </summary>
        private void ApplyRtpMediaBlockSize(string a)
        {
            var m = System.Text.RegularExpressions.Regex.Match(a, @"RtpMediaBlockSize=(?<rtpMediaBlockSize>\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            if (!m.Success)
            {
                return;
            }

            int.TryParse(m.Groups["rtpMediaBlockSize"].Value, out var rtpMediaBlockSize);
            session.RetryCount = rtpMediaBlockSize;
        }

        /// <summary>
        /// defaultPort is the usual port for the type and is the key into
        /// ExternalNetworkPortStorage; an externally defined entry there wins over GetDefaultPort.
        /// Each attempt creates a new transport, replacing the previous one.
        /// </summary>
        private void PrepareConnection(ConnectionType a)
        {
            // Types not listed in the switch keep 554.
            var defaultPort = 554;
            switch (a)
            {
                case ConnectionType.Tcp:
                case ConnectionType.Udp:
                    defaultPort = 554;
                    break;
                case ConnectionType.Http:
                    defaultPort = 80;
                    break;
                case ConnectionType.Https:
                    defaultPort = 443;
                    break;
            }

            session.Port = Connection.ExternalNetworkPortStorage[defaultPort]
                .IsExternallyDefined
                    ? Connection.ExternalNetworkPortStorage[defaultPort].PortValue
                    : GetDefaultPort(a);
            transport = CreateTransport(session, a);
        }

        /// <summary>
        /// Http and Https share GetHttpPort; every other type uses GetRtspPort.
        /// </summary>
        protected virtual int GetDefaultPort(ConnectionType a)
        {
            if (a == ConnectionType.Http || a == ConnectionType.Https)
            {
                return GetHttpPort();
            }

            return GetRtspPort();
        }

        /// <summary>
        /// Relies on the type recorded by _ConnectRoutine: Udp gets RtpStreamReceiver, every other
        /// type RtpStream.
        /// </summary>
        protected override RtpStreamParserBase CreateRtspConnection()
        {
            if (GetConnectionType() == ConnectionType.Udp)
            {
                return EntityFactory.CreateEntity<RtpStreamReceiver>(Source);
            }
                
            return EntityFactory.CreateEntity<RtpStream>(Source);
        }

        protected override ParserParametersBase CreateFrameSource()
        {
            RtpParserParameters vb = (RtpParserParameters) base.CreateFrameSource();

            vb.IsEnabled = LogDelaysEnabled;
            // set parameters also for udp...
            if (GetConnectionType() == ConnectionType.Udp)
            {
                // The cast expects the connected transport to be a UdpTransport and throws
                // InvalidCastException otherwise. Its audio and metadata RTP/RTCP sockets are
                // handed to the parser as the Response, Request, Output and Input streams.
                UdpTransport udpTransport = (UdpTransport) transport;

                vb.ResponseStream = udpTransport.GetAudioRtpStream();
                vb.RequestStream = udpTransport.GetAudioRtcpStream();
                vb.OutputStream = udpTransport.GetMetadataRtpStream();
                vb.InputStream = udpTransport.GetMetadataRtcpStream();
            }


            return vb;
        }

        /// <summary>
        /// Channels of any other type keep their Profile, but every channel gets
        /// OnMediaFrameReceived as its packet callback.
        /// </summary>
        protected override void ConfigureRtpChannels(IEnumerable<RtpChannel> a,
            RtspSession b)
        {
            foreach (var s in a)
            {
                if (s.ChannelType == RtpChannelType.Video)
                {
                    s.Profile = OnVideoFrame;
                }
                else if (s.ChannelType == RtpChannelType.Audio)
                {
                    s.Profile = OnAudioFrame;
                }
                else if (s.ChannelType == RtpChannelType.Metadata)
                {
                    s.Profile = OnMetadataFrame;
                }

                s.OnPacketReceived = OnMediaFrameReceived;
            }
        }

        /// <summary>
        /// The match ignores case and stops lazily at the next quote, so mediapath="/a"&amp;x="b"
        /// yields /a. Null or empty input returns false with b set to an empty string.
        /// </summary>
        protected internal static bool TryExtractMediaPath(string a, out string b)
        {
            b = string.Empty;
            if (string.IsNullOrEmpty(a))
            {
                return false;
            }

            var m = System.Text.RegularExpressions.Regex.Match(a, @"(?<=mediapath="").*?(?="")", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            b = m.Value;
            return m.Success;
        }


        /// <summary>
        /// An rtsptransport value that parses wins as a one-element list; otherwise the
        /// connectionorder list is returned unless connectionOrderRequired is true, which leaves
        /// the result empty. Example: "rtsptransport=udp&amp;connectionorder=tcp|http" gives [Udp].
        /// </summary>
        protected internal static List<ConnectionType> GetConnectionTypes(string s, bool connectionOrderRequired)
        {
            var result = new List<ConnectionType>();
            if (string.IsNullOrEmpty(s))
            {
                return result;
            }

            ConnectionType type;
            if (TryParseRtspTransport(s, out type))
            {
                result.Add(type);
                return result;
            }

            var custom = ParseConnectionOrder(s);
            if (!connectionOrderRequired && custom.Any())
            {
                return custom;
            }

            return result;
        }

        /// <summary>
        /// The key is matched only in lowercase, which fits the lowercased input _ConnectRoutine
        /// passes, while the value is parsed ignoring case. An unknown value returns false and lets
        /// the caller fall back to connectionorder.
        /// </summary>
        protected internal static bool TryParseRtspTransport(string s, out ConnectionType type)
        {
            type = ConnectionType.Tcp;
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            var m = System.Text.RegularExpressions.Regex.Match(s, @"(?<=rtsptransport=)\w+");
            if (!m.Success)
            {
                return false;
            }

            return Enum.TryParse(m.Value, true, out type);
        }

        /// <summary>
        /// The repeated group records one capture per name separated by |, and \w+ stops at &amp;,
        /// so the next parameter is not swallowed. Example: connectionorder=udp|tcp|udp|foo gives
        /// [Udp, Tcp], dropping duplicates and names that are not ConnectionType members.
        /// </summary>
        protected internal static List<ConnectionType> ParseConnectionOrder(string s)
        {
            var result = new List<ConnectionType>();
            if (string.IsNullOrEmpty(s))
            {
                return result;
            }

            var m = System.Text.RegularExpressions.Regex.Match(s, @"connectionorder=((?<connType>\w+)\|?)+");
            if (!m.Success)
            {
                return result;
            }

            foreach (var connTypeStr in m.Groups["connType"].Captures.OfType<System.Text.RegularExpressions.Capture>()
                .Select(ma => ma.Value))
            {
                if (Enum.TryParse(connTypeStr, true, out ConnectionType connType) && !result.Contains(connType))
                {
                    result.Add(connType);
                }
            }

            return result;
        }

        /// <summary>
        /// The key is lowercased because AllKeys.Contains compares exactly against the lowercased
        /// query text. A value other than true or false, including an empty one, falls back to
        /// defaultValue, so with the true default from ApplyAdditionalParameters a bare key= turns
        /// the option on.
        /// </summary>
        private static void ApplyBooleanParameter(System.Collections.Specialized.NameValueCollection source, string key, Action<bool> successAction,
            bool defaultValue)
        {
            key = key.ToLowerInvariant();
            if (!source.AllKeys.Contains(key))
            {
                return;
            }

            successAction(source[key].ToBoolOrDefault(defaultValue));
        }

        /// <summary>
        /// true enables AutoReconnect and disables timestamp validation, HTTP tunnelling and
        /// multicast; false reverses all four.
        /// </summary>
        private void SetUseAnyKeepAlive(bool a)
        {
            session.AutoReconnect = a;
            session.ValidateTimestamps = !a;
            session.UseHttpTunnel = !a;
            session.UseMulticast = !a;
        }

        /// <summary>
        /// Only a true value touches AutoReconnect, so false never clears a reconnect enabled by an
        /// earlier option; ValidateTimestamps always gets the inverse.
        /// </summary>
        private void SetUseRtspKeepAlive(bool a)
        {
            if (a)
            {
                session.AutoReconnect = a;
            }

            session.ValidateTimestamps = !a;
        }

        /// <summary>
        /// As with the RTSP option, false leaves AutoReconnect unchanged; HTTP tunnelling and
        /// multicast get the inverse of the value.
        /// </summary>
        private void SetUseRtcpKeepAlive(bool a)
        {
            if (a)
            {
                session.AutoReconnect = a;
            }

            session.UseHttpTunnel = !a;
            session.UseMulticast = !a;
        }

        private void SetOneConnectionPerRequest(bool a)
        {
            session.KeepAlive = a;
        }
    }
}
