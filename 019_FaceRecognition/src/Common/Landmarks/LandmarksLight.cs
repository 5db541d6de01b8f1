/*
 * Light face landmarks read from ten floats as five x,y points (eyes, nose and mouth edges), with
 * a horizontal angle computed once from the eyes and nose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FaceRecognition.Common.Landmarks
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public sealed class LandmarksLight : ILandmarksWithAngles
    {
        private readonly float _horizontalAngle;
        private readonly PointF _leftEye;
        private readonly PointF _leftMouthEdge;
        private readonly PointF _nose;
        private readonly PointF _rightEye;
        private readonly PointF _rightMouthEdge;

        public LandmarksLight(IReadOnlyList<float> landmarks)
        {
            _leftEye = new PointF(landmarks[0], landmarks[1]);
            _rightEye = new PointF(landmarks[2], landmarks[3]);
            _nose = new PointF(landmarks[4], landmarks[5]);
            _leftMouthEdge = new PointF(landmarks[6], landmarks[7]);
            _rightMouthEdge = new PointF(landmarks[8], landmarks[9]);
            _horizontalAngle = GetHorizontalAngleByNosePosition(LeftEye, RightEye, Nose);
        }

        public PointF LeftEye => _leftEye;

        public PointF RightEye => _rightEye;

        public PointF Nose => _nose;

        public PointF LeftMouthEdge => _leftMouthEdge;

        public PointF RightMouthEdge => _rightMouthEdge;

        public float HorizontalAngle => _horizontalAngle;

        /// <summary>
        /// Distance of the nose from the eyes' midpoint as a fraction of eye spacing: eyes at x 10
        /// and 30 with the nose at 25 give |20 − 25| / 20 = 0.25. Equal eye x values make the float
        /// division return infinity, or NaN when the nose also sits at that x.
        /// </summary>
        public static float GetHorizontalAngleByNosePosition(PointF leftEye, PointF rightEye, PointF nose)
        {
            var xEyesDist = rightEye.X - leftEye.X; // Like assumed to be >= 0
            var angle = Math.Abs(leftEye.X + xEyesDist / 2 - nose.X) / xEyesDist;
            return angle;
        }
    }
}
