using System;
using System.Collections.Generic;
using System.Linq;
using ColorTools;
using Gardalor.Config;
using Gardalor.Scenario;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// What the server's real-time core (040 RealTimeChannelController) sets on a channel besides its
	/// frames: the scenario handlers of its events, its archive controller, its event queues with the
	/// event kinds each client takes, the event processors attached to it and its counters. The
	/// channel's events (from its event receiver) go to the attached event queues while its events
	/// are processed.
	/// </summary>
	public partial class RealTimeCameraChannel
	{
		private readonly Dictionary<Guid, EventQueueLink> _eventLinks = new Dictionary<Guid, EventQueueLink>();
		private readonly Dictionary<Guid, EventProcessorSettings> _eventProcessors = new Dictionary<Guid, EventProcessorSettings>();
		private ServerEventReceiver _subscribedReceiver;

		public Dictionary<Guid, List<ScenarioAction>> EventHandlers { get; set; }

		/// <summary>The channel analyser's archive side for this channel (set by the real-time core).</summary>
		public object ArchiveConroller { get; set; }

		/// <summary>Whether the device's capabilities may be re-read (its driver says so).</summary>
		public bool IsUpdateCapabilitiesEnabled { get; set; }

		public RtPerformanceCounter RtChannelPerfomanceCounter { get; } = new RtPerformanceCounter();

		/// <summary>The queue of the channel analyser: the channel's events go into it as they come.</summary>
		public FrameQueue EngineEventQueue { get; private set; }

		/// <summary>
		/// Attaches the channel analyser's queue; from now on the channel's events (its event receiver)
		/// are delivered to its event queues.
		/// </summary>
		public void AttachEventQueue(FrameQueue eventQueue, FrameQueue freeQueue)
		{
			lock (_sync)
			{
				EngineEventQueue = eventQueue;
				var receiver = EventReceiver as ServerEventReceiver;
				if (receiver == null || receiver == _subscribedReceiver || receiver == _gatewayReceiver)
					return;
				if (_subscribedReceiver != null)
					_subscribedReceiver.EventGenerated -= DeliverEvent;
				_subscribedReceiver = receiver;
				receiver.EventGenerated += DeliverEvent;
			}
		}

		/// <summary>Attaches a client's event queue taking the given kinds of the channel's events.</summary>
		public void AttachEventQueue(Guid workerId, IDataQueue<CoreEvent> queue, ChannelEventTypes channelEventTypes)
		{
			if (queue == null)
				throw new ArgumentNullException(nameof(queue));
			var enqueue = queue.GetType().GetMethod("Enqueue", new[] { typeof(CoreEvent) });
			if (enqueue == null)
				throw new ArgumentException("The queue takes no events.", nameof(queue));
			lock (_sync)
			{
				_eventLinks[workerId] = new EventQueueLink(e => enqueue.Invoke(queue, new object[] { e }), channelEventTypes);
				_eventQueues[workerId] = queue;
			}
		}

		public bool IsAttachedToEvents(Guid workerId)
		{
			lock (_sync)
				return _eventLinks.ContainsKey(workerId) && _eventQueues.ContainsKey(workerId);
		}

		/// <summary>
		/// Gives an event of the channel to each attached queue that takes its kind; nothing while the
		/// channel's events are not processed. A queue detached by DetachEventQueue gets nothing.
		/// </summary>
		public void DeliverEvent(CoreEvent coreEvent)
		{
			List<EventQueueLink> links;
			lock (_sync)
			{
				if (!_processingEvents || _disposed)
					return;
				links = _eventLinks.Where(x => _eventQueues.ContainsKey(x.Key)).Select(x => x.Value).ToList();
			}
			RtChannelPerfomanceCounter.CountEvent();
			foreach (var link in links)
				if (link.Takes(coreEvent))
					link.Enqueue(coreEvent);
		}

		/// <summary>Drops the event processors that are no longer in the channel's list.</summary>
		public void DetachNotActiveEventProcessors(List<Guid> activeProcessors)
		{
			lock (_sync)
				foreach (var id in _eventProcessors.Keys.Where(id => activeProcessors == null || !activeProcessors.Contains(id)).ToList())
					_eventProcessors.Remove(id);
		}

		/// <summary>Attaches an event processor with its rule-engine and plug-in settings (replaces an earlier one).</summary>
		public void AttachEventProcessor(Guid processorId, EventProcessorSettings settings)
		{
			lock (_sync)
				_eventProcessors[processorId] = settings;
		}

		private class EventQueueLink
		{
			private readonly Action<CoreEvent> _enqueue;
			private readonly ChannelEventTypes _types;

			public EventQueueLink(Action<CoreEvent> enqueue, ChannelEventTypes types)
			{
				_enqueue = enqueue;
				_types = types;
			}

			/// <summary>Alarms need the Alarm kind, analytics events (alerts) the Analytics kind; any kind takes the rest.</summary>
			public bool Takes(CoreEvent coreEvent)
			{
				if (_types == ChannelEventTypes.None)
					return false;
				switch (coreEvent.EventCategory)
				{
					case EventCategories.Alarm:
						return (_types & ChannelEventTypes.Alarm) != 0;
					case EventCategories.Alerts:
						return (_types & ChannelEventTypes.Analytics) != 0;
					default:
						return true;
				}
			}

			public void Enqueue(CoreEvent coreEvent) => _enqueue(coreEvent);
		}
	}

	/// <summary>The kinds of a channel's events a client subscribes to.</summary>
	[Flags]
	public enum ChannelEventTypes
	{
		None = 0,
		Motion = 1,
		Alarm = 2,
		Recording = 4,
		Analytics = 8,
		All = Motion | Alarm | Recording | Analytics,
		/// <summary>Every kind (the name the smart-assistant relay subscribes with).</summary>
		AnyEvents = All
	}

	/// <summary>A client's subscription to the events of one channel.</summary>
	[Serializable]
	public class ChannelEventSubscription
	{
		public ChannelEventSubscription(Guid channelId, ChannelEventTypes channelEventTypes)
		{
			ChannelId = channelId;
			ChannelEventTypes = channelEventTypes;
		}

		public Guid ChannelId { get; }

		public ChannelEventTypes ChannelEventTypes { get; }

		public override string ToString() => ChannelId + " (" + ChannelEventTypes + ")";
	}

	/// <summary>The settings an event processor of a channel runs with: its rule-engine and plug-in configs.</summary>
	public class EventProcessorSettings
	{
		public object RuleEngOfflineConfig { get; set; }

		public object PluginOfflineConfig { get; set; }
	}

	/// <summary>The counts of a running channel: frames and events it delivered, since it was made.</summary>
	public class RtPerformanceCounter
	{
		private long _frames;
		private long _events;

		public long FramesCount => System.Threading.Interlocked.Read(ref _frames);

		public long EventsCount => System.Threading.Interlocked.Read(ref _events);

		public void CountFrame() => System.Threading.Interlocked.Increment(ref _frames);

		public void CountEvent() => System.Threading.Interlocked.Increment(ref _events);
	}
}
