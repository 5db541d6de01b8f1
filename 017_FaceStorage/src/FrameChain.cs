/*
 * Groups successive detections of one face into a track with its own id, and stamps each added
 * detection with that id. Frames are kept oldest first and Trim drops the oldest; the tail
 * reference and the closed flag are set only by callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FaceStorage
{
    public sealed class FrameChain
    {
        private readonly List<DetectedFace>
            _frames;

        private readonly Guid _id;
        private bool _isClosed;
        private DetectedFace _tail;

        public FrameChain(DetectedFace faceTrack)
        {
            _frames = new List<DetectedFace> {faceTrack};
            SetClosed(false);
            SetTail(null);
            // The id is created before SetTrackingId is called, so the first face gets the chain's
            // id and not Guid.Empty.
            _id = Guid.NewGuid();
            faceTrack.SetTrackingId(Id);
        }

        public bool IsClosed()
        {
            return _isClosed;
        }

        public void SetClosed(bool value)
        {
            _isClosed = value;
        }

        public DetectedFace GetTail()
        {
            return _tail;
        }

        public void SetTail(DetectedFace face)
        {
            _tail = face;
        }

        public IReadOnlyList<DetectedFace> GetFrames()
        {
            return _frames;
        }

        public Guid Id => _id;

        public DateTime LastTimestamp()
        {
            // Needs at least one frame, because Last throws on an empty list.
            return _frames.Last().Face.TimestampUtc;
        }

        public void Append(DetectedFace faceTrack)
        {
            _frames.Add(faceTrack);
            faceTrack.SetTrackingId(Id);
        }

        /// <summary>
        /// Keeps the newest frames up to length: with 10 frames, Trim(4) removes the first 6, and a
        /// length at or above the count removes nothing.
        /// </summary>
        public void Trim(int length)
        {
            var resultLength = _frames.Count - length;
            for (var i = 0; i < resultLength; i++)
            {
                _frames.RemoveAt(0);
            }
        }
    }
}
