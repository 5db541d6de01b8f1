/*
 * Emotion codes with explicit values 0 to 3, each tied to a localization key; Happiness and
 * Sadness use the positive and negative emotion keys.
 */
using System.ComponentModel;

namespace FaceRecognition.Common
{
    public enum FaceEmotion
    {
        [Description("FaceRecognitionPlugin.Reports.UnknownEmotion")]
        Unknown = 0,

        [Description("FaceRecognitionPlugin.Reports.NeutralEmotion")]
        Neutral = 1,

        [Description("FaceRecognitionPlugin.Reports.PositiveEmotion")]
        Happiness = 2,

        [Description("FaceRecognitionPlugin.Reports.NegativeEmotion")]
        Sadness = 3,
    }
}
