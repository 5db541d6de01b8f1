/*
 * Supplies the FaceRecognitionComplete plugin's texts by key from the localization store
 * singleton, repeating the lookup on every access with nothing cached.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class FaceRecognitionComplete
        {
            public static string FaceIsCovered => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionComplete.FaceIsCovered");

            public static string PluginName => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionComplete.PluginName");
        }
    }
}
