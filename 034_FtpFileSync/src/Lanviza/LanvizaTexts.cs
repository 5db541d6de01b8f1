using System;
using System.ComponentModel;
using Localization;
using Texts = Localization.PluginStrings.IntegrationKeys.Lanviza;

namespace t9kiZkoDsmlwZSpCin08.ND8rhcWOxNjlR3nvLgpT.NSZpxJvjufZSCyEe58lJ.piLJ7QqFgyn0rFUO2Pli
{
    /// <summary>
    /// The Lanviza event texts, from 008.
    /// </summary>
    internal static class H9FOpfqgQdGYRujQRLfC
    {
        public static string eWXqgfIJDaw() => Texts.LanvizaEvents.EventName();

        internal static class aSR9K2a3ceuTeiQwFGsp
        {
            public static string CAua3nVDOPb() => Texts.LanvizaEvents.UnifiedLog.EventType();

            public static string e4Ka3NCjZSR() => Texts.LanvizaEvents.UnifiedLog.DeviceName();

            public static string J9ia3y7U5ij() => Texts.LanvizaEvents.UnifiedLog.DeviceMessage();

            public static string R0ma3rJtiO0() => Texts.LanvizaEvents.UnifiedLog.DeviceId();

            public static string SKea3KiageR() => Texts.LanvizaEvents.UnifiedLog.EventId();
        }
    }

    internal static class KqGPwxqgBu7cM80lawcm
    {
        public static string k11qghKwKH8() => Texts.LanvizaEventTypes.Unknown();
    }
}

namespace t9kiZkoDsmlwZSpCin08
{
    /// <summary>
    /// An enum value's text: its Description key, from 008.
    /// </summary>
    internal static class nsxHhmoDX75k35j8W7qA
    {
        public static string pfyoDSCAVZQ(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : LocalizationStore.GetInstance().GetString(description.Description);
        }
    }
}
