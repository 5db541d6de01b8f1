/*
 * Signed travel directions for a vehicle pass: In is 1, Out is -1 and Unknown is 0, each tagged
 * with a Description text key.
 */
using System.ComponentModel;

namespace AutoVPRSPlugin.Core.Events
{
    /// <summary>
    /// Направления проезда ТС
    /// </summary>
    public enum Directions
    {
        [Description("AutoVPRSPlugin.Enums.In")]
        In = 1,

        [Description("AutoVPRSPlugin.Enums.Out")]
        Out = -1,

        [Description("AutoVPRSPlugin.Enums.Unknown")]
        Unknown = 0
    }
}
