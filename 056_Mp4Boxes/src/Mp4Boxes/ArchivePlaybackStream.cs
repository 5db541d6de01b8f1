/*
 * Plays back a recorded archive over RTSP and stamps each received video frame with its wall-clock
 * time. A cursor supplies the fragment list, start position and end time through the subclass's
 * LoadFragments. At connect time these values are copied into fields, and the transport factories
 * read them. Each frame's RTP timestamp becomes a millisecond offset from PlaybackStart. That
 * offset moves CurrentIndex through the fragments and decides when playback must stop at the
 * archive end.
 */
namespace Mp4Boxes
{
    public abstract class ArchivePlaybackStream : RtspSubStreamBase
    {
        protected readonly ArchivePlaybackCursor<Gardalor.IpDevices.Storage.Archive.ArchiveFragment> Cursor;
        protected System.DateTime PlaybackStart;
        protected System.DateTime ArchiveEnd;
        protected System.DateTime CurrentTime;
        protected string Scale;
        protected int CurrentIndex;
        protected double PlaybackOffset;
        protected System.Collections.Generic.List<Gardalor.IpDevices.Storage.Archive.ArchiveFragment> Fragments;
        protected readonly Gardalor.RealTimeFrameProviding.ArchiveSubStreamParameters SubStreamParameters;
        protected System.TimeSpan Tolerance;

        protected abstract System.Collections.Generic.List<Gardalor.IpDevices.Storage.Archive.ArchiveFragment> LoadFragments(System.DateTime from, System.DateTime to);

        protected abstract System.TimeSpan GetTolerance();

        protected abstract string GetScale();

        protected ArchivePlaybackStream(Gardalor.RealTimeFrameProviding.ConnectionParameters connectionParameters, Gardalor.RealTimeFrameProviding.ArchiveSubStreamParameters subStreamParameters) : base(connectionParameters, subStreamParameters) 
        {
            SubStreamParameters = subStreamParameters;
            // The cursor loads fragments through the subclass's LoadFragments, passed here as a
            // delegate.
            Cursor = new ArchivePlaybackCursor<Gardalor.IpDevices.Storage.Archive.ArchiveFragment>(subStreamParameters, LoadFragments);
        }

        protected override bool _ConnectRoutine(System.Threading.CancellationToken cancellationToken) 
        {
            // CreateTcpTransport and CreateHttpTransport read PlaybackStart, ArchiveEnd and Scale,
            // so these must be set before the base connect routine runs.
            InitializePlayback();
            return ConnectBase(cancellationToken);
        }

        protected virtual void InitializePlayback() 
        {
            CurrentIndex = 0;
            Scale = GetScale();
            PlaybackStart = Cursor.Position;
            ArchiveEnd = Cursor.EndTime;
            Fragments = Cursor.Fragments;
            Tolerance = GetTolerance();
            // Must run after PlaybackStart and Fragments are assigned, because it compares against
            // both.
            SkipPassedFragments();
            CurrentTime = PlaybackStart;
        }

        protected bool ConnectBase(System.Threading.CancellationToken cancellationToken) => base._ConnectRoutine(cancellationToken);

        protected override void OnVideoFrame(ByteBuffer data, bool marker, double timestamp) 
        {
            // Stored before forwarding so that HandleVideoFrame can read it as the offset from
            // PlaybackStart.
            PlaybackOffset = timestamp;
            base.OnVideoFrame(data, marker, timestamp);
        }

        protected override System.Action<Gardalor.Frames.Video.RawVideoFrame> GetVideoFrameHandler() => HandleVideoFrame;

        protected virtual void HandleVideoFrame(Gardalor.Frames.Video.RawVideoFrame frame) 
        {
            // The timestamp is taken as milliseconds: a start of 10:00:00 and an offset of 1500
            // give 10:00:01.5.
            CurrentTime = PlaybackStart.AddMilliseconds(PlaybackOffset);
            frame.TimeStamp = CurrentTime;
            PublishPrimaryFrame(frame);
            // The frame is published first, so the last frame before the end still goes out before
            // the stop request.
            if (IsArchiveEndReached())
            {
                rtspConnection.StopRequested = true;
                return;
            }
            var fragment = GetFragmentAt(CurrentIndex);
            // Stays on the fragment until the time passes its end by more than Tolerance. With an
            // end of 10:05:00 and a 2 s tolerance, 10:05:01 stays and 10:05:03 advances.
            if (CurrentTime.Add(-Tolerance) <= fragment.EndTime) return;
            AdvanceFragment(fragment);
        }

        /// <summary>
        /// The index is clamped to the list, so stepping past the last fragment returns the last
        /// one again.
        /// </summary>
        protected Gardalor.IpDevices.Storage.Archive.ArchiveFragment GetFragmentAt(int index) => Fragments[MathUtils.Clamp(index, 0, Fragments.Count - 1)];

        /// <summary>
        /// Counts every fragment that ends before PlaybackStart. Ends at 10:00, 10:05 and 10:10
        /// with a start of 10:07 give CurrentIndex 2.
        /// </summary>
        protected void SkipPassedFragments()
        {
            foreach (var fragment in Fragments)
                if (fragment.EndTime < PlaybackStart)
                    CurrentIndex++;
        }

        protected virtual void ThrowEndOfArchive() => throw new Basic.Exceptions.EndOfArchiveException("No fragments for playback");

        protected override void _ReceiveFrames(System.Threading.CancellationToken cancellationToken) 
        {
            base._ReceiveFrames(cancellationToken);
            // Reached whenever frame reception returns, so a normal finish also ends in an
            // EndOfArchiveException.
            ThrowEndOfArchive();
        }

        protected override RtspConnectionBase CreateTcpTransport(RtspConnectionSettings settings) => new RangedPlayRequest(settings, ClientFactory, PlaybackStart, ArchiveEnd, Scale);

        protected override RtspConnectionBase CreateHttpTransport(RtspConnectionSettings settings) => new RtspPlayRequest(settings, PlaybackStart, ArchiveEnd, Scale);
        
        /// <summary>
        /// On the last fragment near its end, the cursor is re-read, and stopping happens only if
        /// the refreshed list and end time still say so.
        /// </summary>
        private bool IsArchiveEndReached()
        {
            if (!IsAtLastFragmentEnd()) return false;
            Cursor.UpdatePosition();
            Fragments = Cursor.Fragments;
            ArchiveEnd = Cursor.EndTime;
            if (!IsAtLastFragmentEnd()) return false;
            return true;
        }

        private bool IsAtLastFragmentEnd()
        {
            // Both the last fragment and an end time within Tolerance are required.
            if (CurrentIndex != Fragments.Count - 1) return false;
            if (CurrentTime.Add(Tolerance) >= ArchiveEnd) return true;
            return false;
        }

        private void AdvanceFragment(Gardalor.IpDevices.Storage.Archive.ArchiveFragment current)
        {
            var next = GetFragmentAt(CurrentIndex + 1);
            // Fragments that touch exactly advance without touching the timeline.
            if (current.EndTime != next.StartTime)
            {
                // When the gap between fragments, less the current offset, exceeds 10 s either
                // way, processing is re-enabled and the timeline restarts at the next fragment's
                // start.
                if (System.Math.Abs((next.StartTime - current.EndTime).TotalMilliseconds - PlaybackOffset) > 10000.0)
                {
                    ((RtpStream)rtspConnection).EnableProcessing();
                    PlaybackStart = next.StartTime;
                }
            }
            CurrentIndex++;
        }
    }
}
