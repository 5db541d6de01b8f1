/*
 * Defines the event the plugin raises and saves, with six fields and a text description. The
 * fields carry the event id, time, object id, name, type code and message. GetDescription joins
 * two parts into a single text collection. The first part is a header with the localized event
 * name and type. The second part is a details line built only from the fields that are not empty.
 * When the type code is not a member of LanvizaRawEventType, the header shows the localized
 * unknown text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using Gardalor.Common;

namespace Lanviza
{
    [Serializable]
    [EventTreePath(new[] {"EventTree.Server", "EventTree.ServerEvents"})]
    [Guid("C3411CD0-99F0-466F-B527-309BE1781F6F")]
    [EventLocalizedName("Plugins.Integration.Lanviza.Events.EventName")]
    [Configurable]
    [EventSaveable(EventSaveMode.Always, "lanvizaevents", EventGenerationFrequency.OnceInFewSeconds)]
    public class LanvizaRawEvent : RawEvent
    {
        // The first attribute argument runs from 0 to 5 across the six fields, in the order they
        // are declared.
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.Lanviza.Events.EventId")]
        public string EventId;

        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.Lanviza.Events.DateTime")]
        public DateTime DateTime;

        [EventFieldSaveableOrScenariesUsable(2, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.Lanviza.Events.ObjectId")]
        public string ObjectId;

        [EventFieldSaveableOrScenariesUsable(3, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.Lanviza.Events.Name")]
        public string Name;

        // The enum description attribute links this integer to LanvizaRawEventType, although any
        // integer can be stored here.
        [EventFieldSaveableOrScenariesUsable(4, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.Lanviza.Events.EventTypeCode")]
        [EventEnumDescriptionForIntField(typeof(LanvizaRawEventType))]
        public int EventTypeCode;

        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.Lanviza.Events.Message")]
        public string Message;

        // The header line is always appended. The details line is added only when at least one
        // detail field is non-empty, so an event with no details produces a single line.
        public override TextCollection GetDescription(IToStringConverter converter)
        {
            var descriptionDesc = GetEventDescription();
            var eventDescription = GetEventDetailsString();

            StringBuilder fullDesc = new StringBuilder();
            fullDesc.AppendLine(descriptionDesc);

            if (!string.IsNullOrEmpty(eventDescription))
            {
                fullDesc.AppendLine(eventDescription);
            }

            return new TextCollection(fullDesc.ToString());
        }

        private string GetEventDescription()
        {
            StringBuilder descriptionDesc = new StringBuilder();

            descriptionDesc.Append($"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTexts.EventName()}. ");

            string typeName;

            // Enum.IsDefined checks the exact integer value, so a code outside the enum takes the
            // unknown branch, which adds its own trailing period.
            if (Enum.IsDefined(typeof(LanvizaRawEventType), EventTypeCode))
            {
                typeName = LocalizedTexts.EnumTexts.GetText((LanvizaRawEventType) EventTypeCode);
            }
            else
            {
                typeName = $"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTypeTexts.Unknown()}. ";
            }

            descriptionDesc.Append($"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTexts.UnifiedLogTexts.EventType()}: {typeName}");

            return descriptionDesc.ToString();
        }

        // Each label and value pair is added only when the value is non-empty, always in the order
        // name, message, object id, event id. For example, Name "A", an empty Message and ObjectId
        // "7" give "DeviceName: A. DeviceId: 7. " with the labels localized.
        private string GetEventDetailsString()
        {
            var build = new StringBuilder();

            if (!string.IsNullOrEmpty(Name))
            {
                build.Append($"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTexts.UnifiedLogTexts.DeviceName()}: {Name}. ");
            }

            if (!string.IsNullOrEmpty(Message))
            {
                build.Append($"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTexts.UnifiedLogTexts.DeviceMessage()}: {Message}. ");
            }

            if (!string.IsNullOrEmpty(ObjectId))
            {
                build.Append($"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTexts.UnifiedLogTexts.DeviceId()}: {ObjectId}. ");
            }

            if (!string.IsNullOrEmpty(EventId))
            {
                build.Append($"{LocalizedTexts.Plugins.Integration.Lanviza.LanvizaEventTexts.UnifiedLogTexts.EventId()}: {EventId}. ");
            }

            return build.ToString();
        }
    }
}
