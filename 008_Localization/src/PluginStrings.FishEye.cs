/*
 * Supplies the FishEye plugin's menu, export, settings window and plugin-name texts as read-only
 * static properties. Each getter asks the localization store singleton for a "Plugins.FishEye."
 * key that repeats the property name, so the key, not the member, must change to point at a
 * different entry. Every read repeats the lookup rather than caching the result.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class FishEye
        {
            public static string CameraPositionWall => LocalizationStore.GetInstance().GetString("Plugins.FishEye.CameraPositionWall");

            public static string FishEye360AndPtzMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEye360AndPtzMenuItem");

            /// <summary>
            /// The export properties read one key each with no shared prefix lookup or fallback, so
            /// another export format means another property with its own key.
            /// </summary>
            public static string FishEyeCameraExport => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeCameraExport");

            public static string FishEyeExportAvi => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeExportAvi");

            public static string FishEyeExportMcm => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeExportMcm");

            public static string FishEyeExportMp4 => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeExportMp4");

            public static string FishEyeJoystickVisMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeJoystickVisMenuItem");

            public static string FishEyeMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeMenuItem");

            public static string FishEyeOriginalMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeOriginalMenuItem");

            public static string FishEyePanoramaMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyePanoramaMenuItem");

            public static string FishEyePluginName => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyePluginName");

            public static string FishEyeQuadviewMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeQuadviewMenuItem");

            /// <summary>
            /// The settings window's tooltip, help text and window name are separate keys; none is
            /// derived from another, so each needs its own resource entry.
            /// </summary>
            public static string FishEyeSettingsCanvasToolTip => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeSettingsCanvasToolTip");

            public static string FishEyeSettingsHelpText => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeSettingsHelpText");

            public static string FishEyeSettingsWindowName => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeSettingsWindowName");

            public static string FishEyeVirtPtzMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeVirtPtzMenuItem");

            public static string FishEyeWallMenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.FishEyeWallMenuItem");

            public static string GroupboxHeader => LocalizationStore.GetInstance().GetString("Plugins.FishEye.GroupboxHeader");

            /// <summary>
            /// MenuItem is a separate key from FishEyeMenuItem, so the two can return different
            /// texts.
            /// </summary>
            public static string MenuItem => LocalizationStore.GetInstance().GetString("Plugins.FishEye.MenuItem");
        }
    }
}
