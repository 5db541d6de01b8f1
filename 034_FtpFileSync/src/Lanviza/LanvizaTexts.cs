using System;
using System.ComponentModel;
using Localization;
using Texts = Localization.PluginStrings.IntegrationKeys.Lanviza;

namespace LocalizedTexts.Plugins.Integration.Lanviza
{
    /// <summary>
    /// The Lanviza event texts, from 008.
    /// </summary>
    internal static class LanvizaEventTexts
    {
        public static string EventName() => Texts.LanvizaEvents.EventName();

        internal static class UnifiedLogTexts
        {
            public static string EventType() => Texts.LanvizaEvents.UnifiedLog.EventType();

            public static string DeviceName() => Texts.LanvizaEvents.UnifiedLog.DeviceName();

            public static string DeviceMessage() => Texts.LanvizaEvents.UnifiedLog.DeviceMessage();

            public static string DeviceId() => Texts.LanvizaEvents.UnifiedLog.DeviceId();

            public static string EventId() => Texts.LanvizaEvents.UnifiedLog.EventId();
        }
    }

    internal static class LanvizaEventTypeTexts
    {
        public static string Unknown() => Texts.LanvizaEventTypes.Unknown();
    }
}

namespace LocalizedTexts
{
    /// <summary>
    /// An enum value's text: its Description key, from 008.
    /// </summary>
    internal static class EnumTexts
    {
        public static string GetText(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : LocalizationStore.GetInstance().GetString(description.Description);
        }
    }
}
