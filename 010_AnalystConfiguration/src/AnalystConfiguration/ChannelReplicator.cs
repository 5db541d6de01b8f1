/*
 * Streams a channel's archive as synchronization raw frames and passes each one on through the
 * FrameReceived event. StartReplication reads storage credentials and the channel's server from
 * the config, then builds an ArchiveFrameSearch and requests frames from the given start time.
 * Each handled frame triggers the next request, so frames are pulled one at a time. The stream
 * ends by raising Completed or Stopped.
 */
using System;

using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

using AccessRules;
using AppEnvironment;

namespace AnalystConfiguration
{
	internal class ChannelReplicator : ChannelReplicatorBase
	{
		private ArchiveFrameSearch RealTimeFrameProvider;
		public event Action Stopped;
		public event Action Completed;
		public event Action<RawFrameWrapper> FrameReceived;
		private readonly Guid channelId;
		private readonly IStorageConnector storageProvidingService;
		private readonly ArchiveSearchSource serverProvidingService;
		private readonly IVideowallConfigStore configurationService;
		private readonly Logger logger = StorageLoggers.ServerLogger();
		public double FpsCoeff
		{
			get { return 0.25; }
		}
		public double ReplicationTimeoutMs
		{
			get { return 180000d; }
		}
		public ChannelReplicator(Guid channelId, IStorageConnector storageProvidingService, ArchiveSearchSource serverProvidingService, IVideowallConfigStore configurationService)
		{
			this.channelId = channelId;
			this.storageProvidingService = storageProvidingService;
			this.serverProvidingService = serverProvidingService;
			this.configurationService = configurationService;
			this.logger.Trace(string.Format("Began to replicate the channel: {0}.", channelId));
		}
		/// <summary>
		/// Any earlier provider is unhooked and disposed first, so two searches never feed the same
		/// handler. If the config has no server for the channel, the method returns with no
		/// provider and raises no event.
		/// </summary>
		public void StartReplication(DateTime begin)
		{
			if (this.RealTimeFrameProvider != null)
			{
				// Страховка
				this.RealTimeFrameProvider.RemoveFrameHandler(this.onFrameResult);
				this.RealTimeFrameProvider.Dispose();
				this.RealTimeFrameProvider = null;
			}
			AuthInfo authInfo = this.storageProvidingService.GetStorageInfo().StorageAuthInfo;
			Gardalor.Config.User user = new Gardalor.Config.User
			{
				Name = authInfo.UserName,
				PassHash = authInfo.Password
			};
			var server = this.configurationService.GetConfig().GetServerByChannel(this.channelId);
			if (server == null)
			{
				return;
			}

			var protocol = NetworkProtocolProvider.GetProtocol();
			ServerUrls serverUrls = server.GetServerUrls(protocol);
			this.RealTimeFrameProvider = new ArchiveFrameSearch(this.serverProvidingService, this.channelId, user, serverUrls, true);
			this.RealTimeFrameProvider.AddFrameHandler(this.onFrameResult);
			this.RealTimeFrameProvider.StartGettingRawFrames(
				true, ArchiveMode.Sync, false, true, 32, PortAddressFormatter.OnlySync,
				SearchTypes.Synchronization, begin, false, false, false);
			
		}
		/// <summary>
		/// Only detaches the handler and stops the provider. The provider is not disposed or nulled
		/// here; a later StartReplication disposes it.
		/// </summary>
		public void StopReplication()
		{
			if (this.RealTimeFrameProvider == null)
			{
				return;
			}
			this.RealTimeFrameProvider.RemoveFrameHandler(this.onFrameResult);
			this.RealTimeFrameProvider.Stop();
		}
		/// <summary>
		/// A null result raises Stopped. A result with no frame raises Completed only when Offline
		/// is true, and otherwise raises Stopped.
		/// </summary>
		private void onFrameResult(Guid id, ArchiveFrameResult result)
		{
			if (result == null)
			{
				this.invokeStopped();
				return;
			}
			if (result.Frame == null)
			{
				bool? offline = result.Offline;
				bool flag = true;
				// An Offline value of null counts as not true, so that case raises Stopped.
				if (offline.GetValueOrDefault() == flag & offline.HasValue)
				{
					this.invokeCompleted();
					return;
				}
				this.invokeStopped();
				return;
			}
			try
			{
				this.invokeNewData(result.Frame.FrameWrapper);
			}
			finally
			{
				// The next request runs in finally, so it is still made when a FrameReceived
				// subscriber throws. Unlike the first request in StartReplication, it passes no
				// start time.
				this.RealTimeFrameProvider.StartGettingRawFrames(
					true, ArchiveMode.Sync, false, true, 32, PortAddressFormatter.OnlySync,
					SearchTypes.Synchronization, default(System.DateTime?), false, false, false);
			}
		}
		private void invokeCompleted()
		{
			this.Completed?.Invoke();
		}
		private void invokeStopped()
		{
			this.Stopped?.Invoke();
		}
		private void invokeNewData(RawFrameWrapper frameWrapper)
		{
			this.FrameReceived?.Invoke(frameWrapper);
		}
	}
}
