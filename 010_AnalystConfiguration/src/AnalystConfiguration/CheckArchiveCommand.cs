/*
 * Answers whether a channel's archive holds a frame at a requested moment. ValidateArguments
 * requires a channel ID and a time, an enabled configured channel, and archive access for the
 * user. Execute opens an archive frame search, asks for the frame at SearchTime and wraps the
 * outcome in a CheckArchiveResult.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.Serialization;
using Gardalor.Config;
using AppEnvironment;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;


namespace AnalystConfiguration
{
	public class CheckArchiveCommand : UserCommandProcessorBase
	{
		public Guid ChannelId = Guid.Empty;
		public DateTime? SearchTime;
		private readonly ArchiveSearchSource searchSource;


		public CheckArchiveCommand(Gardalor.Config.ICommonConfigReader configReader, ArchiveSearchSource searchSource, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
			this.searchSource = searchSource;
		}


		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty || !SearchTime.HasValue)
				return false;
			var commonConfig = GetConfigReader().GetCommonConfig();
			var channelData = commonConfig?.ChannelsConfig.GetChannel(ChannelId);
			// If the common config is null, channelData is null too, so the method returns here
			// before commonConfig is dereferenced below.
			if (channelData == null || channelData.IsDisabled)
				return false;
			// When this policy call returns true, the per-user archive grant is not checked.
			if (ArchiveAccessPolicy.ThNAiFbGxJ())
				return true;
			// Проверим, есть ли доступ.
			return commonConfig.IsGrantedArchiveForUser(user, ChannelId);
		}


		protected override object Execute(ExecutionContext context)
		{
			using (var clientFrameSource = new ArchiveFrameSearch(searchSource, ChannelId, user, null, false))
			{
				var archiveFrame = clientFrameSource.GetNextFrames(true, 1, false, false, 1, 60000, Guid.Empty,
																   SearchTypes.AtTime, SearchTime, false, false, true);
				// A found frame counts only if it lies within one second of SearchTime on either
				// side. Searching at 10:00:00 and finding a frame at 10:00:01.5 gives 1.5 s, so an
				// empty result with HasArchive false comes back.
				if (archiveFrame == null || archiveFrame.pel3gaiPhXb == null || archiveFrame.pel3gaiPhXb.FrameWrapper == null ||
					Math.Abs((archiveFrame.pel3gaiPhXb.FrameWrapper.TimeStamp - SearchTime.GetValueOrDefault()).TotalSeconds) > 1)
					return new CheckArchiveResult();
				return new CheckArchiveResult(archiveFrame.pel3gaiPhXb.FrameWrapper.TimeStamp);
			}
		}
	}
}
