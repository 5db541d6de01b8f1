using System;
using System.ComponentModel;
using Keys = Localization.PluginStrings.IntegrationKeys.Biostar2Keys;

namespace Localization.Plugins.Integration.Biostar2
{
    /// <summary>
    /// The BioStar event texts, from 008.
    /// </summary>
    internal static class Events
    {
        public static string GetEventTime() => LocalizationStore.GetInstance().GetString("Plugins.Integration.Biostar2.Events.EventTime");

        internal static class Fields
        {
            public static string GetEvent() => Keys.Biostar2EventKeys.UnifiedLogKeys.EventType();

            public static string GetUserName() => Keys.Biostar2EventKeys.UnifiedLogKeys.UserName();

            public static string GetDoorName() => Keys.Biostar2EventKeys.UnifiedLogKeys.Door();

            public static string GetDeviceName() => Keys.Biostar2EventKeys.UnifiedLogKeys.Device();
        }
    }

    internal static class EventTypes
    {
        public static string GetUnknownEventType() => Keys.Biostar2EventTypeKeys.UnknownEvent();
    }

    /// <summary>
    /// An enum value's text: its Description key, from 008.
    /// </summary>
    internal static class EnumLocalizer
    {
        public static string Localize(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : LocalizationStore.GetInstance().GetString(description.Description);
        }
    }
}
