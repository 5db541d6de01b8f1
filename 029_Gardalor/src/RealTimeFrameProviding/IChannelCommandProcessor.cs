namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// A channel's command processor (RealTimeCameraChannel.CommandProcessor, set by the channel's
	/// owner): carries a command for the channel (PTZ, manual recording, device outputs) to its device
	/// or archive. With waitForResult the call returns once the command was carried out, and throws
	/// when it failed.
	/// </summary>
	public interface IChannelCommandProcessor
	{
		void ExecCommand(object command, bool waitForResult);
	}
}
