/*
 * Flags enum, so values combine bitwise, for example Positive | Negative is 5; no member is 0, so
 * the default value names no emotion.
 */
using System;
using System.ComponentModel;

namespace FaceRecognition
{
    [Flags]
    public enum SelectedEmotion
    {
        [Description("FaceRecognitionPlugin.Reports.PositiveEmotionsShort")]
        Positive = 1,
        [Description("FaceRecognitionPlugin.Reports.NeutralEmotionsShort")]
        Neutral = 2,
        [Description("FaceRecognitionPlugin.Reports.NegativeEmotionsShort")]
        Negative = 4,
    }
}
