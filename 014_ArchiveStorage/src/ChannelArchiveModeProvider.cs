/*
 * Looks up a channel's archive mode in the common configuration. It rereads the configuration once
 * a 300000 ms interval has elapsed, and falls back to Standart when there is no config, no
 * matching channel, or any error.
 */
using System;
using Gardalor.Config;

namespace ArchiveStorage
{
	class ChannelArchiveModeProvider : IChannelModeProvider
	{
		/// <summary>
		/// Starts at construction time, so the first reread waits a full interval after the read
		/// done in the constructor.
		/// </summary>
		Int32 _lastConfigReadTick = Environment.TickCount;
		Gardalor.Config.CommonConfig _commonConfig;
		readonly Gardalor.Config.ICommonConfigReader _configReader;

		public ChannelArchiveModeProvider(Gardalor.Config.ICommonConfigReader commonConfigReader)
		{
			if(commonConfigReader == null)
				throw new ArgumentNullException(nameof(commonConfigReader));
			
			_configReader = commonConfigReader;
			_commonConfig = commonConfigReader.GetCommonConfig();
		}

		public Gardalor.Config.ChannelArchiveModes GetChannelArchiveMode(ArchiveCommon.ArchiveKey archiveKey)
		{
			try
			{
				if (ArchiveCommon.TimeHelper.IsIntervalElapsed(ref _lastConfigReadTick, 300000d))
					_commonConfig = _configReader.GetCommonConfig();

				if (_commonConfig == null)
					return Gardalor.Config.ChannelArchiveModes.Standart;

				SecChannel channel = _commonConfig.ChannelsConfig.GetChannel(archiveKey.Id);
				if (channel == null)
					return Gardalor.Config.ChannelArchiveModes.Standart;

				return channel.ArchiveMode;
			}
			catch (Exception)
			{
				// Any failure, including a failed reread, yields Standart. A failed reread leaves
				// the previously loaded config in place.
				return Gardalor.Config.ChannelArchiveModes.Standart;
			}
		}
	}
}
