/*
 * Writes byte buffers to a stream asynchronously while capping how many writes are outstanding.
 * Each send registers a PendingWrite and starts BeginWrite. It then blocks on a manual-reset
 * event, which closes when the in-flight count reaches the window size and reopens as
 * OnWriteComplete handles completions. Any write or completion error latches a failed flag, after
 * which every send returns false. Dispose waits for the pending list to drain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Gardalor.Util;
using PluginTools;
using PluginContracts;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class WindowedStreamWriter: StreamWriterBase, IErrorLogger
    {
        private static readonly Logger Log;

        /// <summary>
        /// Used both as the per-send wait for the window to reopen and as the drain limit in
        /// Dispose. Only a positive constructor argument replaces it.
        /// </summary>
        private readonly int _timeout = 15000;
        private readonly Stream _stream;
        /// <summary>
        /// Starts signaled so early sends return without blocking.
        /// </summary>
        private readonly ManualResetEvent _windowEvent = new ManualResetEvent(true);
        /// <summary>
        /// Also serves as the lock guarding _inFlight and changes to the event.
        /// </summary>
        private readonly List<PendingWrite> _pending = new List<PendingWrite>();

        private readonly int _windowSize;
        /// <summary>
        /// Volatile so sending threads see a failure set on a completion thread.
        /// </summary>
        private volatile bool _failed;
        private volatile int _inFlight;

        static WindowedStreamWriter()
        {
            Log = AppLog.P5eRGA8CXg(nameof(WindowedStreamWriter));
        }

        public WindowedStreamWriter(Stream stream, int windowSize = 5, int timeout = 0)
        {
            _stream = stream;
            _windowSize = windowSize;
            if (timeout > 0)
                _timeout = timeout;
        }

        /// <summary>
        /// Releases the frame's buffer and drops its entry before EndWrite, so both happen even if
        /// EndWrite throws. It then decrements the in-flight count and reopens the window. The
        /// outer catch keeps exceptions out of the completion thread.
        /// </summary>
        private void OnWriteComplete(IAsyncResult result)
        {
            try
            {
                lock (_pending)
                {
                    var pendingWrite = (PendingWrite) result.AsyncState;
                    pendingWrite.GetBuffer()?.Release(1);
                    _pending.Remove(pendingWrite);
                }

                try
                {
                    _stream.EndWrite(result);
                }
                catch (System.Net.HttpListenerException)
                {
                    _failed = true;
                }
                catch (NullReferenceException)
                {
                    _failed = true;
                }
                catch (IOException)
                {
                    _failed = true;
                }
                catch (Exception ex)
                {
                    _failed = true;
                    LogHelper.LogException(this, ex, "WriteComplete Error transmitting frames.Perhaps the connection occurred.");
                }

                // WriteInternal always passes a non-null PendingWrite as state, so every
                // completion reaches this decrement.
                if (result.AsyncState != null)
                    lock (_pending)
                    {
                        _inFlight--;
                        _windowEvent.Set();
                    }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(this, ex, "WriteComplete Error transmitting frames.Perhaps the connection occurred.");
            }
        }

        public override bool Send(IBufferSegment<byte> segment)
        {
            // The cast throws for any segment that is not a WriteFrame, before WriteInternal's
            // handlers run. The frame is kept so its buffer can be released on completion.
            var pendingWrite = new PendingWrite(Guid.NewGuid(), (WriteFrame) segment);
            return WriteInternal(segment.GetData(), segment.GetOffset(), segment.GetCount(), false, pendingWrite);
        }

        /// <summary>
        /// With copy true, the range goes into a new array so the caller may reuse its buffer at
        /// once. Otherwise the buffer must stay unchanged until the write completes.
        /// </summary>
        public override bool Send(byte[] buffer, int offset, int count, bool copy = false)
        {
            var pendingWrite = new PendingWrite(Guid.NewGuid());
            return WriteInternal(buffer, offset, count, copy, pendingWrite);
        }

        private bool WriteInternal(byte[] buffer, int offset, int count, bool copy, PendingWrite pendingWrite)
        {
            try
            {
                lock (_pending)
                {
                    _inFlight++;
                    // Example with windowSize 5: the fifth outstanding send raises _inFlight to 5
                    // and closes the event. That send then waits until a completion sets it again.
                    if (_inFlight >= _windowSize)
                        _windowEvent.Reset();
                    _pending.Add(pendingWrite);

                    // Bytes are counted before BeginWrite is attempted.
                    CountBytesSent(count);
                    if (copy)
                    {
                        var buffet = new byte[count];
                        Buffer.BlockCopy(buffer, offset, buffet, 0, count);
                        _stream.BeginWrite(buffet, 0, count, OnWriteComplete, pendingWrite);
                    }
                    else
                        _stream.BeginWrite(buffer, offset, count, OnWriteComplete, pendingWrite);
                }
            }
            catch (System.Net.HttpListenerException)
            {
                // BeginWrite threw synchronously, so no completion will run for this entry; the
                // registration is undone here instead.
                lock (_pending)
                {
                    _failed = true;
                    _pending.Remove(pendingWrite);
                    _inFlight--;
                }
            }
            catch (NullReferenceException)
            {
                lock (_pending)
                {
                    _failed = true;
                    _pending.Remove(pendingWrite);
                    _inFlight--;
                }
            }
            catch (Exception ex)
            {
                lock (_pending)
                {
                    _failed = true;
                    _pending.Remove(pendingWrite);
                    _inFlight--;
                }

                LogHelper.LogException(this, ex, "Write Error transmitting frames.Perhaps the connection occurred.");
            }

            // Returns false at once after any failure. Otherwise it blocks up to _timeout for the
            // window to open and returns false on timeout. When the window is not full, the event
            // is already set and the wait returns immediately.
            return !_failed && _windowEvent.WaitOne(_timeout);
        }

        /// <summary>
        /// Polls the pending count with a sleep of 10 between checks. It stops when the list is
        /// empty, the deadline passes or 12000 polls have run. It then clears the list whatever
        /// remains.
        /// </summary>
        private void WaitForPending(double timeoutMs)
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            int count;

            var iterations = 0;
            do
            {
                lock (_pending)
                {
                    count = _pending.Count;
                }

                if (count > 0)
                {
                    ThreadUtils.SleepSmart(10);
                    iterations++;
                }
            } while (count > 0 && DateTime.UtcNow < deadline && iterations < 12000);

            lock (_pending)
            {
                _pending.Clear();
            }
        }

        public override void Dispose()
        {
            // Disposing only drains pending writes; the stream itself is not closed here.
            WaitForPending(_timeout);
        }

        public Logger LoggerInstance => Log;

        public string GetFormattedLogStr(string message)
        {
            // Returns the message unchanged, so this writer's log lines get no extra formatting.
            return message;
        }


        /// <summary>
        /// Identifies a single write in the pending list, where Remove finds it by reference. The
        /// buffer is null for raw-array sends, which is why the completion uses a null-conditional
        /// Release.
        /// </summary>
        private class PendingWrite
        {
            private readonly Guid _id;
            private readonly WriteFrame _buffer;

            public Guid GetId()
            {
                return _id;
            }

            public WriteFrame GetBuffer()
            {
                return _buffer;
            }

            public PendingWrite(Guid id) : this(id, null)
            {
            }

            public PendingWrite(Guid id, WriteFrame buffer)
            {
                _id = id;
                _buffer = buffer;
            }
        }
    }
}
