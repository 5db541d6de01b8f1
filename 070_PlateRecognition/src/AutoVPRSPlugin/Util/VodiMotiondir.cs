/*
 * Motion direction codes run from -1 to 11 with 1 skipped. Only the north and south values carry
 * Description keys: north uses the Out text and south uses the In text.
 */
using System.ComponentModel;

namespace AutoVPRSPlugin.Util
{
    public enum VodiMotiondir
    {
        VodiK_INVAL_MDIR = -1,
        VodiK_NULL_MDIR = 0,
        VodiK_UNK_MDIR = 2,
        [Description("AutoVPRSPlugin.Enums.Out")]
        VodiK_NORTH_MDIR = 3,
        VodiK_NORTH_EAST_MDIR = 4,
        VodiK_EAST_MDIR = 5,
        VodiK_SOUTH_EAST_MDIR = 6,
        [Description("AutoVPRSPlugin.Enums.In")]
        VodiK_SOUTH_MDIR = 7,
        VodiK_SOUTH_WEST_MDIR = 8,
        VodiK_WEST_MDIR = 9,
        VodiK_NORTH_WEST_MDIR = 10,
        VodiK_QWERTY_MDIR = 11
    }
}
