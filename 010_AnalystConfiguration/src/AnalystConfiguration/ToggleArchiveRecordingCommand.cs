/*
 * Starts or stops archive recording on a channel. ValidateArguments requires an enabled configured
 * channel and a user group that may manage recording and holds archive rights for the channel.
 * Mode must be exactly "start" or "stop", and the choice is recorded in startRecording. Execute
 * then turns that flag into an enable or disable channel command.
 */
using System;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Serialization;
using AppEnvironment;

namespace AnalystConfiguration
{
	public class ToggleArchiveRecordingCommand : UserCommandProcessorBase
	{
		public Guid ChannelId = Guid.Empty;
		public int Interval = -1;
		public string Mode;


		#region Поля, указывающие на состояние процессора -- были ли параметры переданы в процессор верно
		private bool startRecording;
		#endregion Поля, указывающие на состояние процессора -- были ли параметры переданы в процессор верно


		public ToggleArchiveRecordingCommand(ICommonConfigReader configReader, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
		}


		#region ClientAction Members

		/// <summary>
		/// Метод валидирует аргументы
		/// </summary>
		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty)
				return false;
			var commonConfig = GetConfigReader().GetCommonConfig();
			var channelData = commonConfig?.ChannelsConfig.GetChannel(ChannelId);
			// A null common config leaves channelData null, so the method returns before
			// commonConfig is used in the grant check below.
			if (channelData == null || channelData.IsDisabled)
				return false;
			if (!user.Group.CanManageRec)
				return false;
			//проверка, имеется ли у клиента право на просмотр архивного видео с заданной камеры
			if (!commonConfig.IsGrantedArchiveForGroup(user.Group, ChannelId))
				return false;
			// The comparison is case-sensitive, so "Start" is refused. Only "start" requires a
			// non-negative Interval; "stop" ignores it.
			switch (Mode)
			{
				case "start":
					if (Interval < 0)
						return false;
					startRecording = true;
					break;
				case "stop":
					startRecording = false;
					break;
				default:
					return false;
			}
			return true;
		}

		

		protected override object Execute(ExecutionContext context)
		{
			// Interval is in minutes and is converted to milliseconds, so 5 becomes 5*1000*60 =
			// 300000. The product is an int, so values above 35791 exceed its range.
			ChannelCommand newCommand;
			if (!startRecording) // выполнение команды останова записи
				newCommand = new DisableRecordingCommand(ChannelId, RecordInitiatorTypes.Unknown);
			else
				// выполнение команды запуска записи
				newCommand = new EnableRecordingCommand(ChannelId, RecordInitiatorTypes.Unknown,
				                                        Interval*1000*60);

			context.ExecuteChannelCommand(newCommand);
			
			return null;
		}

		#endregion
	}
}
