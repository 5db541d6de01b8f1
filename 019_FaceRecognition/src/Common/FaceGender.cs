/*
 * Gender codes where Unknown is 0, so implicit numbering makes Female 1 and Male 2.
 */
using System.ComponentModel;

namespace FaceRecognition.Common
{
    public enum FaceGender
    {
        [Description("FaceRecognitionPlugin.Reports.UnknownGender")]
        Unknown = 0,
        [Description("FaceRecognitionPlugin.Reports.Female")]
        Female,
        [Description("FaceRecognitionPlugin.Reports.Male")]
        Male,
    }
}
