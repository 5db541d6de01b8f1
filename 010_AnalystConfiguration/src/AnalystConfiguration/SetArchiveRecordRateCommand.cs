/*
 * Limits a channel's archive recording rate at a user's request. Validation needs an enabled
 * configured channel, a user group allowed to manage recording, and a non-negative Interval.
 * Execute sends a LimitArchiveRecordRateCommand with an unknown record initiator through the
 * execution context, passing Interval unchanged.
 */
using System;

using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ClientServer;
using AppEnvironment;

namespace AnalystConfiguration
{
	public class SetArchiveRecordRateCommand : UserCommandProcessorBase
	{
		public Guid ChannelId = Guid.Empty;
		/// <summary>
		/// ValidateArguments refuses the default of -1, so a caller must set Interval to zero or
		/// more.
		/// </summary>
		public int Interval = -1;


		#region Конструктор
		public SetArchiveRecordRateCommand(Gardalor.Config.ICommonConfigReader configReader, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
		}
		#endregion Конструктор


		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty)
				return false;
			var channelData = GetConfigReader().GetCommonConfig()?.ChannelsConfig.GetChannel(ChannelId);
			if (channelData == null || channelData.IsDisabled)
				return false;
			if (!user.Group.CanManageRec)
				return false;
			if (Interval < 0)
				return false;
			return true;
		}


		protected override object Execute(ExecutionContext context)
		{
			var limitArchiveRecordRateCommand = new LimitArchiveRecordRateCommand(ChannelId, RecordInitiatorTypes.Unknown, Interval, false);
			context.ExecuteChannelCommand(limitArchiveRecordRateCommand);
			return null;
		}
	}
}
