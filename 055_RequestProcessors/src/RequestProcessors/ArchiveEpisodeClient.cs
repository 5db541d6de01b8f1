/*
 * Adapts a remote archive service session to frame uploading and downloading. One session is built
 * lazily from the common config the first time either public method needs it, and it is rebuilt
 * whenever the server config changes. Both paths take the same lock, so a rebuild never overlaps a
 * lazy build. An upload opens the frames locally, then streams them through the session under the
 * request's episode id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.ArchiveEpisodes;
using Gardalor.Config;
using Gardalor.Config.Services;

using BasicAuthorizationCredentials = Logging.BasicAuthorizationCredentials;
namespace RequestProcessors
{
    internal class ArchiveEpisodeClient : IArchiveFramesSource, Logging.IAnalyticsLifecycle
    {
        private readonly IArchiveFrameOpener frameOpener;
        private readonly ICommonConfigController configReader;

        private readonly IRemoteSessionFactory sessionFactory;

        private readonly object syncRoot = new object();

        private IArchiveDownloadSession session;

        public ArchiveEpisodeClient(IRemoteSessionFactory factory, IArchiveFrameOpener opener, ICommonConfigController reader)
        {
            sessionFactory = factory;
            frameOpener = opener;
            configReader = reader;
            // Because of this subscription, a config change replaces the session even if no call
            // has created one yet.
            configReader.ConfigOnServerChanged += ReloadSession;
        }

        public async Task<ArchiveEpisodeUploadStatus> OpenEpisodeAsync(EpisodeUploadRequest request, CancellationToken token)
        {
            EnsureSession();
            using (var frames = frameOpener.OpenFrame(request, token))
            {
                return await session.UploadEpisodeAsync(request.GetEpisodeId(), frames, token);
            }
        }

        public async Task<IEpisodeDownload> StartFrameDownloadAsync(ArchiveFramesReceiverParams parameters, int frameCount, long timestamp, CancellationToken token)
        {
            EnsureSession();
            return await session.StartEpisodeDownloadAsync(timestamp, parameters, frameCount, token);
        }

        private void EnsureSession()
        {
            // Monitor locks are reentrant, so calling ReloadSession while holding this lock does
            // not deadlock.
            lock (syncRoot)
            {
                if (session == null)
                {
                    ReloadSession();
                }
            }
        }

        private void ReloadSession()
        {
            lock (syncRoot)
            {
                var commonConfig = configReader.GetCommonConfig();
                // With the service disabled, the current session, or null, is kept as it is.
                if (!commonConfig.ArchiveServiceSettings.IsArchiveServiceEnabled)
                {
                    return;
                }

                BasicAuthorizationCredentials credential = commonConfig.ArchiveServiceSettings.Credential;
                var uri = new Uri(commonConfig.ArchiveServiceSettings.ArchiveServiceUrl);
                // The previous session is disposed before its replacement is opened.
                session?.Dispose();
                session = sessionFactory.OpenRemoteSession(uri, credential);
            }
        }
    }
}
