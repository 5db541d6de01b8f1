using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Imaging
{
	/// <summary>
	/// A streamed HTTP answer: parts are written to the client's stream in order, each flushed as
	/// it goes out. Write (and TryWrite) return false once the client is gone.
	/// </summary>
	public interface IResponseStream : IDisposable
	{
		bool Write(byte[] buffer, int offset, int count, bool flush);
		bool TryWrite(byte[] buffer, int offset, int count, bool flush);
	}

	/// <summary>
	/// Makes the response streams of the streaming processors.
	/// </summary>
	public class ResponseStreamFactory
	{
		/// <summary>
		/// maxQueuedParts parts may wait for a slow client; a part that finds the queue full waits
		/// up to waitMs for room and is dropped after that (0: it waits for room without limit, until
		/// the client is gone: a stream that can lose no part, as FLV's header and tags).
		/// </summary>
		public IResponseStream CreateStream(Stream output, int maxQueuedParts, int waitMs)
		{
			return new QueuedResponseStream(output, maxQueuedParts, waitMs);
		}

		private sealed class QueuedResponseStream : IResponseStream
		{
			private readonly Stream _output;
			private readonly int _maxQueuedParts;
			private readonly int _waitMs;
			private readonly Queue<byte[]> _parts = new Queue<byte[]>();
			private readonly Thread _writer;
			private bool _failed;
			private bool _closed;

			public QueuedResponseStream(Stream output, int maxQueuedParts, int waitMs)
			{
				_output = output ?? throw new ArgumentNullException(nameof(output));
				_maxQueuedParts = Math.Max(1, maxQueuedParts);
				_waitMs = Math.Max(0, waitMs);
				_writer = new Thread(WriteParts) { IsBackground = true, Name = "ResponseStream" };
				_writer.Start();
			}

			public bool Write(byte[] buffer, int offset, int count, bool flush)
			{
				var part = new byte[count];
				Buffer.BlockCopy(buffer, offset, part, 0, count);
				lock (_parts)
				{
					if (_failed || _closed)
						return false;
					var deadline = Environment.TickCount + _waitMs;
					while (_parts.Count >= _maxQueuedParts && !_failed)
					{
						if (_waitMs == 0)
						{
							Monitor.Wait(_parts);
							continue;
						}
						var left = deadline - Environment.TickCount;
						if (left <= 0)
							return true;
						Monitor.Wait(_parts, left);
					}
					if (_failed)
						return false;
					_parts.Enqueue(part);
					Monitor.PulseAll(_parts);
					return true;
				}
			}

			public bool TryWrite(byte[] buffer, int offset, int count, bool flush)
			{
				return Write(buffer, offset, count, flush);
			}

			private void WriteParts()
			{
				while (true)
				{
					byte[] part;
					lock (_parts)
					{
						while (_parts.Count == 0 && !_closed)
							Monitor.Wait(_parts);
						if (_parts.Count == 0)
							return;
						part = _parts.Dequeue();
						Monitor.PulseAll(_parts);
					}

					try
					{
						_output.Write(part, 0, part.Length);
						_output.Flush();
					}
					catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException || exception is InvalidOperationException)
					{
						lock (_parts)
						{
							_failed = true;
							_parts.Clear();
							Monitor.PulseAll(_parts);
						}
						return;
					}
				}
			}

			/// <summary>Waits until the queued parts are written (or the client is gone).</summary>
			public void Dispose()
			{
				lock (_parts)
				{
					_closed = true;
					Monitor.PulseAll(_parts);
				}
				_writer.Join();
			}
		}
	}
}
