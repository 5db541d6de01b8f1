/*
 * Adds a Gui.Report level to the crowd counter strings; its key spells that segment "GUI" in
 * capitals, unlike the class name "Gui".
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class CrowdCounter
        {
            public static partial class Gui
            {
                public static partial class Report
                {
                    public static string ShortName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.GUI.Report.ShortName");
                }
            }
        }
    }
}
