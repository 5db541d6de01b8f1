using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ColorTools;
using Gardalor.Frames;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// The channel's frames from its camera service: a stream is opened on the camera when it is
	/// started, or when a queue is attached to it while its auto-start is on; each frame of an open
	/// stream goes, as a FrameRef of the channel, into every queue attached to that stream. A queue
	/// attached with a free-frames queue gets a frame only for an item it takes from that queue (the
	/// consumer puts it back when done); with none there the frame is dropped for it.
	/// </summary>
	public partial class RealTimeCameraChannel
	{
		private static readonly Dictionary<Type, Action<object, FrameRef>> _writers = new Dictionary<Type, Action<object, FrameRef>>();

		private readonly Dictionary<ChannelStreamTypes, List<QueueLink>> _queuePairs = new Dictionary<ChannelStreamTypes, List<QueueLink>>();
		private readonly HashSet<ChannelStreamTypes> _autoStartOff = new HashSet<ChannelStreamTypes>();
		private readonly HashSet<ChannelStreamTypes> _openStreams = new HashSet<ChannelStreamTypes>();
		private readonly Dictionary<ChannelStreamTypes, FrameSequence> _sequences = new Dictionary<ChannelStreamTypes, FrameSequence>();
		private ICameraService _cameraService;
		private object _otherCameraService;

		/// <summary>Frames dropped because a queue's free-frames queue had no item.</summary>
		public long DroppedFrames { get; private set; }

		/// <summary>
		/// Attaches a queue pair to the stream: frames go into framesQueue, each for an item taken from
		/// freeFramesQueue (null: no limit). Starts the stream when its auto-start is on.
		/// </summary>
		public void AttachFrameQueue(ChannelStreamTypes streamType, IDataQueue<FrameRef> framesQueue, IDataQueue<FrameRef> freeFramesQueue)
		{
			if (framesQueue == null)
				throw new ArgumentNullException(nameof(framesQueue));
			AttachFrameQueue(streamType, new QueueLink(framesQueue, f => Write(framesQueue, f),
				() => freeFramesQueue == null || freeFramesQueue.Dequeue(0) != null));
		}

		private void AttachFrameQueue(ChannelStreamTypes streamType, QueueLink link)
		{
			bool start;
			lock (_sync)
			{
				if (_disposed)
					throw new ObjectDisposedException(nameof(RealTimeCameraChannel));
				if (!_queuePairs.TryGetValue(streamType, out var pairs))
					_queuePairs[streamType] = pairs = new List<QueueLink>();
				pairs.RemoveAll(p => p.Queue == link.Queue);
				pairs.Add(link);
				start = !_autoStartOff.Contains(streamType);
			}
			if (start)
				OpenStream(streamType);
		}

		/// <summary>Auto-start on: the stream opens now if queues are attached to it, and later when one is.</summary>
		public void EnableAutoStart(ChannelStreamTypes streamType)
		{
			bool start;
			lock (_sync)
			{
				_autoStartOff.Remove(streamType);
				start = HasQueues(streamType);
			}
			if (start)
				OpenStream(streamType);
		}

		/// <summary>Auto-start off: attaching a queue no longer opens the stream (an open one stays open).</summary>
		public void DisableAutoStart(ChannelStreamTypes streamType)
		{
			lock (_sync)
				_autoStartOff.Add(streamType);
		}

		/// <summary>Opens the stream on the camera now.</summary>
		public void StartReceivingFrames(ChannelStreamTypes streamType)
		{
			OpenStream(streamType);
		}

		/// <summary>Turns a stream type off: the queues attached to it are dropped and the stream closed.</summary>
		public void DisableStreamType(ChannelStreamTypes streamType)
		{
			lock (_sync)
			{
				_disabledStreamTypes.Add(streamType);
				_frameQueues.Remove(streamType);
				_queuePairs.Remove(streamType);
			}
			CloseStream(streamType);
		}

		/// <summary>
		/// The channel's camera service; its streams and frames are used when it is an ICameraService
		/// (a gateway's proxy service is only kept).
		/// </summary>
		public object CameraService
		{
			get => (object)_cameraService ?? _otherCameraService;
			set
			{
				lock (_sync)
				{
					if (_cameraService != null)
						_cameraService.FrameReceived -= OnCameraFrame;
					_cameraService = value as ICameraService;
					_otherCameraService = _cameraService == null ? value : null;
					if (_cameraService != null)
						_cameraService.FrameReceived += OnCameraFrame;
				}
			}
		}

		/// <summary>Opens every stream with queues attached.</summary>
		private void OpenAttachedStreams()
		{
			List<ChannelStreamTypes> types;
			lock (_sync)
				types = _frameQueues.Keys.Concat(_queuePairs.Keys).Distinct().ToList();
			foreach (var streamType in types)
				OpenStream(streamType);
		}

		private void CloseAllStreams()
		{
			List<ChannelStreamTypes> types;
			lock (_sync)
				types = _openStreams.ToList();
			foreach (var streamType in types)
				CloseStream(streamType);
		}

		private bool HasQueues(ChannelStreamTypes streamType)
		{
			return _queuePairs.ContainsKey(streamType) || _frameQueues.ContainsKey(streamType);
		}

		private void OpenStream(ChannelStreamTypes streamType)
		{
			ICameraService camera;
			lock (_sync)
			{
				if (_disposed || _cameraService == null || _disabledStreamTypes.Contains(streamType) || !_openStreams.Add(streamType))
					return;
				camera = _cameraService;
				_sequences[streamType] = new FrameSequence();
				State.SetStreamState(streamType, StreamState.Transition);
			}
			try
			{
				camera.StartStream(streamType);
			}
			catch
			{
				lock (_sync)
					_openStreams.Remove(streamType);
				State.SetStreamState(streamType, StreamState.Stopped);
				throw;
			}
		}

		private void CloseStream(ChannelStreamTypes streamType)
		{
			ICameraService camera;
			lock (_sync)
			{
				if (!_openStreams.Remove(streamType))
					return;
				camera = _cameraService;
				_sequences.Remove(streamType);
			}
			camera?.StopStream(streamType);
			State.SetStreamState(streamType, StreamState.Stopped);
		}

		/// <summary>
		/// A camera frame: numbered in its stream's sequence (a dependent frame carries the frames since
		/// the last key frame) and written into the stream's queues.
		/// </summary>
		private void OnCameraFrame(ChannelStreamTypes streamType, RawFrame frame)
		{
			FrameRef frameRef;
			List<QueueLink> pairs;
			List<IDataQueue<FrameRef>> workerQueues;
			lock (_sync)
			{
				if (_disposed || frame == null || !_openStreams.Contains(streamType) || !_sequences.TryGetValue(streamType, out var sequence))
					return;
				var withDepends = sequence.Add(RawFrameWrapper.CreateFromRawFrame(frame));
				if (withDepends == null)
					return;
				frameRef = new FrameRef(withDepends, ChannelId);
				pairs = _queuePairs.TryGetValue(streamType, out var p) ? p.ToList() : null;
				workerQueues = _frameQueues.TryGetValue(streamType, out var w) ? w.Values.ToList() : null;
			}
			State.SetStreamState(streamType, StreamState.Running);
			if (pairs != null)
			{
				foreach (var pair in pairs)
				{
					if (!pair.TakeFree())
					{
						lock (_sync)
							DroppedFrames++;
						continue;
					}
					pair.Write(frameRef);
				}
			}
			if (workerQueues != null)
			{
				foreach (var queue in workerQueues)
					Write(queue, frameRef);
			}
		}

		/// <summary>Writes through the queue's own Enqueue(FrameRef) (FrameQueue, or the data queues of ColorTools).</summary>
		private static void Write(IDataQueue<FrameRef> queue, FrameRef frameRef)
		{
			if (queue is FrameQueue frameQueue)
			{
				frameQueue.Enqueue(frameRef);
				return;
			}
			Action<object, FrameRef> writer;
			lock (_writers)
			{
				var type = queue.GetType();
				if (!_writers.TryGetValue(type, out writer))
				{
					MethodInfo enqueue = type.GetMethod("Enqueue", new[] { typeof(FrameRef) })
						?? throw new NotSupportedException($"Queue {type} has no Enqueue(FrameRef)");
					_writers[type] = writer = (q, f) => enqueue.Invoke(q, new object[] { f });
				}
			}
			writer(queue, frameRef);
		}

		/// <summary>A queue attached with its free-frames queue: how a frame is written and a free item taken.</summary>
		private sealed class QueueLink
		{
			public QueueLink(object queue, Action<FrameRef> write, Func<bool> takeFree)
			{
				Queue = queue;
				Write = write;
				TakeFree = takeFree;
			}

			public object Queue { get; }

			public Action<FrameRef> Write { get; }

			public Func<bool> TakeFree { get; }
		}

		/// <summary>The frames of one open stream: one sequence id, numbered in order.</summary>
		private sealed class FrameSequence
		{
			private readonly Guid _seqId = Guid.NewGuid();
			private readonly List<RawFrameWrapper> _sinceKey = new List<RawFrameWrapper>();
			private long _next;

			/// <summary>The frame with its dependencies; null for a dependent frame before the first key frame.</summary>
			public RawFrameWrapper[] Add(RawFrameWrapper wrapper)
			{
				if (wrapper.IsDependentFrame() && _sinceKey.Count == 0)
					return null;
				wrapper.Id = new FrameId { SeqId = _seqId, NumInSeq = _next++ };
				wrapper.ReceivedTime = DateTime.UtcNow;
				if (wrapper.IsDependentFrame())
				{
					wrapper.PrevFrameId = _sinceKey[_sinceKey.Count - 1].Id;
					wrapper.DependenciesCount = _sinceKey.Count;
				}
				else
				{
					_sinceKey.Clear();
				}
				_sinceKey.Add(wrapper);
				return _sinceKey.ToArray();
			}
		}
	}
}
