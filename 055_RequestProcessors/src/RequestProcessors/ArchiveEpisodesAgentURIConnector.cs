/*
 * Opens WebSocket sessions to an archive episodes agent and uses them to upload or download
 * archive episodes. The factory builds each session, points it at a local endpoint whose port
 * comes from debug parameters, and passes itself in as the fetcher that later creates the uploader
 * or downloader on that session's connection. Each transfer first makes sure the connection is
 * open, then hands the connection to the stream object. Exceptions are logged and turned into
 * status values instead of being rethrown.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ArchiveEpisodes;
using Gardalor.ClientServer;
using Gardalor.Config.Services;
using Logging;
using ServerCore;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace RequestProcessors
{
    internal class ArchiveAgentFactory : IRemoteSessionFactory, IAnalyticsLifecycle, IEpisodeFrameFetcher
    {
        private readonly AgentSettings agentSettings;

        public ArchiveAgentFactory(AgentSettings agentSettings)
        {
            this.agentSettings = agentSettings;
        }

        public IArchiveDownloadSession OpenRemoteSession(Uri agentUri, BasicAuthorizationCredentials credentials)
        {
            // The socket target is always the local default URI; the requested agent URI is only
            // passed along, to travel as a request header.
            return new ArchiveEpisodeAgent(GetDefaultAgentUri(), agentUri, credentials, this, agentSettings);
        }

        public ArchiveEpisodeUploader OpenFrameStream(WebSocketConnection connection, long sessionId, IRawFrameReader frameReader)
        {
            return new ArchiveEpisodeUploader(connection, sessionId, frameReader);
        }

        public ArchiveEpisodeDownloader OpenEpisodeStream(WebSocketConnection connection, ArchiveFramesReceiverParams archiveFramesReceiverParams, int segmentDurationMs, long frameIndex)
        {
            return new ArchiveEpisodeDownloader(connection, frameIndex, archiveFramesReceiverParams, segmentDurationMs);
        }

        private Uri GetDefaultAgentUri()
        {
            var domain = "localhost";
            // The host is fixed to localhost, so only the port from the debug parameters singleton
            // varies.
            var port = DebugParams.Instance.DebugServicesParams.ArchiveEpisodesAgentPort;

            return new Uri($"ws://{domain}:{port}");
        }
    }

    public class ArchiveEpisodeAgent : IArchiveDownloadSession, IDisposable
    {
        private readonly IEpisodeFrameFetcher archiveEpisodesAgentConnectorFactory;
        private readonly WebSocketConnection archiveEpisodesAgentClient;
        private readonly Logger logger = LoggerFactory.CreateAndRegisterInstance("ArchiveEpisodesAgentConnection");

        public ArchiveEpisodeAgent(Uri defaultAgentUri, Uri archiveEpisodeAgentUri, BasicAuthorizationCredentials credentials, IEpisodeFrameFetcher archiveEpisodesAgentConnectorFactory, AgentSettings agentSettings)
        {
            this.archiveEpisodesAgentConnectorFactory = archiveEpisodesAgentConnectorFactory;

            var serverUrls = new ServerUrls(defaultAgentUri.ToString());
            var authInfo = new AuthInfo
            {
                UserName = credentials.Login,
                Password = credentials.Password
            };
            var configuration = new ConnectionSettings(serverUrls, authInfo);
            // The real agent address reaches the local endpoint as the LtaUrl extra header, not as
            // the connection target.
            configuration.GetExtraHeaders()["LtaUrl"] = archiveEpisodeAgentUri.ToString();

            // The connection is created here but not opened; ConnectToAgentAsServerAsync opens it
            // on first use, and Dispose releases it.
            archiveEpisodesAgentClient = new WebSocketConnection(configuration, agentSettings);
        }

        public async Task<ArchiveEpisodeUploadStatus> UploadEpisodeAsync(long sessionId, IRawFrameReader frameReader, CancellationToken cancellationToken)
        {
            try
            {
                if (!await ConnectToAgentAsServerAsync())
                    return ArchiveEpisodeUploadStatus.ConnectionLost;

                // The uploader is disposed when this method returns, while the connection stays
                // open for later calls on this session.
                using var uploader = archiveEpisodesAgentConnectorFactory.OpenFrameStream(archiveEpisodesAgentClient, sessionId, frameReader);
                return await uploader.UploadAsync(cancellationToken);
            }
            catch (Exception e)
            {
                logger.LogException(e, "Error while maintaining an archive episode through an archive agent");
                return ArchiveEpisodeUploadStatus.UnknownError;
            }
        }

        public async Task<IEpisodeDownload> StartEpisodeDownloadAsync(long sessionId, ArchiveFramesReceiverParams archiveFramesReceiverParams, int segmentDurationMs, CancellationToken cancellationToken)
        {
            try
            {
                if (!await ConnectToAgentAsServerAsync())
                    return new EpisodeDownloadResult(ArchiveEpisodeDownloadStatus.ConnectionLost);

                // The downloader is not disposed here: once RunAsync completes it is returned to
                // the caller as the IEpisodeDownload, so the caller owns it.
                var archiveEpisodeDownloader = archiveEpisodesAgentConnectorFactory.OpenEpisodeStream(archiveEpisodesAgentClient, archiveFramesReceiverParams, segmentDurationMs, sessionId);
                await archiveEpisodeDownloader.RunAsync(cancellationToken);

                return archiveEpisodeDownloader;
            }
            catch (Exception e)
            {
                logger.LogException(e, "Error when receiving an archive episode through an archive agent");
                // The caller gets a result object carrying the error status instead of an
                // exception.
                return new EpisodeDownloadResult(ArchiveEpisodeDownloadStatus.UnknownError);
            }
        }


        public void Dispose()
        {
            // The null check keeps Dispose from throwing if construction never assigned the
            // connection.
            archiveEpisodesAgentClient?.Dispose();
        }

        private async Task<bool> ConnectToAgentAsServerAsync()
        {
            // An already open connection is reused. A connect call that throws passes the
            // exception to the caller's catch block, which maps it to UnknownError.
            if (archiveEpisodesAgentClient.GetIsConnected()) return true;
            await archiveEpisodesAgentClient.ConnectAgentAsServerAsync();
            return true;
        }
    }
}
