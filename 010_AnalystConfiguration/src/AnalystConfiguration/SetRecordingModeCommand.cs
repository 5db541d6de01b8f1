/*
 * Switches a channel's camera to a named recording mode. ValidateArguments checks the channel and
 * the user's right to manage recording, and turns RecordingMode into an integer code stored in
 * recordModeCommand. Execute passes that code to the recording-mode controller of the channel's
 * camera service. Execute therefore relies on validation having run first; otherwise the code is
 * still zero.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.Geometry;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Serialization;
using Gardalor.Archiving;
using AppEnvironment;

namespace AnalystConfiguration
{
	public class SetRecordingModeCommand : UserCommandProcessorBase
	{
		public Guid ChannelId = Guid.Empty;
		public string RecordingMode;
		private int recordModeCommand;


		public SetRecordingModeCommand(Gardalor.Config.ICommonConfigReader configReader, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
		}


		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty)
				return false;
			var channelData = GetConfigReader().GetCommonConfig()?.ChannelsConfig.GetChannel(ChannelId);
			if (channelData == null || channelData.IsDisabled)
				return false;
			if (!user.Group.CanManageRec)
				return false;
			// Matching ignores case: "CMR" becomes "cmr" and stores 1004. A null RecordingMode
			// gives a null switch value, falls to the default branch and refuses the command.
			switch (RecordingMode?.ToLowerInvariant())
			{
				case "edr":
					recordModeCommand = (int)RecordModeChangeCommand.EventDetectedRecordMode;
					break;
				case "cmr":
					recordModeCommand = (int)RecordModeChangeCommand.ContiniousRecordMode;
					break;
				case "alarm":
					recordModeCommand = (int)RecordModeChangeCommand.AlarmDetectedRecordMode;
					break;
				case "motion":
					recordModeCommand = (int)RecordModeChangeCommand.MotionDetectedRecordMode;
					break;
				case "alarmandmotion":
					recordModeCommand = (int)RecordModeChangeCommand.AlarmAndMotionDetectedRecordMode;
					break;
				default:
					return false;
			}
			return true;
		}


		protected override object Execute(ExecutionContext context)
		{
			// The server's channel keeps its camera as an object: only a camera with a recording-mode control takes the command.
			var cameraService = context.GetRealTimeCameraChannel(ChannelId)?.CameraService as AccessRules.ICameraService;
			// Both a missing channel and a camera service of a different type end up here.
			if (cameraService == null)
				throw new ConfigStorage.RequestProcessors.ExecuteException(string.Format("The camera of channel {0} takes no recording-mode commands", ChannelId));
			cameraService.GetRecordModeController().SetRecordMode(recordModeCommand, 1);
			return null;
		}



		/// <summary>
		/// These values are the integer codes handed to SetRecordMode after the cast to int in
		/// ValidateArguments.
		/// </summary>
		private enum RecordModeChangeCommand
		{
			AlarmDetectedRecordMode = 1000,
			AlarmAndMotionDetectedRecordMode = 1001,
			EventDetectedRecordMode = 1002,
			MotionDetectedRecordMode = 1003,
			ContiniousRecordMode = 1004
		}
	}
}
