using System;
using System.Threading;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Utils;

namespace CydaTra
{
    /// <summary>
    /// Holds a channel's video frames for the buffering time and hands them on in order, spaced
    /// by the measured frame interval, from its own thread (TimeBufferingQueue does the timing).
    /// </summary>
    public class FrameBuffer
    {
        private const int DefaultFps = 30;
        private readonly TimeBufferingQueue<FrameInfo> _queue;
        private readonly object _lockObject = new object();
        private StreamActiveStatus _status = new StreamActiveStatus();

        public event Action<FrameInfo> OnFrameBuffered;

        public FrameBuffer(int bufferSizeMs)
        {
            _queue = new TimeBufferingQueue<FrameInfo>(DateTime.UtcNow, Math.Max(5, bufferSizeMs * DefaultFps / 1000), bufferSizeMs);
        }

        public void Add(FrameInfo frame)
        {
            _queue.Enqueue(DateTime.UtcNow, frame);
        }

        public void Clear()
        {
            _queue.Clear();
        }

        /// <summary>
        /// Starts the hand-on thread; does nothing while it runs.
        /// </summary>
        public void Start(string name)
        {
            lock (_lockObject)
            {
                if (_status.StreamActive)
                    return;
                _status = new StreamActiveStatus { StreamActive = true, ThreadName = "FrameBuffer " + name };
                new Thread(Work) { IsBackground = true, Name = _status.ThreadName }.Start(_status);
            }
        }

        public void Stop()
        {
            lock (_lockObject)
            {
                _status.StreamActive = false;
            }
            _queue.Clear();
        }

        private void Work(object state)
        {
            var status = (StreamActiveStatus)state;
            while (status.StreamActive)
            {
                try
                {
                    var now = DateTime.UtcNow;
                    var frame = _queue.HasData(now) ? _queue.Dequeue(now) : null;
                    if (frame == null)
                    {
                        Thread.Sleep(5);
                        continue;
                    }
                    var handler = OnFrameBuffered;
                    if (handler != null)
                        handler(frame);
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
            }
        }
    }
}
