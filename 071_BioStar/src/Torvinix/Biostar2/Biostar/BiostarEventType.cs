/*
 * Names the numeric event codes received from Biostar 2 as enum members. Each member carries a
 * DescriptionAttribute holding a dotted text key of the form
 * Plugins.Integration.Biostar2.EventTypes followed by the member name. A code is matched by
 * casting the integer to the enum, and the key is then read from that member's field by reflection
 * on System.ComponentModel.DescriptionAttribute. Every value is written explicitly in hexadecimal,
 * so the order of members carries no meaning.
 */
using System.ComponentModel;
using System.Net.WebSockets;
using Torvinix.Biostar2.Biostar;

namespace Torvinix.Biostar2.Biostar
{
    /// <summary>
    /// Casting an integer that matches no listed value still succeeds in C#, but Enum.IsDefined
    /// returns false for it and no field exists, so no Description can be found. Values must stay
    /// unique, because two names sharing one value make name lookup for that value ambiguous.
    /// </summary>
    internal enum BiostarEventType
    {
        /// <summary>
        /// Each Description key repeats its member's name, so renaming a member without its key, or
        /// the key without the member, leaves the two out of step.
        /// </summary>
        [Description("Plugins.Integration.Biostar2.EventTypes.UNLOCK_DOOR_BY_OPERATOR")]
        UNLOCK_DOOR_BY_OPERATOR = 0x5E04,
        [Description("Plugins.Integration.Biostar2.EventTypes.LOCK_DOOR_BY_OPERATOR")]
        LOCK_DOOR_BY_OPERATOR = 0x5D04,
        [Description("Plugins.Integration.Biostar2.EventTypes.RELEASE_DOOR_BY_OPERATOR")]
        RELEASE_DOOR_BY_OPERATOR = 0x5C04,

        // Identification
        [Description("Plugins.Integration.Biostar2.EventTypes.IDENTIFY_FAIL")]
        IDENTIFY_FAIL = 0x1400,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_ACCESS_GROUP")]
        ACCESS_DENIED_ACCESS_GROUP = 0x1901,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_DISABLED")]
        ACCESS_DENIED_DISABLED = 0x1902,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_EXPIRED")]
        ACCESS_DENIED_EXPIRED = 0x1903,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_ON_BLACKLIST")]
        ACCESS_DENIED_ON_BLACKLIST = 0x1904,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_APB")]
        ACCESS_DENIED_APB = 0x1905,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_FORCED_LOCK_SCHEDULE")]
        ACCESS_DENIED_FORCED_LOCK_SCHEDULE = 0x1907,
        [Description("Plugins.Integration.Biostar2.EventTypes.FAKE_FINGERPRINT_DETECTED")]
        FAKE_FINGERPRINT_DETECTED = 0x190C,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_ANTI_TAILGATING_DEVICE")]
        ACCESS_DENIED_ANTI_TAILGATING_DEVICE = 0x1912,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_HIGH_TEMPERATURE")]
        ACCESS_DENIED_HIGH_TEMPERATURE = 0x1913,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_NONE_TEMPERATURE")]
        ACCESS_DENIED_NONE_TEMPERATURE = 0x1914,
        [Description("Plugins.Integration.Biostar2.EventTypes.ACCESS_DENIED_UNMASK_DETECT")]
        ACCESS_DENIED_UNMASK_DETECT = 0x1915,
        [Description("Plugins.Integration.Biostar2.EventTypes.ABNORMAL_FEVER_DETECT_HIGH_TEMPERATURE")]
        ABNORMAL_FEVER_DETECT_HIGH_TEMPERATURE = 0x1D00,

        /// <summary>
        /// The door-state and alarm members below are not in numeric order; for example LOCKED,
        /// 0x5100, follows ZONE_INTRUSION_ALARM, 0x9800. This does no harm, because no value is
        /// implied by position.
        /// </summary>
        [Description("Plugins.Integration.Biostar2.EventTypes.FORCED_OPEN")]
        FORCED_OPEN = 0x5400,
        [Description("Plugins.Integration.Biostar2.EventTypes.HELD_OPEN")]
        HELD_OPEN = 0x5500,
        [Description("Plugins.Integration.Biostar2.EventTypes.FORCED_OPEN_ALARM")]
        FORCED_OPEN_ALARM = 0x5600,
        [Description("Plugins.Integration.Biostar2.EventTypes.HELD_OPEN_ALARM")]
        HELD_OPEN_ALARM = 0x5800,
        [Description("Plugins.Integration.Biostar2.EventTypes.FIRE_ALARM")]
        FIRE_ALARM = 0x6700,
        [Description("Plugins.Integration.Biostar2.EventTypes.ZONE_INTRUSION_ALARM")]
        ZONE_INTRUSION_ALARM = 0x9800,
        [Description("Plugins.Integration.Biostar2.EventTypes.LOCKED")]
        LOCKED = 0x5100,
        [Description("Plugins.Integration.Biostar2.EventTypes.AUTH_FAILED_INVALID_CREDENTIAL")]
        AUTH_FAILED_INVALID_CREDENTIAL = 0x1802,
        [Description("Plugins.Integration.Biostar2.EventTypes.CLOSE")]
        CLOSE = 0x5300,
        [Description("Plugins.Integration.Biostar2.EventTypes.IDENTIFY_SUCCESS_FINGERPRINT")]
        IDENTIFY_SUCCESS_FINGERPRINT = 0x1301,
        [Description("Plugins.Integration.Biostar2.EventTypes.OPEN")]
        OPEN = 0x5200,
        [Description("Plugins.Integration.Biostar2.EventTypes.UNLOCKED")]
        UNLOCKED = 0x5000,
        [Description("Plugins.Integration.Biostar2.EventTypes.VERIFY_SUCCESS_CARD")]
        VERIFY_SUCCESS_CARD = 0x1006,
        [Description("Plugins.Integration.Biostar2.EventTypes.ENROLL_SUCCESS")]
        ENROLL_SUCCESS = 0x2000,
        /// <summary>
        /// A new member needs its own explicit value and a matching Description key, since code
        /// that reads descriptions gets nothing for a member without the attribute.
        /// </summary>
        [Description("Plugins.Integration.Biostar2.EventTypes.UPDATE_SUCCESS")]
		UPDATE_SUCCESS = 0x2200,
    }
}
