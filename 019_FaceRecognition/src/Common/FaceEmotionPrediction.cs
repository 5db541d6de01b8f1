/*
 * Turns a three-value prediction array into an emotion and its confidence. Emotion and
 * EmotionConfidence each rescan the array through GetEmotion on every read, and ToString reads
 * both to build a label such as "Happy(0.7)".
 */
using System;

namespace FaceRecognition.Common
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public sealed class FaceEmotionPrediction
    {
        public float[] EmotionPrediction { get; }

        public FaceEmotionPrediction(float[] emotionPrediction)
        {
            EmotionPrediction = emotionPrediction;
        }

        public FaceEmotion Emotion => GetEmotion(EmotionPrediction).Item1;

        public double EmotionConfidence => GetEmotion(EmotionPrediction).Item2;


        public override string ToString()
        {
            // Rounded to three decimals, so 0.71234 prints as 0.712.
            var emocionLevel = Math.Round(EmotionConfidence, 3);

            if (Emotion == FaceEmotion.Happiness)
            {
                return $"Happy({emocionLevel})";
            }

            if (Emotion == FaceEmotion.Sadness)
            {
                return $"Sad({emocionLevel})";
            }

            // Every other value, Unknown included, is labelled Neutral.
            return $"Neutral({emocionLevel})";
        }

        /// <summary>
        /// Throws for any length other than 3. A sum below 0.5 gives Unknown with confidence 0;
        /// otherwise the largest value's index plus one becomes the FaceEmotion, e.g. [0.1, 0.7,
        /// 0.2] gives (FaceEmotion)2 with 0.7.
        /// </summary>
        private static Tuple<FaceEmotion, double> GetEmotion(float[] prediction)
        {
            if (prediction.Length != 3)
            {
                throw new ArgumentOutOfRangeException($"Expected array of size 3 got {prediction.Length}");
            }

            var maxValue = float.MinValue;
            var maxValueIndex = 0;
            var allProbability = 0f;

            for (var i = 0; i < prediction.Length; i++)
            {
                var value = prediction[i];

                allProbability += value;

                // Strict comparison keeps the earliest index on ties: [0.4, 0.4, 0.2] picks index
                // 0.
                if (value > maxValue)
                {
                    maxValue = value;
                    maxValueIndex = i;
                }
            }

            if (allProbability < 0.5)
            {
                return new Tuple<FaceEmotion, double>(FaceEmotion.Unknown, 0);
            }

            return new Tuple<FaceEmotion, double>((FaceEmotion)(maxValueIndex + 1), maxValue);
        }
    }
}
