/*
 * Reads a flat float array of 17 consecutive triples into Joint objects. Each triple holds y, x
 * and confidence in that order, so the array needs at least 51 values. PoseSkeleton keeps the
 * array and exposes the joints singly and in fixed groups. It tests averaged confidences against
 * thresholds, derives a bounding rectangle from the confident joints, and rebuilds skeletons after
 * rescaling coordinates between regions. The two static rescaling methods write into the array of
 * the skeleton they are given, then build a new skeleton over that same array.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ImageHelpers;

namespace NeuralInference
{
    public class PoseSkeleton
    {
        /// <summary>
        /// Kept only for NormalizeToRegion and MapBetweenRegions. The Joint objects copy their
        /// values at construction, so later writes into this array do not change them.
        /// </summary>
        private readonly float[] _values;

        private readonly Joint _joint0;

        private readonly Joint _joint1;

        private readonly Joint _joint2;

        private readonly Joint _joint3;

        private readonly Joint _joint4;

        private readonly Joint _joint5;

        private readonly Joint _joint6;

        private readonly Joint _joint7;

        private readonly Joint _joint8;

        private readonly Joint _joint9;

        private readonly Joint _joint10;

        private readonly Joint _joint11;

        private readonly Joint _joint12;

        private readonly Joint _joint13;

        private readonly Joint _joint14;

        private readonly Joint _joint15;

        private readonly Joint _joint16;

        private readonly Joint[] _keyJoints;

        private readonly Joint[] _armJoints;

        private readonly Joint[] _legJoints;

        private readonly Joint[] _allJoints;

        /// <summary>
        /// Joint k reads offsets 3k to 3k+2. An array shorter than 51 throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public PoseSkeleton(float[] values)
        {
            _values = values;
            _joint0 = new Joint(values, 0);
            _joint1 = new Joint(values, 3);
            _joint2 = new Joint(values, 6);
            _joint3 = new Joint(values, 9);
            _joint4 = new Joint(values, 12);
            _joint5 = new Joint(values, 15);
            _joint6 = new Joint(values, 18);
            _joint7 = new Joint(values, 21);
            _joint8 = new Joint(values, 24);
            _joint9 = new Joint(values, 27);
            _joint10 = new Joint(values, 30);
            _joint11 = new Joint(values, 33);
            _joint12 = new Joint(values, 36);
            _joint13 = new Joint(values, 39);
            _joint14 = new Joint(values, 42);
            _joint15 = new Joint(values, 45);
            _joint16 = new Joint(values, 48);
            // The group arrays hold references to the same Joint objects, and the getters return
            // them as they are. A caller that writes into a returned array changes what later
            // callers see.
            _keyJoints = new[] { _joint5, _joint6, _joint11, _joint12 };
            _armJoints = new[]
            {
                _joint5, _joint6, _joint0, _joint3, _joint4, _joint1, _joint2
            };
            _legJoints = new[] { _joint0, _joint3, _joint4, _joint1, _joint2 };
            _allJoints = new[]
            {
                _joint0, _joint1, _joint2, _joint3, _joint4, _joint5, _joint6,
                _joint7, _joint8, _joint9, _joint10, _joint11, _joint12, _joint13,
                _joint14, _joint15, _joint16
            };
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint[] GetKeyJoints()
        {
            return _keyJoints;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint[] GetArmJoints()
        {
            return _armJoints;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint[] GetLegJoints()
        {
            return _legJoints;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint[] GetAllJoints()
        {
            return _allJoints;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint0()
        {
            return _joint0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint1()
        {
            return _joint1;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint2()
        {
            return _joint2;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint3()
        {
            return _joint3;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint4()
        {
            return _joint4;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint5()
        {
            return _joint5;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint6()
        {
            return _joint6;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint7()
        {
            return _joint7;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint8()
        {
            return _joint8;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint9()
        {
            return _joint9;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint10()
        {
            return _joint10;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint11()
        {
            return _joint11;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint12()
        {
            return _joint12;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint13()
        {
            return _joint13;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint14()
        {
            return _joint14;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint15()
        {
            return _joint15;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Joint GetJoint16()
        {
            return _joint16;
        }

        /// <summary>
        /// Compares the mean confidence of joints 0 through 8 strictly against the threshold. Nine
        /// confidences summing to 4.5 give a mean of 0.5, which passes 0.4 but not 0.5.
        /// </summary>
        public bool AverageConfidenceAbove(float threshold)
        {
            return (_joint0.GetConfidence() + _joint1.GetConfidence() +
                    _joint2.GetConfidence() + _joint3.GetConfidence() +
                    _joint4.GetConfidence() + _joint5.GetConfidence() +
                    _joint6.GetConfidence() + _joint7.GetConfidence() +
                    _joint8.GetConfidence()) / 9.0f > threshold;
        }

        /// <summary>
        /// Works like AverageConfidenceAbove, but over joints 0 to 6, 11 and 12, with the threshold
        /// fixed at 0.4.
        /// </summary>
        public bool HasSufficientConfidence()
        {
            return (_joint0.GetConfidence() + _joint1.GetConfidence() +
                    _joint2.GetConfidence() + _joint3.GetConfidence() +
                    _joint4.GetConfidence() + _joint5.GetConfidence() +
                    _joint6.GetConfidence() + _joint11.GetConfidence() +
                    _joint12.GetConfidence()) / 9.0f > 0.4f;
        }

        /// <summary>
        /// Compares the mean confidence of joints 0 through 4 against the threshold, requiring it
        /// to be strictly greater.
        /// </summary>
        public bool LowerBodyConfidenceAbove(float threshold)
        {
            return (_joint0.GetConfidence() + _joint1.GetConfidence() +
                    _joint2.GetConfidence() + _joint3.GetConfidence() +
                    _joint4.GetConfidence()) / 5f > threshold;
        }

        /// <summary>
        /// Uses every joint whose confidence is at least 0.3; if none qualifies, Min throws
        /// InvalidOperationException. The extent is then enlarged by 10% in width and 20% in height
        /// while the top-left corner stays put, so the box grows only to the right and down. Joints
        /// spanning x from 10 to 110 and y from 20 to 220 give Rect(10, 20, 110, 240).
        /// </summary>
        public Rect GetBoundingBox()
        {
            Joint[] array =
            {
                _joint0, _joint3, _joint4,
                _joint1, _joint2, _joint5,
                _joint6, _joint11, _joint12,
                _joint13, _joint14, _joint15,
                _joint16, _joint7, _joint8,
                _joint9, _joint10
            };
            var list = new List<Joint>();
            foreach (var joint in array)
                if (!(joint.GetConfidence() < 0.3))
                    list.Add(joint);
            var region = list.Min(node => node.GetPosition().X);
            var region2 = list.Max(node => node.GetPosition().X);
            var region3 = list.Min(node => node.GetPosition().Y);
            var region4 = list.Max(node => node.GetPosition().Y);
            var box = new Rect(region, region3, region2 - region, region4 - region3);
            box.Width *= 1.1;
            box.Height *= 1.2;
            return box;
        }

        /// <summary>
        /// Maps coordinates into the unit space of region s: y becomes (y - s.Y) / s.Height and x
        /// becomes (x - s.X) / s.Width. With s at (100, 50) sized 200 by 100, a joint at x 200, y
        /// 100 becomes 0.5, 0.5. Confidences are left unchanged and only whole triples are touched.
        /// A zero width or height yields infinities or NaN rather than an exception.
        /// </summary>
        public static PoseSkeleton NormalizeToRegion(PoseSkeleton o, Rect s)
        {
            var t = o._values;
            for (var i = 0; i + 2 < t.Length; i += 3)
            {
                t[i] = (float)((t[i] - s.Y) / s.Height);
                t[i + 1] = (float)((t[i + 1] - s.X) / s.Width);
            }

            return new PoseSkeleton(t);
        }

        /// <summary>
        /// The arithmetic treats the coordinates of o as fractions of source, and source and target
        /// as fractions of a width-by-height image. Each joint is turned into pixels and then
        /// re-expressed as a fraction of target. With a 100 by 100 image, source (0.2, 0.2, 0.5,
        /// 0.5) and target (0, 0, 1, 1), y = 0.5 becomes (20 + 0.5 * 50 - 0) / 100 = 0.45.
        /// </summary>
        public static PoseSkeleton MapBetweenRegions(PoseSkeleton o, Rect source, Rect target, int width,
            int height)
        {
            var bs = o._values;
            var bt = source.X * width;
            var bu = source.Y * height;
            var bv = source.Width * width;
            var bw = source.Height * height;
            var bx = target.X * width;
            var by = target.Y * height;
            var bz = target.Width * width;
            var ca = target.Height * height;
            for (var cb = 0; cb + 2 < bs.Length; cb += 3)
            {
                bs[cb] = (float) ((bu + bs[cb] * bw - by) / ca);
                bs[cb + 1] = (float) ((bt + bs[cb + 1] * bv - bx) / bz);
            }

            return new PoseSkeleton(bs);
        }
    }

    /// <summary>
    /// One keypoint read from a triple: the first value is stored as Y, the second as X and the
    /// third as the confidence.
    /// </summary>
    public class Joint
    {
        private readonly System.Drawing.PointF _position;

        private readonly float _confidence;

        public Joint(float[] values, int offset)
        {
            _position = new System.Drawing.PointF(values[offset + 1], values[offset]);
            _confidence = values[offset + 2];
        }

        [System.Runtime.CompilerServices.SpecialName]
        public System.Drawing.PointF GetPosition()
        {
            return _position;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetConfidence()
        {
            return _confidence;
        }
    }
}
