using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;

namespace AppServices
{
    /// <summary>
    /// One playback's frames as the receiver hands them on: a batch of video or sound frames of the
    /// session with the link of the last one, or the end of the archive (no frames; IsEnd when the
    /// archive said so).
    /// </summary>
    public class ArchiveFrame : IDisposable
    {
        public ArchiveFrame(Guid sessionId, FrameTypes frameType, FrameRef frames = null, FrameLink lastLink = null, bool isEnd = false)
        {
            SessionId = sessionId;
            FrameType = frameType;
            Frames = frames;
            LastLink = lastLink;
            IsEnd = isEnd;
        }

        public Guid SessionId { get; }

        public FrameTypes FrameType { get; }

        public FrameRef Frames { get; }

        public FrameLink LastLink { get; }

        public bool IsEnd { get; }

        /// <summary>The frames are plain objects here; the one sent keeps them.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Where a playback's frames go (the player reads them): up to its capacity at a time; the
    /// receiver waits while it is full and completes it when the playback ends.
    /// </summary>
    public class FrameSender
    {
        private readonly Queue<ArchiveFrame> _frames = new Queue<ArchiveFrame>();
        private readonly int _capacity;

        public FrameSender(int capacity)
        {
            _capacity = capacity;
        }

        /// <summary>Set when the playback ended: true when the receiver ran to its end.</summary>
        public bool? Completed { get; private set; }

        public void Send(ArchiveFrame frame)
        {
            lock (_frames)
            {
                _frames.Enqueue(frame);
                Monitor.PulseAll(_frames);
            }
        }

        public bool CanAcceptFrames()
        {
            lock (_frames)
                return _frames.Count < _capacity;
        }

        public void Complete(bool finished)
        {
            lock (_frames)
            {
                Completed = finished;
                Monitor.PulseAll(_frames);
            }
        }

        /// <summary>The next frame batch (the player's side); null when none came within the time or the playback completed without more.</summary>
        public ArchiveFrame Take(int timeoutMs)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (_frames)
            {
                while (_frames.Count == 0 && Completed == null)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_frames, left))
                        break;
                }
                return _frames.Count > 0 ? _frames.Dequeue() : null;
            }
        }
    }

    /// <summary>
    /// A playback's receiver: it runs ReceiveArchive on its own thread with the playback's parameters,
    /// handing frames to its sender, until the archive ends or it is stopped.
    /// </summary>
    public abstract class ArchiveFramesReceiverBase
    {
        private readonly ArchiveFramesReceiverParams _receiverParams;
        private ThreadWrapper _thread;
        private volatile bool _stopped;

        protected ArchiveFramesReceiverBase(ArchiveFramesReceiverParams receiverParams, FrameSender sender, int bufferSize)
        {
            _receiverParams = receiverParams;
            Sender = sender;
            BufferSize = bufferSize;
        }

        /// <summary>How long the receiver waits while its sender is full (ms).</summary>
        protected const int IdleSleepInterval = 10;

        protected FrameSender Sender { get; }

        /// <summary>The most video frames the server keeps ready for this playback.</summary>
        protected int BufferSize { get; }

        protected bool IsStopped => _stopped;

        public virtual void Start()
        {
            _thread = ThreadWrapper.RunWithParameter(_receiverParams, ReceiveArchive, "ArchiveFramesReceiver");
        }

        public virtual void Stop()
        {
            _stopped = true;
            _thread?.Stop();
        }

        protected abstract void ReceiveArchive(ThreadArgs threadArgs);
    }
}
