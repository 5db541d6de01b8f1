/*
 * Feeds an encoder with frames from one camera channel and falls back to another stream of the
 * same camera when the chosen one goes quiet. When encoding starts, it attaches the base class
 * queue to the channel under the instance id and picks an alternative among the channel's
 * Record-role streams. DequeueFrame polls the active queue. After more than 100 empty polls it
 * moves to the alternative stream, which fills a separate replica queue under _checkKey. It moves
 * back as soon as the original queue holds a frame. Each move clears the queue being left, reloads
 * the rotation and demands a key frame.
 */
using System;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Statistics;
using Frames2;
using Imaging;

namespace CameraStreamsStatistics
{
    internal class RealTimeCameraStreamSource : FrameStreamEncoder
    {
        private readonly RealTimeCameraChannel _realTimeCameraChannel;
        private readonly ICameraStreamSettingsProvider _cameraStreamSettingsProvider;
        private readonly CameraStreamsSource _minPtsDiffProvider;
        private readonly StreamTypes _originalStreamType;

        private StreamTypes _usingStreamType;
        private StreamTypes _alternativeStreamType;

        /// <summary>
        /// Counts DequeueFrame calls since the last frame arrived; it is reset to 0 only when a
        /// frame arrives.
        /// </summary>
        private int _attempts;
        /// <summary>
        /// Holds the acceptsPartialFrames value from before the move to the alternative stream, and
        /// is restored on the move back.
        /// </summary>
        private bool _previousUsingFrameStreamWasMain;
        /// <summary>
        /// Environment.TickCount of the last successful dequeue; it is 0 until the first frame.
        /// </summary>
        private int _tickAtLastSucceedFrameGet;
        private OnlyCompleteFramesQueue _usingFrameQueue;

        /// <summary>
        /// A second attachment key on the channel, used only for the replica queue, so it can be
        /// detached without touching the queue attached under InstanceId().
        /// </summary>
        private readonly Guid _checkKey = Guid.NewGuid();

        /// <summary>
        /// Queue of frames of the alternative stream.
        /// Its frames and the frames of the original queue are different streams
        /// and must not be treated as continuous
        /// </summary>
        private readonly OnlyCompleteFramesQueue _replicaFrameQueue = new OnlyCompleteFramesQueue(20, 5000, false);

        /// <summary>
        /// Starts true, becomes false after 10000 without a frame, and becomes true again on the
        /// next frame; IsLowLatency reports it.
        /// </summary>
        private volatile bool _successFrameWasAttempted = true;

        public RealTimeCameraStreamSource(
            FrameSourceFactory frameSourceFactory,
            RealTimeCameraChannel realTimeCameraChannel,
            ICameraStreamSettingsProvider cameraStreamSettingsProvider,
            CameraStreamsSource minPtsDiffProvider,
            int videoWidth, int videoHeight, int frameDuration,
            bool bespokeFrames, bool identifyFrameLost,
            RotationModes rotatonByInformation,
            StreamTypes streamType,
            bool ensureSync = false)
            : base(frameSourceFactory, videoWidth, videoHeight, frameDuration, bespokeFrames, identifyFrameLost, rotatonByInformation, ensureSync)
        {
            _realTimeCameraChannel = realTimeCameraChannel;
            _cameraStreamSettingsProvider = cameraStreamSettingsProvider;
            _minPtsDiffProvider = minPtsDiffProvider;

            // Reading starts from the base class frameQueue, which is the queue attached for the
            // original stream.
            UsingFrameQueue = frameQueue;

            _originalStreamType = streamType;
            _usingStreamType = streamType;
        }

        public bool UsingAlternativeStream
        {
            get
            {
                // When no alternative exists, _alternativeStreamType equals the original, so this
                // stays false and no move is ever made.
                return _usingStreamType == _alternativeStreamType
                       && _usingStreamType != _originalStreamType;
            }
        }

        public OnlyCompleteFramesQueue UsingFrameQueue
        {
            get { return _usingFrameQueue; }
            set { _usingFrameQueue = value; }
        }

        public override bool IsLowLatency => _successFrameWasAttempted;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
                return;

            // Both keys are detached even if the replica queue was never attached.
            _replicaFrameQueue.Dispose();
            _realTimeCameraChannel.FullDetachFrameQueue(InstanceId()); // to ensure detached
            _realTimeCameraChannel.FullDetachFrameQueue(_checkKey); // to ensure detached
        }

        protected override void OnEncodeStarted()
        {
            var channelOriginalStreamType = _usingStreamType.ToVideoChannelStreamType();
            _realTimeCameraChannel.AttachFrameQueue(
                channelOriginalStreamType,
                InstanceId(),
                frameQueue);

            // These are all Record-role streams of the channel except the one in use. If none are
            // left, the alternative is set to the original, which turns off switching in
            // DequeueFrame.
            var otherRoleStreamTypes = _cameraStreamSettingsProvider
                .GetAllStreamTypesByRole(_realTimeCameraChannel.ChannelId, CameraStreamRole.Record);

            otherRoleStreamTypes.Remove(_usingStreamType);

            if (!otherRoleStreamTypes.Any())
            {
                _alternativeStreamType = _originalStreamType;
                return;
            }

            // StreamSelector chooses among the remaining streams, using the target frame size and
            // the minimum pts difference provider.
            var frameSize = new FrameSize(TargetWidth, TargetHeight);
            var streamSelector = new StreamSelector(_realTimeCameraChannel.ChannelId,
                _cameraStreamSettingsProvider, _minPtsDiffProvider, otherRoleStreamTypes, frameSize);
            _alternativeStreamType = streamSelector.SelectStream();
        }

        protected override FrameRef DequeueFrame()
        {
            // The original queue is checked even while the replica is in use, and any frame there
            // triggers an immediate move back.
            var existOriginalStreamFrame = frameQueue.Count > 0;

            if (UsingAlternativeStream && existOriginalStreamFrame)
            {
                toggleFrameGetterTo(_originalStreamType);
            }

            var frameRef = UsingFrameQueue.Dequeue(100);

            var usingStreamIsNotOriginal = _alternativeStreamType != _originalStreamType;

            _attempts++;
            // For example, 101 empty polls in a row on the original stream, with a distinct
            // alternative, cause a move. _attempts is not reset by the move, and no further move
            // happens while the alternative is in use.
            if (frameRef == null && !UsingAlternativeStream
                                 && _attempts > 100 && usingStreamIsNotOriginal)
            {
                toggleFrameGetterTo(_alternativeStreamType);
            }
            else if (frameRef != null)
            {
                _attempts = 0;
                _tickAtLastSucceedFrameGet = Environment.TickCount;
                _successFrameWasAttempted = true;
            }

            // Runs after the move check, so a quiet stream can both switch and mark the source as
            // not low-latency on the same call.
            if (frameRef == null && AppServices.TimeHelper.IsElapsed(_tickAtLastSucceedFrameGet, 10000d))
            {
                _successFrameWasAttempted = false;
            }
            return frameRef;
        }

        /// <summary>
        /// _usingStreamType is set first so that UsingAlternativeStream reflects the target stream.
        /// Moving to the alternative attaches the replica queue for that stream, saves
        /// acceptsPartialFrames and sets it only for the Main stream. Moving back detaches the
        /// replica queue and restores the saved value.
        /// </summary>
        private void toggleFrameGetterTo(StreamTypes dstStreamType)
        {
            _usingStreamType = dstStreamType;

            if (UsingAlternativeStream)
            {
                var usingStreamType = dstStreamType.ToVideoChannelStreamType();
                _realTimeCameraChannel.AttachFrameQueue(
                    usingStreamType,
                    _checkKey,
                    _replicaFrameQueue);

                _previousUsingFrameStreamWasMain = acceptsPartialFrames;
                acceptsPartialFrames = _usingStreamType == StreamTypes.Main;
            }
            else
            {
                _realTimeCameraChannel.FullDetachFrameQueue(_checkKey);
                acceptsPartialFrames = _previousUsingFrameStreamWasMain;
            }
            // Clears the queue being left before the swap, so frames from the two streams are
            // never read as one continuous sequence.
            UsingFrameQueue.Clear();
            UsingFrameQueue = UsingAlternativeStream ? _replicaFrameQueue : frameQueue;
            rotation = UsingAlternativeStream ?
                getRotationMode(_alternativeStreamType) : getRotationMode(_originalStreamType);
            // A key frame is demanded so that decoding restarts cleanly on the new stream.
            needsKeyFrame = true;
        }

        private RotationModes getRotationMode(StreamTypes streamType)
        {
            return _cameraStreamSettingsProvider
                .GetStreamSettings(_realTimeCameraChannel.ChannelId, streamType).RotationMode;
        }
    }
}
