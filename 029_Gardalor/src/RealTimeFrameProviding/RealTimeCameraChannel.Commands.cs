using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// What the server's command layer (010 named commands) asks of a channel: its commands go to the
	/// command processor its owner set, and the state of the streams it uses.
	/// </summary>
	public partial class RealTimeCameraChannel
	{
		/// <summary>
		/// Hands the command to the channel's command processor; a channel whose owner set none
		/// (or one that takes no commands) refuses it.
		/// </summary>
		public void ExecCommand(object command, bool waitForResult = false)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));
			var processor = CommandProcessor as IChannelCommandProcessor;
			if (processor == null)
				throw new NotSupportedException($"Channel {Name ?? ChannelId.ToString()} takes no commands ({command.GetType().Name})");
			processor.ExecCommand(command, waitForResult);
		}

		/// <summary>The state of each stream the channel uses (opened, or with queues attached).</summary>
		public Dictionary<ChannelStreamTypes, StreamState> GetStreamStateCopy()
		{
			List<ChannelStreamTypes> types;
			lock (_sync)
				types = _openStreams.Concat(_frameQueues.Keys).Concat(_queuePairs.Keys).Distinct().ToList();
			return types.ToDictionary(t => t, t => State.GetStreamState(t));
		}

		/// <summary>
		/// Whether an analog camera is connected to the channel's capture input: the server's channels
		/// are IP cameras served by their drivers, none has such an input.
		/// </summary>
		public bool IsAnalogCameraConnected => false;
	}
}
