/*
 * Reads its single text from a key under "Plugins.FaceRecognitionVisitorStatistics", a prefix that
 * differs from this class name.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class FaceVisitorStatistics
        {
            public static string PluginName => LocalizationStore.GetInstance().GetString("Plugins.FaceRecognitionVisitorStatistics.PluginName");
        }
    }
}
