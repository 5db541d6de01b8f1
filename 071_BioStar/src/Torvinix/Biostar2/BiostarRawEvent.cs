/*
 * Defines the record that the host stores and shows for each BioStar 2 event, with attributes
 * giving each field a localized name and save and scenario flags. GetDescription builds a text of
 * one or two lines. The first line holds the event time text and the localized name of
 * EventTypeCode. The second line lists whichever of the user, door and device names are present. A
 * type code that BiostarEventType does not define is shown with the unknown-type text and is never
 * cast for the localizer.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginSdk;
using ProtoBuf;
using Torvinix.Biostar2.Biostar;
using Localization;
using Localization.Plugins.Integration.Biostar2;

namespace Torvinix.Biostar2
{
    [Gardalor.RealTimeFrameProviding.EventLocalizedName("Plugins.Integration.Biostar2.Events.EventName")]
    [Serializable]
    [ProtoContract]
    [EventSaveable(EventSaveMode.WriteLocalOutputTable, "biostar2events", EventGenerationFrequency.Rare)]
    [EventTreePath("EventTree.Integrations")]
    [Guid("E3E8F691-078D-450E-901E-88CE1AA02B09")]
    public class BiostarRawEvent : RawEvent
    {
        /// <summary>
        /// The first argument of EventFieldSaveableOrScenariesUsable runs from 0 to 11 across the
        /// fields, with a distinct value on each. Any new field needs its own value.
        /// </summary>
        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.EventTypeCode")]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventEnumDescriptionForIntField(typeof(BiostarEventType))]
        public int EventTypeCode;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.EventTypeDescription")]
        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        public string EventTypeDescription;

        /// <summary>
        /// Unlike the other fields, Index has no localized-name attribute and does not appear in
        /// the description.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(2, false, true)]
        public string Index;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.DeviceId")]
        [EventFieldSaveableOrScenariesUsable(3, false, true)]
        public string DeviceId;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.DeviceName")]
        [EventFieldSaveableOrScenariesUsable(4, false, true)]
        public string DeviceName;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.DoorId")]
        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        public string DoorId;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.DoorName")]
        [EventFieldSaveableOrScenariesUsable(6, false, true)]
        public string DoorName;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.UserId")]
        [EventFieldSaveableOrScenariesUsable(7, false, true)]
        public string UserId;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.UserName")]
        [EventFieldSaveableOrScenariesUsable(8, false, true)]
        public string UserName;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.UserGroupId")]
        [EventFieldSaveableOrScenariesUsable(9, false, true)]
        public string UserGroupId;

        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.UserGroupName")]
        [EventFieldSaveableOrScenariesUsable(10, false, true)]
        public string UserGroupName;

        /// <summary>
        /// GetDescription never reads this field; the description uses only EventTypeCode.
        /// </summary>
        [EventFieldLocalizedName("Plugins.Integration.Biostar2.Events.EventTypeNumberCode")]
        [EventFieldSaveableOrScenariesUsable(11, false, true)]
        public int EventTypeNumberCode;

        /// <summary>
        /// For an event with UserName "A", no DoorName and DeviceName "D", the result is the time
        /// and type line, then a line of the user-name text followed by ": A. " and the device-name
        /// text followed by ": D. ". Each line ends with a line break from AppendLine.
        /// </summary>
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            string eventDescription = GetEventDescription();
            string eventDetailsString = GetEventDetailsString();
            var descriptionBuilder = new System.Text.StringBuilder();
            descriptionBuilder.AppendLine(eventDescription);

            // Skipped when all three names are empty, so the text then has only the first line.
            if (!string.IsNullOrEmpty(eventDetailsString))
            {
                descriptionBuilder.AppendLine(eventDetailsString);
            }

            return new Gardalor.Common.TextCollection(descriptionBuilder.ToString());
        }

        private string GetEventDescription()
        {
            var descriptionBuilder = new System.Text.StringBuilder();

            descriptionBuilder.Append(
                Events.GetEventTime() + ". ");

            string eventTypeDescriptionCode;
            // For a code with no matching member, say -1, the else branch runs. This keeps the
            // cast value away from EnumLocalizer.
            if (Enum.IsDefined(typeof(BiostarEventType), EventTypeCode))
            {
                eventTypeDescriptionCode =
                    EnumLocalizer.Localize(
                        (BiostarEventType) EventTypeCode);
            }
            else
            {
                eventTypeDescriptionCode = EventTypes.GetUnknownEventType();
            }

            descriptionBuilder.Append(
                Events.Fields.GetEvent() + ": " + eventTypeDescriptionCode);
            return descriptionBuilder.ToString();
        }

        /// <summary>
        /// The order is fixed: user, then door, then device. Each piece ends with ". ", so a
        /// non-empty result keeps a trailing space. When all three are null or empty the result is
        /// an empty string.
        /// </summary>
        private string GetEventDetailsString()
        {
            var details = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(UserName))
            {
                details.Append(Events.Fields.GetUserName() + ": " + UserName + ". ");
            }

            if (!string.IsNullOrEmpty(DoorName))
            {
                details.Append(Events.Fields.GetDoorName() + ": " + DoorName + ". ");
            }

            if (!string.IsNullOrEmpty(DeviceName))
            {
                details.Append(Events.Fields.GetDeviceName() + ": "+ DeviceName + ". ");
            }

            return details.ToString();
        }
    }
}
