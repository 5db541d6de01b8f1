using System.ComponentModel;

namespace FaceRecognition
{
    /// <summary>
    /// Значения берутся из методических рекомендаций по анализу ЗВ по фильтрам возраста
    /// </summary>
    public enum SelectedAgeRangeUpperValue
    {
        /// <summary>
        /// None is 0 and has an empty description, so it stands for "no age filter".
        /// </summary>
        [Description("")]
        None = 0,
        /// <summary>
        /// Each value is the upper age bound of its range. For example, Adult covers ages 19 to 30,
        /// up to its bound of 30.
        /// </summary>
        [Description("FaceRecognitionPlugin.Reports.Young")]
        Young = 18,
        [Description("FaceRecognitionPlugin.Reports.Adult")]
        Adult = 30,
        [Description("FaceRecognitionPlugin.Reports.MiddleAge")]
        MiddleAged = 45,
        [Description("FaceRecognitionPlugin.Reports.Old")]
        Senior = 100, // 100 с запасом
    }
}
