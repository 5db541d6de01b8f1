using System;
using System.Collections.Generic;
using System.Linq;
using ColorTools;
using Gardalor.Config;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// A camera channel of the running server: its config (ChDef), the camera service and event
	/// receiver the real-time controller gives it, and the frame queues the server's workers attach
	/// to its streams, keyed by stream type and worker id. Receiving frames and processing events
	/// run while started; disposing stops both and drops every attached queue.
	/// </summary>
	public partial class RealTimeCameraChannel : IDisposable
	{
		private static volatile bool _eventProcessorsRunning;

		private readonly object _sync = new object();
		private readonly Dictionary<ChannelStreamTypes, Dictionary<Guid, IDataQueue<FrameRef>>> _frameQueues =
			new Dictionary<ChannelStreamTypes, Dictionary<Guid, IDataQueue<FrameRef>>>();
		private bool _receivingFrames;
		private bool _processingEvents;
		private bool _disposed;

		public RealTimeCameraChannel()
		{
			CreateTime = DateTime.UtcNow;
		}

		public RealTimeCameraChannel(SecChannel chDef) : this()
		{
			ChDef = chDef;
			ChannelId = chDef != null ? chDef.Id : Guid.Empty;
		}

		public SecChannel ChDef { get; set; }

		public Guid ChannelId { get; set; }

		public object EventReceiver { get; set; }

		/// <summary>The receiver of the channel's frame temperatures (thermal cameras), or null.</summary>
		public object FrameTemperatureReceiver { get; set; }

		public DateTime CreateTime { get; }

		public static void RunEventProcessorsThreads()
		{
			_eventProcessorsRunning = true;
		}

		public bool IsAttachedToFrames(ChannelStreamTypes streamType, Guid workerId)
		{
			lock (_sync)
				return _frameQueues.TryGetValue(streamType, out var queues) && queues.ContainsKey(workerId);
		}

		/// <summary>
		/// Attaches the worker's queue to the stream; a queue already attached by the worker to that
		/// stream is replaced.
		/// </summary>
		public void AttachFrameQueue(ChannelStreamTypes streamType, Guid workerId, IDataQueue<FrameRef> queue)
		{
			if (queue == null)
				throw new ArgumentNullException(nameof(queue));
			lock (_sync)
			{
				if (_disposed)
					throw new ObjectDisposedException(nameof(RealTimeCameraChannel));
				if (!_frameQueues.TryGetValue(streamType, out var queues))
					_frameQueues[streamType] = queues = new Dictionary<Guid, IDataQueue<FrameRef>>();
				queues[workerId] = queue;
				NoteFrameQueueAttached(streamType, workerId, true);
				if (_autoStartOff.Contains(streamType))
					return;
			}
			OpenStream(streamType);
		}

		public void DetachFrameQueue(ChannelStreamTypes streamType, Guid workerId)
		{
			lock (_sync)
			{
				if (_frameQueues.TryGetValue(streamType, out var queues) && queues.Remove(workerId) && queues.Count == 0)
					_frameQueues.Remove(streamType);
				NoteFrameQueueAttached(streamType, workerId, false);
			}
		}

		/// <summary>Detaches every stream the worker is attached to.</summary>
		public void FullDetachFrameQueue(Guid workerId)
		{
			lock (_sync)
			{
				foreach (var streamType in _frameQueues.Keys.ToList())
					DetachFrameQueue(streamType, workerId);
			}
		}

		public void FullStartReceivingFrames()
		{
			lock (_sync)
			{
				if (_disposed)
					throw new ObjectDisposedException(nameof(RealTimeCameraChannel));
				_receivingFrames = true;
			}
			OpenAttachedStreams();
		}

		public void FullStopReceivingFrames()
		{
			lock (_sync)
				_receivingFrames = false;
			CloseAllStreams();
		}

		public void StartEventsProcessing()
		{
			lock (_sync)
			{
				if (_disposed)
					throw new ObjectDisposedException(nameof(RealTimeCameraChannel));
				_processingEvents = true;
			}
		}

		public void StopEventsProcessing()
		{
			lock (_sync)
				_processingEvents = false;
		}

		public void Dispose()
		{
			CloseAllStreams();
			lock (_sync)
			{
				_disposed = true;
				_receivingFrames = false;
				_processingEvents = false;
				_frameQueues.Clear();
			}
		}
	}
}
