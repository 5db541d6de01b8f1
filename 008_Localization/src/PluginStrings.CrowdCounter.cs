/*
 * Exposes the crowd counter plugin's user-facing texts as read-only static properties, each
 * resolving its text by key through the localization store singleton on every read. Nothing is
 * cached here, so a property returns whatever the store gives at the moment it is read, and a
 * caller that keeps the returned string keeps that text. Each key is "Plugins.CrowdCounter."
 * followed by the property name, so the key, not the member name, ties a property to its resource
 * entry. The class is partial, and another file adds a nested Gui.Report class to it.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class CrowdCounter
        {
            /// <summary>
            /// Properties are kept in alphabetical order of name, ignoring case, which makes a new
            /// entry easy to place and a duplicate easy to spot; a duplicate name in any partial
            /// part of this class fails to compile.
            /// </summary>
            public static string AlertMessage => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.AlertMessage");

            public static string CalmMessage => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CalmMessage");

            public static string ConfAlgParams => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfAlgParams");

            /// <summary>
            /// The numeric suffix is part of both the property name and the key, so the two must be
            /// kept in step by hand if either is renamed.
            /// </summary>
            public static string ConfAlgParamsToolTip1 => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfAlgParamsToolTip1");

            public static string ConfPlayFrame => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfPlayFrame");

            public static string ConfQueueMode => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfQueueMode");

            public static string ConfQueueSensitivity => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfQueueSensitivity");

            public static string ConfQueueTime => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfQueueTime");

            public static string ConfStopFrame => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ConfStopFrame");

            public static string CrowdCountAlertEventName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CrowdCountAlertEventName");

            /// <summary>
            /// This key is the alert event name key plus a Comment suffix, but each is a separate
            /// lookup, so changing one entry's text has no effect on the other.
            /// </summary>
            public static string CrowdCountAlertEventNameComment => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CrowdCountAlertEventNameComment");

            public static string CrowdCountCalmEventName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CrowdCountCalmEventName");

            public static string CrowdCounterPluginName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CrowdCounterPluginName");

            public static string CrowdCountEventName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CrowdCountEventName");

            public static string CrowdCountNoticeEventName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.CrowdCountNoticeEventName");

            public static string DefaultZoneName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.DefaultZoneName");

            public static string DelayTime => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.DelayTime");

            public static string DetectionZones => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.DetectionZones");

            public static string NoticeMessage => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.NoticeMessage");

            public static string RepMakeReport => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.RepMakeReport");

            public static string Sensitivity => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.Sensitivity");

            public static string ShowZonesMenuItem => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ShowZonesMenuItem");

            public static string StandAlgorithmAdvanced => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.StandAlgorithmAdvanced");

            public static string StandAlgorithmSimple => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.StandAlgorithmSimple");

            public static string StandingMode => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.StandingMode");

            public static string ZoneCntParamName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ZoneCntParamName");

            public static string ZoneNameParamName => LocalizationStore.GetInstance().GetString("Plugins.CrowdCounter.ZoneNameParamName");
        }
    }
}
