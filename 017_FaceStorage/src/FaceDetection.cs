/*
 * Carries one detected face: its template and bounding rectangle and, when known, its score,
 * count, confidence, mask and liveness flags and feature vector. Every value is fixed at
 * construction and read back through getters.
 */
using System.Windows;
using FaceRecognition.Common;

namespace FaceStorage
{
    public sealed class FaceDetection
    {
        private readonly ArchiveQueries.FaceTemplate _template;
        private readonly Rect _bounds;
        private readonly float _score;
        private readonly int _count;
        private readonly float _confidence;
        private readonly bool _isMasked;
        private readonly float[] _features;
        private readonly bool _isLive;

        /// <summary>
        /// This short form is for a face known only by its template and bounds: score, count and
        /// confidence are zero, mask and liveness are false, and features stays null.
        /// </summary>
        public FaceDetection(
            ArchiveQueries.FaceTemplate face,
            Rect rect
        )
        {
            _template = face;
            _bounds = rect;
            _count = 0;
            _score = 0;
            _confidence = 0;
            _isLive = false;
        }

        /// <summary>
        /// No argument is checked, so a null face or null features are stored as given.
        /// </summary>
        public FaceDetection(
            ArchiveQueries.FaceTemplate face,
            Rect rect,
            float score,
            int count,
            float confidence,
            bool isMasked,
            float[] features,
            bool isLive
        )
        {
            _template = face;
            _bounds = rect;
            _score = score;
            _count = count;
            _confidence = confidence;
            _isMasked = isMasked;
            _features = features;
            _isLive = isLive;
        }

        public ArchiveQueries.FaceTemplate GetTemplate()
        {
            return _template;
        }

        public Rect GetBounds()
        {
            return _bounds;
        }

        public float GetScore()
        {
            return _score;
        }

        public int GetCount()
        {
            return _count;
        }

        public float GetConfidence()
        {
            return _confidence;
        }

        public bool GetIsMasked()
        {
            return _isMasked;
        }

        /// <summary>
        /// Returns the array given to the constructor, not a copy, so writing to it changes this
        /// detection.
        /// </summary>
        public float[] GetFeatures()
        {
            return _features;
        }

        public bool GetIsLive()
        {
            return _isLive;
        }
    }
}
