/*
 * Base for camera streams that fetch media over HTTP. On connect, a subclass supplies the media
 * URL, and the host and port are resolved from the connection parameters. A DeviceHttpClient is
 * then built with the shared RequestSettings and authenticated before connect reports success.
 * Disconnect only closes the client's response.
 */
using System.Threading;
using Gardalor.RealTimeFrameProviding;
using Basic.Exceptions;

namespace Mp4Boxes
{
    public abstract class HttpStreamBase : CameraStreamBase
    {
        protected DeviceHttpClient Client;
        private string host;
        private int? port;

        protected abstract string GetMediaUrl();

        /// <summary>
        /// The host is looked up on first access and cached; if GetHost returns null, it is looked
        /// up again on every access.
        /// </summary>
        protected string Host => host ?? (host = ConnectionParameterExtensions.GetHost(Connection));

        /// <summary>
        /// The host comes from Connection, but the default port comes from Parameters and falls
        /// back to 80; subclasses can override GetDefaultPort, and the result is cached after the
        /// first read.
        /// </summary>
        protected int Port2
        {
            get
            {
                if (!port.HasValue)
                {
                    port = GetDefaultPort();
                }
                return port.Value;
            }
        }

        protected HttpRequestSettings RequestSettings = new HttpRequestSettings();

        protected HttpStreamBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected HttpStreamBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected virtual int GetDefaultPort()
        {
            return ConnectionParameterExtensions.GetPort(Parameters, 80);
        }

        protected override bool _ConnectRoutine(CancellationToken token)
        {
            var mediaUrl = GetMediaUrl();
            // A null URL aborts the connect before any client exists, so Client stays null.
            if (mediaUrl == null)
            {
                throw new ConnectionException("Failed to get a media {ECEE3950-32E4-4B8E-98EF-4F31E135F270}");
            }

            Client = new DeviceHttpClient(Host, Port2, mediaUrl, Credential,
                ConnectionParameterExtensions.IsSecure(Connection), RequestSettings, IsIpv6Enabled);
            Client.Authenticate();
            return true;
        }

        protected override void _DisconnectAndFreeRoutine()
        {
            // Client is null if connect never ran or threw before creating it.
            if (Client != null)
            {
                Client.CloseResponse();
            }
        }
    }
}
