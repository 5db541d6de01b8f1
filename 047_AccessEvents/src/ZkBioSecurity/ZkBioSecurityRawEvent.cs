/*
 * Defines the access-control event that the plugin registers with the host, with fields for the
 * person, place and hardware involved, and builds the text shown for it. The attributes give each
 * field a localized label and an index from 0 to 18 with the flag false. Two int fields name enums
 * for display. GetDescription joins two parts. The first is a title line whose event type comes
 * from EventNumber. The second is a details string of only the fields that have values. A newline
 * splits the details into a person-and-place half and a device half.
 */
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using System;
using System.Runtime.InteropServices;
using System.Text;
using ZkBioSecurity.Common.Events;
using TextCollection = Gardalor.Common.TextCollection;
using LocalizedStrings = LocalizedTexts.Plugins.Integration.ZkBioSecurityTexts;

namespace ZkBioSecurity;

[Serializable]
[Guid("6023E1E4-DCA1-4D29-AF69-E03E24B0F737")]
[PIvZFiJVCxbvBblq5HLd]
[EventTreePath(new[] { "EventTree.Server", "EventTree.ServerEvents" })]
[EventSaveable(EventSaveMode.Saveable, "zkbiosecurityevents")]
[EventLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventTitle")]
public class ZkBioSecurityRawEvent : RawEvent
{
    [EventFieldSaveableOrScenariesUsable(0, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventId")]
    public string EventId;

    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.Pin")]
    [EventFieldSaveableOrScenariesUsable(1, false)]
    public string Pin;

    [EventFieldSaveableOrScenariesUsable(2, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.Name")]
    public string Name;

    [EventFieldSaveableOrScenariesUsable(3, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.LastName")]
    public string LastName;

    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.DepartmentName")]
    [EventFieldSaveableOrScenariesUsable(4, false)]
    public string DepartmentName;

    [EventFieldSaveableOrScenariesUsable(5, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.AreaName")]
    public string AreaName;

    [EventFieldSaveableOrScenariesUsable(6, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.CardNumber")]
    public string CardNumber;

    [EventFieldSaveableOrScenariesUsable(7, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.DeviceSn")]
    public string DeviceSn;

    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.VerifyModeName")]
    [EventFieldSaveableOrScenariesUsable(8, false)]
    public string VerifyModeName;

    [EventFieldSaveableOrScenariesUsable(9, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventName")]
    public string EventName;

    [EventFieldSaveableOrScenariesUsable(10, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventPointName")]
    public string EventPointName;

    [EventFieldSaveableOrScenariesUsable(11, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.ReaderName")]
    public string ReaderName;

    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.AccZone")]
    [EventFieldSaveableOrScenariesUsable(12, false)]
    public string AccZone;

    [EventFieldSaveableOrScenariesUsable(13, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.DeviceName")]
    public string DeviceName;

    [EventFieldSaveableOrScenariesUsable(14, false)]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.LogId")]
    public string LogId;

    // EventNumber, not EventType, decides the event type text in the description, checked against
    // ZkBioSecurityEventType.
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventNumber")]
    [EventFieldSaveableOrScenariesUsable(15, false)]
    public int EventNumber;

    // Carries ZkBioSecurityEventLevelType as its enum for display; the description methods here
    // don't read it.
    [EventFieldSaveableOrScenariesUsable(16, false)]
    [EventEnumDescriptionForIntField(typeof(ZkBioSecurityEventLevelType))]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventLevel")]
    public int EventLevel;

    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.DoorName")]
    [EventFieldSaveableOrScenariesUsable(17, false)]
    public string DoorName;

    // Named with the same enum as EventNumber, but the description methods here don't read it.
    [EventFieldSaveableOrScenariesUsable(18, false)]
    [EventEnumDescriptionForIntField(typeof(ZkBioSecurityEventType))]
    [EventFieldLocalizedName("Plugins.Integration.ZkBioSecurity.Events.EventType")]
    public int EventType;

    // AppendLine adds a line break after the title and after the details, and the details carry
    // their own "\n". Example: if only DeviceName "Gate1" is set, the text is the title line, an
    // empty line, then the device label with ": Gate1. ".
    public override TextCollection GetDescription(IToStringConverter converter)
	{
		string value = GetEventDescription();
		string value2 = GetEventDetailsString();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine(value);
		if (!string.IsNullOrEmpty(value2))
		{
			stringBuilder.AppendLine(value2);
		}
		return new TextCollection(stringBuilder.ToString());
	}

    // Builds one line: the localized event title, ". ", then the event type label, ": " and the
    // type text.
    private string GetEventDescription()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(LocalizedStrings.Events.GetEventTitle() + ". ");
        string value;
        // A number that matches a declared ZkBioSecurityEventType value shows that value's
        // localized text. For an undefined number N, the text is "N" followed by the unknown-type
        // label.
        if (Enum.IsDefined(typeof(ZkBioSecurityEventType), EventNumber))
        {
            value = LocalizedTexts.EnumTexts.GetText((ZkBioSecurityEventType)EventNumber);
        }
        else
        {
            value = $"{EventNumber} {LocalizedStrings.EventTypes.GetUnknownEventType()}";
        }
        stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetEventType() + ": " + value);
        return stringBuilder.ToString();
    }

    private string GetEventDetailsString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Each part is added only when its field is non-empty and ends with ". ". For example,
        // AreaName "Lobby" adds the area label followed by ": Lobby. ".
        if (!string.IsNullOrEmpty(AreaName))
        {
            stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetArea() + ": " + AreaName + ". ");
        }
        if (!string.IsNullOrEmpty(EventPointName))
        {
            stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetEventPoint() + ": " + EventPointName + ". ");
        }
        // The user part appears if either name is set.
        if (!string.IsNullOrEmpty(Name) || !string.IsNullOrEmpty(LastName))
        {
            // string.Join keeps the separator when one part is null or empty, so Trim removes it:
            // Name "Ann" with LastName null gives "Ann", not "Ann ".
            string text = string.Join(" ", Name, LastName).Trim();
            stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetUserName() + ": " + text + ". ");
        }
        // Always added. It splits area, event point and user from device, door and reader, so the
        // string ends with it when none of the later fields are set.
        stringBuilder.Append("\n");
        if (!string.IsNullOrEmpty(DeviceName))
        {
            stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetDevice() + ": " + DeviceName + ". ");
        }
        if (!string.IsNullOrEmpty(DoorName))
        {
            stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetDoor() + ": " + DoorName + ". ");
        }
        if (!string.IsNullOrEmpty(ReaderName))
        {
            stringBuilder.Append(LocalizedStrings.Events.UnifiedLog.GetReader() + ": " + ReaderName + ". ");
        }
        return stringBuilder.ToString();
    }
}
