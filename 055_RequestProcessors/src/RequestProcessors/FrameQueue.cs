/*
 * Keeps a queue of RtpFrame items that counts video and audio frames separately as they are
 * enqueued and dequeued. When the base queue asks it to shrink, it drops the oldest audio frames
 * and runs of video frames until both counts are back within their limits. Video is cut only up to
 * a frame for which IsSkippableVideo is true, so that frame is kept. Shrinking works on a list
 * copy of Items and writes the copy back only when something was removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RequestProcessors
{
    class FrameQueue : CommonTools.DataQueue.DataQueue<RtpFrame>
    {
        #region properties
        /// <summary>
        /// This is the video count that shrinking brings the queue down to. The constructor also
        /// uses it as the base limit when it is smaller than capacity.
        /// </summary>
        private int videoTarget;
        public int VideoTarget() { return videoTarget; }
        private void SetVideoTarget(int value) { videoTarget = value; }
        /// <summary>
        /// Audio dropping starts only once the audio count exceeds this value, and it then
        /// continues down to half of it. With 100, a count of 101 is cut to 50.
        /// </summary>
        private int capacity;
        public int Capacity() { return capacity; }
        private void SetCapacity(int value) { capacity = value; }
        /// <summary>
        /// This count is raised by _TryEnqueue and lowered by _Dequeue and by every removal during
        /// shrinking.
        /// </summary>
        private int videoCount;
        public int VideoCount() { return videoCount; }
        private void SetVideoCount(int value) { videoCount = value; }
        private int audioCount;
        public int AudioCount() { return audioCount; }
        private void SetAudioCount(int value) { audioCount = value; }
        #endregion

        #region constructors
        public FrameQueue(int capacity, int videoTarget) : this(capacity, videoTarget, null) { }
        /// <summary>
        /// The base receives the smaller of capacity and videoTarget as its limit, so (100, 30)
        /// gives 30.
        /// </summary>
        public FrameQueue(int capacity, int videoTarget, string name, bool flag = false)
          : base(capacity > videoTarget ? videoTarget : capacity, name, flag, false)
        {
            SetVideoTarget(videoTarget);
            SetCapacity(capacity);
        }
        #endregion

        #region base overrides
        /// <summary>
        /// Returns true when at least one frame was removed.
        /// </summary>
        protected override bool _Shrink()
        {
            var result = false;
            // Removal happens by index on this copy. The index stays put after a removal, because
            // the next frame shifts into the same slot.
            var vItems = new List<RtpFrame>(Items);
            // This test sets the threshold that starts audio dropping. Further down in the loop,
            // the stop point changes to Capacity() / 2.
            var audioLimitReached = AudioCount() <= Capacity();
            var videoLimitReached = VideoCount() <= VideoTarget();
            var audioCountLimit = Capacity() / 2;
            // handledCount moves forward only when a frame is kept. The loop ends at the end of
            // the list or once both limits are reached.
            for (int handledCount = 0; handledCount < vItems.Count && !(videoLimitReached && audioLimitReached);)
            {
                var packedFrame = vItems.ElementAt(handledCount);
                if (packedFrame != null && packedFrame.IsVideo() && !videoLimitReached)
                {
                    // A result of -1 means no skippable frame lies ahead, so no more video is
                    // dropped. A result after handledCount means the video frames before that
                    // skippable frame are dropped, while audio frames between them stay.
                    var beginGoodPackedSerieNumber = FindKeyFrameIndex(vItems, handledCount);
                    if (beginGoodPackedSerieNumber == -1)
                        videoLimitReached = true;
                    else if (beginGoodPackedSerieNumber == handledCount)
                    {
                        // A skippable frame at the current index is dropped only when a later
                        // skippable frame exists. That way the last one in the queue and the
                        // frames after it always stay.
                        var endGoodPackedSerieNumber = FindKeyFrameIndex(vItems, handledCount + 1);
                        if (endGoodPackedSerieNumber != -1)
                        {
                            var deleted = vItems.ElementAt(handledCount);
                            vItems.RemoveAt(handledCount);
                            if (deleted != null) deleted.Dispose();
                            var m3 = VideoCount();
                            SetVideoCount(m3 - 1);
                            result = true;
                            // After RemoveAt, the next skippable frame sits one index lower.
                            // Because the range end is exclusive, that frame survives.
                            --endGoodPackedSerieNumber;
                            result |= RemoveVideoFrames(handledCount, endGoodPackedSerieNumber, vItems);
                        }
                        else videoLimitReached = true;
                    }
                    else result |= RemoveVideoFrames(handledCount, beginGoodPackedSerieNumber, vItems);
                }
                else if (packedFrame != null && !packedFrame.IsVideo() && !audioLimitReached)
                {
                    var deleted = vItems.ElementAt(handledCount);
                    vItems.RemoveAt(handledCount);
                    if (deleted != null) deleted.Dispose();
                    result = true;
                    var m3 = AudioCount();
                    SetAudioCount(m3 - 1);
                }
                else ++handledCount;
                // The limits are checked only after each whole step. A removed run can therefore
                // push the video count below VideoTarget.
                if (AudioCount() <= audioCountLimit) audioLimitReached = true;
                if (VideoCount() <= VideoTarget()) videoLimitReached = true;
            }
            if (result) Items = new Queue<RtpFrame>(vItems);
            return result;
        }
        /// <summary>
        /// Removes every entry in [start, end) that is not an audio frame, stepping over audio
        /// ones. end shrinks with each removal as the list shifts. For example, [V, A, V, K] with
        /// range 0 to 3 becomes [A, K].
        /// </summary>
        private bool RemoveVideoFrames(int start, int end, List<RtpFrame> frames)
        {
            bool result = false;
            // remove video frames in the range, keep sound frames
            for (int i = start; i < end;)
            {
                var packedFrame = frames.ElementAt(i);
                if (packedFrame != null && !packedFrame.IsVideo()) ++i;
                else
                {
                    frames.RemoveAt(i);
                    if (packedFrame != null) packedFrame.Dispose();
                    result = true;
                    --end;
                    var m3 = VideoCount();
                    SetVideoCount(m3 - 1);
                }
            }
            return result;
        }
        /// <summary>
        /// The counts are raised before the frame is handed to the base queue.
        /// </summary>
        protected override bool _TryEnqueue(RtpFrame frame)
        {
            if (frame.IsVideo())
            {
                var m3 = VideoCount();
                SetVideoCount(m3 + 1);
            }
            else if (!frame.IsVideo())
            {
                var m3 = AudioCount();
                SetAudioCount(m3 + 1);
            }
            else throw new Exception("Only sound and video frames allowed");
            return base._TryEnqueue(frame);
        }
        /// <summary>
        /// A null result leaves both counts unchanged.
        /// </summary>
        protected override RtpFrame _Dequeue()
        {
            var result = base._Dequeue();
            if (result != null && result.IsVideo())
            {
                var m3 = VideoCount();
                SetVideoCount(m3 - 1);
            }
            else if (result != null && !result.IsVideo())
            {
                var m3 = AudioCount();
                SetAudioCount(m3 - 1);
            }
            return result;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns the first index at or after startIndex that holds a video frame for which
        /// IsSkippableVideo is true. It returns -1 when no such frame exists, including when
        /// startIndex is past the end.
        /// </summary>
        private static int FindKeyFrameIndex(ICollection<RtpFrame> frames, int startIndex) // return index of the frame or -1
        {
            for (int i = startIndex; i < frames.Count; ++i)
            {
                var frame = frames.ElementAt(i);
                if (frame != null && frame.IsVideo() && frame.IsSkippableVideo()) return i;
            }
            return -1;
        }
        #endregion
    }
}
