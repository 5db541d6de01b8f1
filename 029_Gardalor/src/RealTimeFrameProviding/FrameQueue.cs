using System;
using System.Collections.Generic;
using System.Threading;
using ColorTools;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// A bounded queue of a channel's frames between the camera side (Enqueue) and a worker of the
	/// server (archive, decoding for analysis): when full, the oldest frame is dropped. Dequeue waits
	/// up to its timeout and gives null when nothing came.
	/// </summary>
	public class FrameQueue : IDataQueue<FrameRef>
	{
		private readonly Queue<FrameRef> _items = new Queue<FrameRef>();
		private readonly ManualResetEvent _hasData = new ManualResetEvent(false);
		private readonly int _maxCount;
		private SynchronizationContext _notifyContext;
		private SendOrPostCallback _notify;
		private bool _disposed;

		public FrameQueue(int maxCount)
		{
			_maxCount = maxCount;
		}

		public int Count
		{
			get { lock (_items) return _items.Count; }
		}

		/// <summary>Frames dropped because the queue was full.</summary>
		public long DroppedCount { get; private set; }

		public string GroupName { get; set; }

		public bool IsClientServerQueue { get; set; }

		public bool HasData => Count > 0;

		public void Enqueue(FrameRef frame)
		{
			SendOrPostCallback notify;
			SynchronizationContext context;
			lock (_items)
			{
				if (_disposed)
					return;
				if (_items.Count >= _maxCount)
				{
					_items.Dequeue();
					DroppedCount++;
				}
				_items.Enqueue(frame);
				_hasData.Set();
				notify = _notify;
				context = _notifyContext;
			}
			if (notify == null)
				return;
			if (context != null)
				context.Post(notify, this);
			else
				notify(this);
		}

		public FrameRef Dequeue() => Dequeue(0);

		public FrameRef Dequeue(int timeout)
		{
			if (!_hasData.WaitOne(Math.Max(timeout, 0)))
				return null;
			lock (_items)
			{
				if (_items.Count == 0)
					return null;
				var frame = _items.Dequeue();
				if (_items.Count == 0)
					_hasData.Reset();
				return frame;
			}
		}

		public FrameRef Dequeue(out WaitHandle handle)
		{
			handle = _hasData;
			return Dequeue(0);
		}

		public List<FrameRef> DequeueAll() => DequeueAll(0);

		public List<FrameRef> DequeueAll(int timeout)
		{
			var all = new List<FrameRef>();
			if (!_hasData.WaitOne(Math.Max(timeout, 0)))
				return all;
			lock (_items)
			{
				all.AddRange(_items);
				_items.Clear();
				_hasData.Reset();
			}
			return all;
		}

		public List<FrameRef> DequeueAll(out WaitHandle handle)
		{
			handle = _hasData;
			return DequeueAll(0);
		}

		public void SetNotifyData(SynchronizationContext syncc, SendOrPostCallback notifyMethod, bool checkState)
		{
			lock (_items)
			{
				_notifyContext = syncc;
				_notify = notifyMethod;
			}
		}

		public WaitHandle GetWaitHandle() => _hasData;

		public void Dispose()
		{
			lock (_items)
			{
				_disposed = true;
				_items.Clear();
				_hasData.Reset();
			}
		}
	}
}
