/*
 * Builds the RTSP serving components and ties their lifetimes together. One
 * ChannelAccessController is shared as the channel configuration source by the source storage, the
 * authorizer and the listener, so all three apply the same master and own-channels settings. Start
 * begins listening. Dispose stops the listener before it releases the source storage.
 */
using System;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using ServerCore;

namespace RequestProcessors
{
	public class RtspServerHost : IDisposable
	{
		private readonly RtspListener _requestsActionProvider;
		private readonly IArchiveEpisodeStore _sourcesStorage;

		/// <summary>
		/// The default port 554 is the standard RTSP port. The same timeout is handed to both the
		/// storage and the listener.
		/// </summary>
		public RtspServerHost(ArchiveFramesReceiverFabric archiveFramesReceiverFabric, FrameDecodingService frameDecodingService, IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader, bool isMaster, IServersConfigReader serversConfigReader, bool isOnlyOwnChannels, Guid serverId, int rtspPort = 554, int connectionTimeout = 60000)
		{
			if (archiveFramesReceiverFabric == null) throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
			if (frameDecodingService == null) throw new ArgumentNullException(nameof(frameDecodingService));

			var rtspServerConfigsProvider = new ChannelAccessController(isMaster, authorizator, channelsConfigReader, serversConfigReader, isOnlyOwnChannels, rtspPort, serverId);
			_sourcesStorage = new SourceStorage(connectionTimeout, rtspServerConfigsProvider, archiveFramesReceiverFabric, frameDecodingService);
			var rtspAuthorizer = new RtspAuthorizer(rtspServerConfigsProvider);
			var fragmentProvider = new ArchiveFragmentProvider();
			_requestsActionProvider = new RtspListener(_sourcesStorage, fragmentProvider, rtspAuthorizer, rtspServerConfigsProvider, rtspPort, connectionTimeout);
		}

		public void Dispose()
		{
			// The listener is disposed first, so it stops taking requests before the sources it
			// draws from are released.
			_requestsActionProvider.Dispose();
			_sourcesStorage.Dispose();
		}

		public void Start()
		{
			_requestsActionProvider.Start();
		}
	}
}
