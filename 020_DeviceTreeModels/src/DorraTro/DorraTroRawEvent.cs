/*
 * Defines the event record the plugin raises. It has sixteen public fields, each tagged with a
 * save/scenario index from 0 to 15 and a localized caption. A GetDescription override composes
 * readable text in three parts, in order: the event type line, one line naming device, employee
 * and access card, and a block of additional attributes. The second and third parts are added only
 * when non-empty, and each part is trimmed before it is appended with a line break.
 */
using Gardalor.RealTimeFrameProviding;
using JetBrains.Annotations;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DorraTro
{
    [Serializable]
    [EventLocalizedName("Plugins.Integration.DorraTro.Events.EventName")]
    [Guid("60F44744-A6A7-42C5-B163-89386B755599")]
    [EventTypeMarker]
    [EventSaveable(EventSaveMode.AllowedByUser, "dorratroevents", EventGenerationFrequency.Seldom)]
    [EventTreePath(new[] { "EventTree.Integrations" })]
    public class DorraTroRawEvent : RawEvent
    {
        // The enum attribute ties this code to DorraTroEventType. GetMainEventTypeDescription
        // checks it to choose between the enum's description and EventTypeDescription.
        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EventTypeCode")]
        [EventEnumDescriptionForIntField(typeof(DorraTroEventType))]
        public int EventTypeCode;

        // Appears in the description only when EventTypeCode is not a defined DorraTroEventType
        // value.
        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EventTypeDescription")]
        public string EventTypeDescription;

        // Always written as the event code line of the additional block, even when it is zero.
        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(2, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EventTypeNumberCode")]
        public int EventTypeNumberCode;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(3, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EventCategoryName")]
        public string EventCategoryName;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(4, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EventSubCategoryName")]
        public string EventSubCategoryName;

        // DeviceId, like UserId, ExternalEventId and EventReceiveTimeUtc, is carried with the
        // event but never appears in GetDescription.
        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.DeviceId")]
        public string DeviceId;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(6, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.DeviceName")]
        public string DeviceName;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(7, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.DeviceResourceName")]
        public string DeviceResourceName;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(8, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.ExitZoneName")]
        public string ExitZoneName;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(9, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EnterZoneName")]
        public string EnterZoneName;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(10, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.UserId")]
        public string UserId;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(11, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.UserFullName")]
        public string UserFullName;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(12, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.UserCredential")]
        public string UserCredential;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(13, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.ExternalEventId")]
        public string ExternalEventId;

        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(14, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.Car")]
        public string Car;

        // Kept as a string, so this class does no time parsing or conversion.
        [UsedImplicitly]
        [EventFieldSaveableOrScenariesUsable(15, false, true)]
        [EventFieldLocalizedName("Plugins.Integration.DorraTro.Events.EventReceiveTimeUtc")]
        public string EventReceiveTimeUtc;

        // The converter argument is not used; the text depends only on the field values. Example:
        // with only DeviceName "Gate 1" set and EventTypeNumberCode 5, the result is the type
        // line, then "<device label>: Gate 1.", then "<event code label>: 5.". The returned text
        // ends with the line break from the last AppendLine.
        public override Gardalor.Common.TextCollection GetDescription([NotNull] IToStringConverter converter)
        {
            var mainDescription = GetEventTypeDescription();
            var eventDescription = new StringBuilder();
            // Trim removes any whitespace that the server-supplied fallback type text carries at
            // either end.
            eventDescription.AppendLine(mainDescription.Trim());

            var eventObjectsDescription = GetEventObjectsDescription();
            if (!string.IsNullOrEmpty(eventObjectsDescription))
                eventDescription.AppendLine(eventObjectsDescription.Trim());

            // This block always contains the event code line, so the emptiness check below always
            // passes.
            var eventAdditionalAttributes = GetEventAdditionalAttributes();
            if (!string.IsNullOrEmpty(eventAdditionalAttributes))
                eventDescription.AppendLine(eventAdditionalAttributes.Trim());

            return new Gardalor.Common.TextCollection(eventDescription.ToString());
        }

        private string GetEventTypeDescription()
        {
            var eventType = new StringBuilder();
            // The result has the form "<type label>. <subtype label>: <text>". If the fallback
            // text is null, concatenation treats it as empty and leaves only the labels.
            eventType.Append(Sollalix.ExternalSystems.Core.EventFieldNames.EventType + ". ");

            var mainEventType = GetMainEventTypeDescription();
            eventType.Append(Sollalix.ExternalSystems.Core.EventFieldNames.EventSubType + ": " + mainEventType);

            return eventType.ToString();
        }

        // A code known to DorraTroEventType uses the enum's own description; an unknown code falls
        // back to the text the server sent, which may be null or empty.
        private string GetMainEventTypeDescription()
        {
            return Enum.IsDefined(typeof(DorraTroEventType), EventTypeCode)
                ? ((DorraTroEventType)EventTypeCode).GetEnumDescription()
                : EventTypeDescription;
        }

        // All entries go on one line, each ending with ". ", in the fixed order device, employee,
        // access card. The caller's Trim drops the last trailing space.
        private string GetEventObjectsDescription()
        {
            var eventObjectsDescription = new StringBuilder();

            if (!string.IsNullOrEmpty(DeviceName))
            {
                eventObjectsDescription.Append(
                    Sollalix.ExternalSystems.Core.EventFieldNames.DeviceName + ": " + DeviceName + ". ");
            }

            if (!string.IsNullOrEmpty(UserFullName))
            {
                eventObjectsDescription.Append(
                    Sollalix.ExternalSystems.Core.EventFieldNames.Employee + ": " + UserFullName + ". ");
            }

            if (!string.IsNullOrEmpty(UserCredential))
            {
                eventObjectsDescription.Append(
                    Sollalix.ExternalSystems.Core.EventFieldNames.AccessCard + ": " + UserCredential + ". ");
            }

            return eventObjectsDescription.ToString();
        }

        // Unlike the objects part, each entry gets its own line through AppendLine. The final Trim
        // removes the last line break and trailing space, so the caller's AppendLine adds no blank
        // line.
        private string GetEventAdditionalAttributes()
        {
            var eventAdditionalAttributes = new StringBuilder();

            // Written unconditionally, so the block is never empty, whichever optional fields are
            // set.
            eventAdditionalAttributes.AppendLine(
                $"{Sollalix.ExternalSystems.Core.EventFieldNames.EventCode}: {EventTypeNumberCode}. ");

            if (!string.IsNullOrEmpty(ExitZoneName))
            {
                eventAdditionalAttributes.AppendLine(
                    Sollalix.ExternalSystems.Core.EventFieldNames.ExitZoneName + ": " + ExitZoneName + ". ");
            }

            if (!string.IsNullOrEmpty(EnterZoneName))
            {
                eventAdditionalAttributes.AppendLine(
                    Sollalix.ExternalSystems.Core.EventFieldNames.EnterZoneName + ": " + EnterZoneName + ". ");
            }

            if (!string.IsNullOrEmpty(DeviceResourceName))
            {
                eventAdditionalAttributes.AppendLine(
                    Sollalix.ExternalSystems.Core.EventFieldNames.Resource + ": " + DeviceResourceName + ". ");
            }

            if (!string.IsNullOrEmpty(Car))
            {
                eventAdditionalAttributes.AppendLine(Sollalix.ExternalSystems.Core.EventFieldNames.Car + ": " + Car + ". ");
            }

            if (!string.IsNullOrEmpty(EventCategoryName))
            {
                eventAdditionalAttributes.AppendLine(
                    Sollalix.ExternalSystems.Core.EventFieldNames.Category + ": " + EventCategoryName + ". ");
            }

            if (!string.IsNullOrEmpty(EventSubCategoryName))
            {
                eventAdditionalAttributes.AppendLine(
                    Sollalix.ExternalSystems.Core.EventFieldNames.SubCategory + ": " + EventSubCategoryName + ". ");
            }

            return eventAdditionalAttributes.ToString().Trim();
        }
    }
}
