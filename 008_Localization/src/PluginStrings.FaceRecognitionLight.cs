/*
 * Supplies the FaceRecognitionLight plugin's texts, each fetched by a key under
 * "Plugins.FaceRecognitionLight." from the localization store singleton on every read, without
 * caching.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class FaceRecognitionLight
        {
            public static string FaceBlurred => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionLight.FaceBlurred");

            public static string FaceLowNorm => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionLight.FaceLowNorm");

            public static string FaceNotFound => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionLight.FaceNotFound");

            /// <summary>
            /// The key ends in "FaceToSmall", not the property name, so searching resources for
            /// "FaceTooSmall" won't find the entry this reads.
            /// </summary>
            public static string FaceTooSmall => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionLight.FaceToSmall");

            public static string FaceWrongAngle => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionLight.FaceWrongAngle");

            public static string PluginName => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionLight.PluginName");
        }
    }
}
