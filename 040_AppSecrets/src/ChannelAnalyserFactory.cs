/*
 * Builds a per-channel analyser for a configured channel and reuses any saved analyser state
 * stored under that channel's id. The constructor keeps the shared services. CreateAnalyser looks
 * up the channel's saved state, passes it with those services to
 * HostHelpers.ChannelAnalyser.Create, and then sets whether the new analyser is enabled.
 */
using System;

using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;


namespace App.Secrets
{
	internal class ChannelAnalyserFactory
	{
		private readonly IChannelsConfigReader _channelsConfig;
		private readonly HostHelpers.AnalyzerMode _analyzerMode;
		private readonly IMultiServerConfigReader _serverConfig;
		private readonly HostHelpers.IArchiveWriter _archiveWriter;
		private readonly HostHelpers.IArchiveSynchronizer _archiveSynchronizer;
		private readonly IReplicationArchiveProvider _replicationArchive;
		private readonly PluginContracts.AnalystHost _dbDataProvider;

		public ChannelAnalyserFactory(IChannelsConfigReader channelsCfg,
			HostHelpers.AnalyzerMode caServer,
			IMultiServerConfigReader serverSettings,
			HostHelpers.IArchiveWriter ltpSettings,
			HostHelpers.IArchiveSynchronizer rtTimeSettings,
			IReplicationArchiveProvider analysisDb,
			PluginContracts.AnalystHost dbDataProvider)
		{
			this._channelsConfig = channelsCfg;
			this._analyzerMode = caServer;
			this._serverConfig = serverSettings;
			this._archiveWriter = ltpSettings;
			this._archiveSynchronizer = rtTimeSettings;
			this._replicationArchive = analysisDb;
			this._dbDataProvider = dbDataProvider;
		}


		/// <summary>
		/// Throws ArgumentNullException when serverEventReceiver is null, but cfg is not checked
		/// before its Id is read. If no saved entry matches cfg.Id, caState stays null and Create
		/// receives null. The isReader argument becomes AnalyserSettings.IsEnabled, so passing
		/// false yields an analyser with IsEnabled false.
		/// </summary>
		public HostHelpers.ChannelAnalyser CreateAnalyser(SecChannel cfg, ServerEventReceiver serverEventReceiver, ChannelInServerType packageType, bool isReader)
		{
			if (serverEventReceiver == null)
				throw (new ArgumentNullException(nameof(serverEventReceiver)));
			ChannelAnalyserState caState = null;
			// Linear scan of the saved channel states: the first tuple whose Guid equals cfg.Id is
			// used, and any later entry with the same id is ignored.
			foreach (System.Tuple<Guid, ChannelAnalyserState> caState1 in _analyzerMode.GetSavedState().ChannelsStates)
				if (caState1.Item1 == cfg.Id) { caState = caState1.Item2; break; }
			// The flag is true only for ChannelInServerType.VideoAnalytics.
			HostHelpers.ChannelAnalyser newChannel = HostHelpers.ChannelAnalyser.Create(cfg, caState, _archiveWriter, _archiveSynchronizer, serverEventReceiver, packageType == ChannelInServerType.VideoAnalytics, _replicationArchive, _dbDataProvider, _serverConfig, _channelsConfig, false);
			newChannel.AnalyserSettings.IsEnabled = isReader;
			return newChannel;
		}
	}
}
