/*
 * Full face landmarks, built either from a flat float array of x,y pairs followed by yaw, pitch
 * and roll, or from points and angles given directly. Both paths go through the private
 * constructor, which derives eye, nose and mouth-edge points from fixed point indices. The point
 * list must therefore hold at least 65 entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FaceRecognition.Common.Landmarks
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public sealed class LandmarksComplete : ILandmarksWithAngles
    {
        private readonly IReadOnlyList<PointF> _points;
        private readonly PointF _leftEye;
        private readonly PointF _leftMouthEdge;
        private readonly PointF _nose;
        private readonly PointF _rightEye;
        private readonly PointF _rightMouthEdge;
        private readonly float _yaw;
        private readonly float _pitch;
        private readonly float _roll;

        /// <summary>
        /// The chained constructor runs first, so _points is set before the body reads its count.
        /// Yaw is stored as an absolute value here but kept as given in the other constructor. For
        /// example, 139 floats give 68 points, with yaw, pitch and roll at 136, 137 and 138.
        /// </summary>
        public LandmarksComplete(float[] landmarksData) : this(GetPoints(landmarksData))
        {
            _yaw = Math.Abs(landmarksData[_points.Count * 2]);
            _pitch = landmarksData[_points.Count * 2 + 1];
            _roll = landmarksData[_points.Count * 2 + 2];
        }

        public LandmarksComplete(IReadOnlyList<PointF> points, float yaw, float pitch, float roll) : this(points)
        {
            _yaw = yaw;
            _pitch = pitch;
            _roll = roll;
        }

        /// <summary>
        /// Eyes and mouth edges are midpoints of point pairs, while the nose is point 30 taken as
        /// is.
        /// </summary>
        private LandmarksComplete(IReadOnlyList<PointF> points)
        {
            _points = points;
            _leftEye = MiddlePoint(_points[36], _points[39]);
            _rightEye = MiddlePoint(_points[42], _points[45]);
            _nose = _points[30];
            _leftMouthEdge = MiddlePoint(_points[48], _points[60]);
            _rightMouthEdge = MiddlePoint(_points[64], _points[54]);
        }

        public IReadOnlyList<PointF> Points => _points;

        public PointF LeftEye => _leftEye;

        public PointF RightEye => _rightEye;

        public PointF Nose => _nose;

        public PointF LeftMouthEdge => _leftMouthEdge;

        public PointF RightMouthEdge => _rightMouthEdge;

        public float Yaw => _yaw;

        public float Pitch => _pitch;

        public float Roll => _roll;

        private static PointF MiddlePoint(PointF point1, PointF point2)
        {
            var x = (point1.X + point2.X) / 2;
            var y = (point1.Y + point2.Y) / 2;

            return new PointF(x, y);
        }

        private static IReadOnlyList<PointF> GetPoints(float[] landmarksData)
        {
            // The last three values are angles; with an even length the division truncates, so 140
            // floats still give 68 points and the final float is never read.
            var count = (landmarksData.Length - 3) / 2;
            var points = new List<PointF>(count);

            for (var i = 0; i < count; i++)
            {
                var x = landmarksData[i * 2];
                var y = landmarksData[i * 2 + 1];
                var point = new PointF(x, y);

                points.Add(point);
            }

            return points;
        }
    }
}
