/*
 * Holds one detected rectangle, given by its top-left x and y plus width and height, with a single
 * label and score. A detection can be built in three ways: from a per-class score vector, where
 * GetBestLabel picks the highest score and its label; from an explicit label and score; or as a
 * field-by-field copy of another detection. All fields are readonly. Equality compares all six
 * fields, and an explicit conversion yields a WPF Rect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace NeuralInference
{
    public sealed class Detection
    {
        private readonly float _width;

        private readonly float _height;

        private readonly float _x;

        private readonly float _y;

        private readonly string _label;

        private readonly float _score;

        /// <summary>
        /// scores and labels are matched by position, so labels needs an entry at every index that
        /// scores can have. An empty scores collection gives the label "unknown" with score 1.
        /// </summary>
        public Detection(float x, float y, float width, float height, float[] scores,
            IReadOnlyList<string> labels)
        {
            _width = width;
            _height = height;
            _x = x;
            _y = y;
            var best = GetBestLabel(scores, labels);
            _label = best.Item1;
            _score = best.Item2;
        }

        public Detection(float x, float y, float width, float height, string label, float score)
        {
            _width = width;
            _height = height;
            _x = x;
            _y = y;
            _label = label;
            _score = score;
        }

        /// <summary>
        /// Reads other through its getters, so a null other throws NullReferenceException.
        /// </summary>
        public Detection(Detection other)
        {
            _x = other.GetX();
            _y = other.GetY();
            _width = other.GetWidth();
            _height = other.GetHeight();
            _label = other.GetLabel();
            _score = other.GetScore();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetWidth()
        {
            return _width;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetHeight()
        {
            return _height;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetX()
        {
            return _x;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetY()
        {
            return _y;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetLabel()
        {
            return _label;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetScore()
        {
            return _score;
        }

        public override bool Equals(object o)
        {
            if (o == null) return false;
            if ((object) this == o) return true;
            return o is Detection && IsEqual((Detection)o);
        }

        /// <summary>
        /// Combines the same six fields that Equals compares, so equal detections hash alike. A
        /// null label contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            return ((((GetWidth().GetHashCode() * 397 ^ GetHeight().GetHashCode()) * 397 ^
                      GetX().GetHashCode()) * 397 ^
                     GetY().GetHashCode()) * 397 ^
                    (GetLabel() != null ? GetLabel().GetHashCode() : 0)) * 397 ^
                   GetScore().GetHashCode();
        }

        /// <summary>
        /// WPF's Rect constructor throws ArgumentException for a negative width or height.
        /// </summary>
        public static explicit operator Rect(Detection o)
        {
            return new Rect(o.GetX(), o.GetY(), o.GetWidth(), o.GetHeight());
        }

        /// <summary>
        /// Takes the first position holding the maximum. Scores 0.1, 0.7, 0.7 give index 1, so the
        /// result is labels[1] with score 0.7.
        /// </summary>
        private static Tuple<string, float> GetBestLabel(IReadOnlyCollection<float> scores, IReadOnlyList<string> labels)
        {
            if (scores.Count == 0)
                return new Tuple<string, float>("unknown", 1f);
            var max = scores.Max();
            var index = scores.ToList().IndexOf(max);
            return new Tuple<string, float>(labels[index], max);
        }

        /// <summary>
        /// Labels are compared by string value with ==, and floats with float.Equals.
        /// </summary>
        private bool IsEqual(Detection other)
        {
            if (other == null) return false;
            if ((object) this == other) return true;
            if (GetWidth().Equals(other.GetWidth()))
                if (GetHeight().Equals(other.GetHeight()))
                    if (GetX().Equals(other.GetX()))
                        if (
                            GetY().Equals(other.GetY()) &&
                            GetLabel() == other.GetLabel())
                            return GetScore().Equals(other.GetScore());
            return false;
        }
    }
}
