using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// What the mobile/web gateway (036) sets on the channels it opens for its clients: whether
	/// frames and events flow from the start, the channel's name and command processor, and the
	/// stream types it turns off (archive and, without sound, sound streams).
	/// </summary>
	public partial class RealTimeCameraChannel
	{
		private readonly HashSet<ChannelStreamTypes> _disabledStreamTypes = new HashSet<ChannelStreamTypes>();

		/// <summary>A channel that receives frames and/or processes events from the start.</summary>
		public RealTimeCameraChannel(bool receiveFrames, bool processEvents) : this()
		{
			if (receiveFrames)
				FullStartReceivingFrames();
			if (processEvents)
				StartEventsProcessing();
		}

		/// <summary>Closes the stream on the camera now (its queues stay attached).</summary>
		public void StopReceivingFrames(ChannelStreamTypes streamType)
		{
			CloseStream(streamType);
		}

		public string Name { get; set; }

		/// <summary>What the channel's streams and recording are doing, as its camera service reports them.</summary>
		public ChannelState State { get; } = new ChannelState();

		/// <summary>Carries the channel's commands (PTZ, manual recording) to its device; set by its owner.</summary>
		public object CommandProcessor { get; set; }

		private readonly Dictionary<System.Guid, ColorTools.IDataQueue<CoreEvent>> _eventQueues = new Dictionary<System.Guid, ColorTools.IDataQueue<CoreEvent>>();

		private ServerEventReceiver _gatewayReceiver;

		/// <summary>
		/// Attaches a worker's queue for the channel's events; a queue the worker attached before is replaced.
		/// The events of the channel's event receiver come to the queues from now on, with the channel's state.
		/// </summary>
		public void AttachEventQueue(System.Guid workerId, ColorTools.IDataQueue<CoreEvent> queue)
		{
			AttachEventQueue(workerId, queue, ChannelEventTypes.All);
			var receiver = EventReceiver as ServerEventReceiver;
			lock (_sync)
			{
				// the server's channels have their receiver's events delivered already (the analyser's queue, Engine.cs)
				if (receiver == null || receiver == _gatewayReceiver || receiver == _subscribedReceiver)
					return;
				_gatewayReceiver = receiver;
			}
			receiver.EventGenerated += e =>
			{
				e.ChannelState = e.ChannelState ?? State;
				DeliverEvent(e);
			};
		}

		public void DetachEventQueue(System.Guid workerId)
		{
			lock (_sync)
				_eventQueues.Remove(workerId);
		}
	}

	/// <summary>A stream's state: stopped, starting or stopping, or delivering frames.</summary>
	public enum StreamState
	{
		Stopped,
		Transition,
		Running
	}

	/// <summary>
	/// The state of a channel's streams (by stream type; a stream nothing reported on is stopped) and
	/// whether its archive is recording, as the channel's camera service sets them.
	/// </summary>
	public class ChannelState
	{
		private readonly Dictionary<ChannelStreamTypes, StreamState> _streams = new Dictionary<ChannelStreamTypes, StreamState>();

		public bool ArchiveRec { get; set; }

		public StreamState GetStreamState(ChannelStreamTypes streamType)
		{
			lock (_streams)
				return _streams.TryGetValue(streamType, out var state) ? state : StreamState.Stopped;
		}

		public void SetStreamState(ChannelStreamTypes streamType, StreamState state)
		{
			lock (_streams)
				_streams[streamType] = state;
		}
	}
}
