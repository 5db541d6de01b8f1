using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// The event entry of one channel of the server: an event generated for the channel goes to the
	/// handlers of EventGenerated (the channel's analyser, its clients' queues) while it is started.
	/// </summary>
	public class ServerEventReceiver
	{
		private volatile bool _started;

		public ServerEventReceiver()
		{
			_started = true;
		}

		/// <summary>The receiver of a channel, started by its owner.</summary>
		public ServerEventReceiver(Guid channelId)
		{
			ChannelId = channelId;
		}

		public Guid ChannelId { get; }

		public bool IsStarted => _started;

		public event Action<CoreEvent> EventGenerated;

		public void Start() => _started = true;

		public void Stop() => _started = false;

		/// <summary>Hands the event to the handlers; dropped while the receiver is stopped.</summary>
		public void GenerateEvent(CoreEvent coreEvent)
		{
			if (_started)
				EventGenerated?.Invoke(coreEvent);
		}
	}
}
