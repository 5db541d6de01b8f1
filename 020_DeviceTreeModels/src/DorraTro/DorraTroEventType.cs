/*
 * Defines event codes as named integer values, each tagged with a Description holding a dotted key
 * string. The numbers are explicit and declared out of order, so members can be reordered or added
 * without shifting existing codes. A received integer maps to a member by value alone. Every
 * Description key is the shared prefix Plugins.Integration.DorraTro.EventTypeCodes. followed by
 * the member name exactly as spelled.
 */
using PluginContracts;
using System;
using System.ComponentModel;

namespace DorraTro
{
    /// <summary>
    /// The underlying type is the default int. The largest value here, 505915, fits well within it,
    /// so no wider base type is needed.
    /// </summary>
    [Serializable]
    [EventTypeMarker]
    public enum DorraTroEventType
    {
        /// <summary>
        /// Keep each Description in step with its member name. Renaming a member without editing
        /// its key breaks the prefix-plus-name pattern that every entry follows. A rename also
        /// changes ToString output while the numeric code stays the same.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FireAlarmOff")]
        FireAlarmOff = 106,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FireAlarmOn")]
        FireAlarmOn = 105,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.AutonomusAlarmResetByButton")]
        AutonomusAlarmResetByButton = 163,
        /// <summary>
        /// All 48 values are distinct, so converting a code back to a name is unambiguous:
        /// (DorraTroEventType)505915 gives DeviceActivation, and its ToString is that name.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.DeviceActivation")]
        DeviceActivation = 505915,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.InputActivation")]
        InputActivation = 96,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.OutputActivation")]
        OutputActivation = 98,
        /// <summary>
        /// Casting an integer that no member lists, such as 5000, still succeeds but produces an
        /// unnamed value. Enum.IsDefined returns false for it, and a lookup of its Description
        /// finds none.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.VerificationBannedByOperator")]
        VerificationBannedByOperator = 196621,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.VerificationBannedAutomatically")]
        VerificationBannedAutomatically = 196624,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.VerificationVisitorPass")]
        VerificationVisitorPass = 65536,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.VerificationVesitorPassAndTimeViolation")]
        VerificationVesitorPassAndTimeViolation = 65537,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.VerificationEmployeePass")]
        VerificationEmployeePass = 65544,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.VerificationAuthorizedByOperator")]
        VerificationAuthorizedByOperator = 196619,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.Explosion")]
        Explosion = 5311,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.IRRemoteSignalAlarm")]
        IRRemoteSignalAlarm = 155,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.ProtectedZoneAlarm")]
        ProtectedZoneAlarm = 313,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.AlarmReset")]
        AlarmReset = 5510,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.ConnectionFailure")]
        ConnectionFailure = 131,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.DeviceUnlocked")]
        DeviceUnlocked = 117,
        /// <summary>
        /// DeviceUnlocked2 has its own code, 5107, separate from DeviceUnlocked at 117. The two are
        /// distinct members and compare unequal.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.DeviceUnlocked2")]
        DeviceUnlocked2 = 5107,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.EntryZoneAlarm")]
        EntryZoneAlarm = 5518,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.EquipmentFault")]
        EquipmentFault = 5441,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.GatewayExit")]
        GatewayExit = 5110,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FaceDetected")]
        FaceDetected = 5306,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FingerprintNotIdentified")]
        FingerprintNotIdentified = 5104,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FireAlarm")]
        FireAlarm = 5437,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FireDanger")]
        FireDanger = 5444,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.FireDetected")]
        FireDetected = 5302,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.Gathering")]
        Gathering = 5313,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.Glassbreak")]
        Glassbreak = 5312,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.Gunshot")]
        Gunshot = 5310,
        /// <summary>
        /// Enum.GetValues returns members sorted by value, so codes 1 through 4 come first there
        /// even though they are declared here. Source order has no effect on the values.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.IdentificatorFromStopList")]
        IdentificatorFromStopList = 3,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.IdentifierBanned")]
        IdentifierBanned = 2,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.IdentifierExpired")]
        IdentifierExpired = 4,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.IdentifierNotRegistered")]
        IdentifierNotRegistered = 1,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.Obstruction")]
        Obstruction = 5404,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.PassageRefusal")]
        PassageRefusal = 16,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.PassageWithGighTemperature")]
        PassageWithGighTemperature = 5203,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.PassageWithId")]
        PassageWithId = 17,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.PassageWithoutMedicalMask")]
        PassageWithoutMedicalMask = 5202,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.PeopleDetected")]
        PeopleDetected = 5308,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.PresentationOfBannedCard")]
        PresentationOfBannedCard = 11,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.ScreamDetected")]
        ScreamDetected = 5314,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.SmokeDetected")]
        SmokeDetected = 5303,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.DoorClosed")]
        DoorClosed = 5101,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.DoorNotClosedAfterPassage")]
        DoorNotClosedAfterPassage = 5106,
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.DoorOpened")]
        DoorOpened = 5100,
        /// <summary>
        /// This name and its Description key share the same spelling, so any edit has to change
        /// both together.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.UanauthorizedPassageODBreakIn")]
        UanauthorizedPassageODBreakIn = 114,
        /// <summary>
        /// This is the last member. A trailing comma after it is allowed, so a new code can be
        /// appended below without touching this line.
        /// </summary>
        [Description("Plugins.Integration.DorraTro.EventTypeCodes.UserIdentification")]
        UserIdentification = 5434,
    }
}
