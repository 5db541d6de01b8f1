/*
 * Declares two enums whose explicit integer values are the codes for an event's level and for its
 * type. Each member carries a DescriptionAttribute holding a dotted key under
 * Plugins.Integration.ZkBioSecurity rather than readable text, and every key ends with the
 * member's own name. Type codes are sparse and grouped in blocks (0 to 69, 100 to 105, 200 to 234,
 * 300, 500 to 510 and 700). Casting an integer that falls in a gap still succeeds, but the result
 * has no name and no Description, so such values need their own fallback wherever a code is turned
 * into text.
 */
using System.ComponentModel;

namespace ZkBioSecurity.Common.Events
{
    /// <summary>
    /// Level codes 0, 1 and 2 are contiguous, so only integers from 0 through 2 map to a named
    /// member, and anything else casts to an unnamed value.
    /// </summary>
    internal enum ZkBioSecurityEventLevelType
    {
        /// <summary>
        /// The key is the EventLevelTypes prefix plus the member name, here ending in Normal, so
        /// renaming a member leaves its key unchanged unless both are edited together.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventLevelTypes.Normal")]
        Normal = 0,

        [Description("Plugins.Integration.ZkBioSecurity.EventLevelTypes.Exception")]
        Exception = 1,

        [Description("Plugins.Integration.ZkBioSecurity.EventLevelTypes.Alarm")]
        Alarm = 2
    }

    /// <summary>
    /// Every member has an explicit value, so reordering members changes nothing, but changing a
    /// number changes which integer maps to which name and key.
    /// </summary>
    internal enum ZkBioSecurityEventType
    {
        /// <summary>
        /// Reading a key takes reflection: find the field named by the member and read its
        /// DescriptionAttribute. An unnamed value has no field, so that lookup finds nothing.
        /// Values 0 through 13 form the first unbroken run.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.NormalVerifyOpen")]
        NormalVerifyOpen = 0,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.VerifyDuringPassageModeTimeZone")]
        VerifyDuringPassageModeTimeZone = 1,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.FirstPersonnelOpen")]
        FirstPersonnelOpen = 2,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.MultiPersonnelOpen")]
        MultiPersonnelOpen = 3,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.EmergencyPasswordOpen")]
        EmergencyPasswordOpen = 4,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.OpenDuringPassageModeTimeZone")]
        OpenDuringPassageModeTimeZone = 5,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.LinkageEventTriggered")]
        LinkageEventTriggered = 6,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.CancelAlarm")]
        CancelAlarm = 7,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.RemoteOpening")]
        RemoteOpening = 8,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.RemoteClosing")]
        RemoteClosing = 9,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DisableIntradayPassageModeTimeZone")]
        DisableIntradayPassageModeTimeZone = 10,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.EnableIntradayPassageModeTimeZone")]
        EnableIntradayPassageModeTimeZone = 11,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AuxiliaryOutputRemotelyOpen")]
        AuxiliaryOutputRemotelyOpen = 12,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AuxiliaryOutputRemotelyClose")]
        AuxiliaryOutputRemotelyClose = 13,

        /// <summary>
        /// Codes 14 to 19 have no member, so (ZkBioSecurityEventType)14 still compiles and runs,
        /// but Enum.IsDefined reports false for it and ToString yields "14".
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.OperationIntervalTooShort")]
        OperationIntervalTooShort = 20,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DoorInactiveTimeZoneVerifyOpen")]
        DoorInactiveTimeZoneVerifyOpen = 21,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.IllegalTimeZone")]
        IllegalTimeZone = 22,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AccessDenied")]
        AccessDenied = 23,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AntiPassback")]
        AntiPassback = 24,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.Interlock")]
        Interlock = 25,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.MultiPersonnelAuthenticationWait")]
        MultiPersonnelAuthenticationWait = 26,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.UnregisteredPersonnel")]
        UnregisteredPersonnel = 27,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.ExtendedOpenDoorTimeout")]
        ExtendedOpenDoorTimeout = 28,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PersonnelExpired")]
        PersonnelExpired = 29,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PasswordError")]
        PasswordError = 30,

        /// <summary>
        /// Codes 31 through 35, between PasswordError and this member, are unnamed.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DoorInactiveTimeZone")]
        DoorInactiveTimeZone = 36,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.FailedToCloseDuringPassageModeTimeZone")]
        FailedToCloseDuringPassageModeTimeZone = 37,

        /// <summary>
        /// 38 is skipped before this member, and 40 is skipped after it.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.Disable")]
        Disable = 39,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.VerifyModeError")]
        VerifyModeError = 41,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.WiegandFormatError")]
        WiegandFormatError = 42,

        /// <summary>
        /// 43 is skipped between WiegandFormatError and this member.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.BackgroundVerifyFailed")]
        BackgroundVerifyFailed = 44,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.BackgroundVerifyTimedOut")]
        BackgroundVerifyTimedOut = 45,

        /// <summary>
        /// 46 and 47 are skipped before this member.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.MultiPersonnelVerifyFailed")]
        MultiPersonnelVerifyFailed = 48,

        /// <summary>
        /// After 48 the next named code is 63, which leaves 49 to 62 unnamed.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DoorLocked")]
        DoorLocked = 63,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.InactiveExitButtonTimeZone")]
        InactiveExitButtonTimeZone = 64,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.InactiveAuxiliaryInputTimeZone")]
        InactiveAuxiliaryInputTimeZone = 65,

        /// <summary>
        /// 66 and 67 are skipped, and 68 and 69 are the last codes below 100.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.HighBodyTemperatureAccessDenied")]
        HighBodyTemperatureAccessDenied = 68,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.WithoutMaskAccessDenied")]
        WithoutMaskAccessDenied = 69,

        /// <summary>
        /// Values jump from 69 to 100, starting a block that ends at 105 in which 103 and 104 are
        /// unnamed.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.TamperAlarm")]
        TamperAlarm = 100,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DuressOpenAlarm")]
        DuressOpenAlarm = 101,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DoorOpenedForcefully")]
        DoorOpenedForcefully = 102,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.CannotConnectToServer")]
        CannotConnectToServer = 105,

        /// <summary>
        /// A new block starts at 200. Within 200 to 234 the unnamed codes are 203, 207, 210 to 213,
        /// 215 to 219, 225 to 228 and 231.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DoorOpenedCorrectly")]
        DoorOpenedCorrectly = 200,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DoorClosedCorrectly")]
        DoorClosedCorrectly = 201,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.ExitButtonOpen")]
        ExitButtonOpen = 202,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PassageModeTimeZoneOver")]
        PassageModeTimeZoneOver = 204,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.RemoteNormalOpening")]
        RemoteNormalOpening = 205,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DeviceStarted")]
        DeviceStarted = 206,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.SuperuserOpenDoors")]
        SuperuserOpenDoors = 208,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.ExitButtonTriggeredWithoutUnlock")]
        ExitButtonTriggeredWithoutUnlock = 209,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.ConnectedToTheServer")]
        ConnectedToTheServer = 214,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AuxiliaryInputDisconnected")]
        AuxiliaryInputDisconnected = 220,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AuxiliaryInputShorted")]
        AuxiliaryInputShorted = 221,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.BackgroundVerifySuccess")]
        BackgroundVerifySuccess = 222,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.BackgroundVerify")]
        BackgroundVerify = 223,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.RingTheBell")]
        RingTheBell = 224,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AuxiliaryOutputTimedNormallyOpen")]
        AuxiliaryOutputTimedNormallyOpen = 229,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.AuxiliaryOutputTimedClose")]
        AuxiliaryOutputTimedClose = 230,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.VerifySuccess")]
        VerifySuccess = 232,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.ActivateLockdown")]
        ActivateLockdown = 233,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.DeactivateLockdown")]
        DeactivateLockdown = 234,

        /// <summary>
        /// 300 stands alone, between the 234 that ends the previous block and the block that starts
        /// at 500.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.TriggerGlobalLinkage")]
        TriggerGlobalLinkage = 300,

        /// <summary>
        /// The block that starts here runs to 510, and 504 is its only unnamed code.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.GlobalAntiPassbackLogical")]
        GlobalAntiPassbackLogical = 500,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PersonAvailabilityUseTheDate")]
        PersonAvailabilityUseTheDate = 501,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PersonNumberOfControl")]
        PersonNumberOfControl = 502,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.GlobalInterlock")]
        GlobalInterlock = 503,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.GlobalAntiPassbackTimed")]
        GlobalAntiPassbackTimed = 505,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.GlobalAntiPassbackTimedLogical")]
        GlobalAntiPassbackTimedLogical = 506,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PersonAvailabilityAfterTheFirstUseOfValidDays")]
        PersonAvailabilityAfterTheFirstUseOfValidDays = 507,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.PersonAvailabilityUseNumberOfTimes")]
        PersonAvailabilityUseNumberOfTimes = 508,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.BackgroundVerificationFailsUnregisteredPersonnel")]
        BackgroundVerificationFailsUnregisteredPersonnel = 509,

        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.BackgroundVerificationFailsDataException")]
        BackgroundVerificationFailsDataException = 510,

        /// <summary>
        /// 700 is the largest value. Because int is the underlying type, larger integers still cast
        /// without error but have no name or Description.
        /// </summary>
        [Description("Plugins.Integration.ZkBioSecurity.EventTypes.Disconnected")]
        Disconnected = 700
    }
}
