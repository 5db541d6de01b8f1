/*
 * Declares configuration enums: the archive database kind, a deprecated list of fixed video
 * resolutions, and the video stream codec formats. VideoResolutions members carry explicit numeric
 * codes that do not follow declaration order, and each member's Description holds the size as
 * text. VideoStreamFormats numbers its members implicitly from zero in declaration order.
 */
using System;
using Gardalor.Common;

namespace Gardalor.Config
{
    /// <summary>
    /// Firebird is 0, so an unset value of this type means Firebird.
    /// </summary>
    public enum ArchiveDatabaseType
    {
        Firebird = 0,
        /// <summary>
        /// Both values are explicit, so reordering these two lines changes nothing that is stored.
        /// </summary>
        PostgreSql = 1
    }

    /// <summary>
    /// Marked obsolete as a warning only (the error flag is false), so existing uses still compile.
    /// The codes are what serialized settings hold, so none may be renumbered or reused.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    [Obsolete("VideoResolutions is deprecated in 07.07.2014", false)]
    public enum VideoResolutions {
        /// <summary>
        /// Codes are not sorted by size: 480x320 is 31 while 160x120 is 1, so a member's position
        /// in the list does not give its code. Each Description is the literal WIDTHxHEIGHT text.
        /// </summary>
        [System.ComponentModel.Description("480x320")]
        Res480x320 = 31,
        [System.ComponentModel.Description("512x342")]
        Res512x342 = 32,
        [System.ComponentModel.Description("720x480")]
        Res720x480 = 59,
        [System.ComponentModel.Description("128x96")]
        Res128x96 = 33,
        /// <summary>
        /// Every code from 1 to 69 is used exactly once, and none is 0. So
        /// default(VideoResolutions) matches no member, and 69 is the highest code in use.
        /// </summary>
        [System.ComponentModel.Description("160x120")]
        Res160x120 = 1,
        [System.ComponentModel.Description("192x144")]
        Res192x144 = 4,
        [System.ComponentModel.Description("240x180")]
        Res240x180 = 5,
        [System.ComponentModel.Description("320x240")]
        Res320x240 = 6,
        [System.ComponentModel.Description("384x288")]
        Res384x288 = 9,
        [System.ComponentModel.Description("480x360")]
        Res480x360 = 10,
        [System.ComponentModel.Description("512x384")]
        Res512x384 = 34,
        [System.ComponentModel.Description("640x480")]
        Res640x480 = 14,
        [System.ComponentModel.Description("768x576")]
        Res768x576 = 17,
        [System.ComponentModel.Description("800x600")]
        Res800x600 = 35,
        [System.ComponentModel.Description("1024x768")]
        Res1024x768 = 36,
        [System.ComponentModel.Description("1152x864")]
        Res1152x864 = 37,
        [System.ComponentModel.Description("1280x960")]
        Res1280x960 = 19,
        [System.ComponentModel.Description("1400x1050")]
        Res1400x1050 = 38,
        [System.ComponentModel.Description("1600x1200")]
        Res1600x1200 = 21,
        [System.ComponentModel.Description("2048x1536")]
        Res2048x1536 = 24,
        [System.ComponentModel.Description("2592x1944")]
        Res2592x1944 = 39,
        [System.ComponentModel.Description("3648x2752")]
        Res3648x2752 = 40,
        /// <summary>
        /// 3648x2652 (67) and 3648x2752 (40) differ only in height, so choose between them by code,
        /// not by a loose text match.
        /// </summary>
        [System.ComponentModel.Description("3648x2652")]
        Res3648x2652 = 67,
        [System.ComponentModel.Description("160x96")]
        Res160x96 = 68,
        [System.ComponentModel.Description("320x256")]
        Res320x256 = 41,
        [System.ComponentModel.Description("640x512")]
        Res640x512 = 42,
        [System.ComponentModel.Description("1280x1024")]
        Res1280x1024 = 20,
        [System.ComponentModel.Description("2560x2048")]
        Res2560x2048 = 43,
        [System.ComponentModel.Description("768x288")]
        Res768x288 = 66,
        [System.ComponentModel.Description("160x112")]
        Res160x112 = 60,
        [System.ComponentModel.Description("160x144")]
        Res160x144 = 61,
        [System.ComponentModel.Description("176x144")]
        Res176x144 = 3,
        [System.ComponentModel.Description("352x288")]
        Res352x288 = 8,
        [System.ComponentModel.Description("704x570")]
        Res704x570 = 44,
        /// <summary>
        /// 704x576 (16), 720x576 (58) and 768x576 (17) share a height but have codes far apart, so
        /// neighbouring sizes do not imply neighbouring codes.
        /// </summary>
        [System.ComponentModel.Description("704x576")]
        Res704x576 = 16,
        [System.ComponentModel.Description("1408x1152")]
        Res1408x1152 = 63,
        [System.ComponentModel.Description("160х90")]
        Res160x90 = 25,
        [System.ComponentModel.Description("320х180")]
        Res320x180 = 26,
        [System.ComponentModel.Description("480х270")]
        Res480x270 = 27,
        [System.ComponentModel.Description("640x360")]
        Res640x360 = 13,
        [System.ComponentModel.Description("800x450")]
        Res800x450 = 28,
        [System.ComponentModel.Description("854x480")]
        Res854x480 = 29,
        [System.ComponentModel.Description("1280x720")]
        Res1280x720 = 18,
        [System.ComponentModel.Description("1366x768")]
        Res1366x768 = 30,
        [System.ComponentModel.Description("1920x1080")]
        Res1920x1080 = 22,
        [System.ComponentModel.Description("2048x1152")]
        Res2048x1152 = 45,
        [System.ComponentModel.Description("2560x1440")]
        Res2560x1440 = 46,
        [System.ComponentModel.Description("320x200")]
        Res320x200 = 47,
        [System.ComponentModel.Description("400x240")]
        Res400x240 = 48,
        [System.ComponentModel.Description("640x400")]
        Res640x400 = 49,
        [System.ComponentModel.Description("800x480")]
        Res800x480 = 50,
        [System.ComponentModel.Description("1280x800")]
        Res1280x800 = 51,
        [System.ComponentModel.Description("1440x900")]
        Res1440x900 = 52,
        [System.ComponentModel.Description("1680x1050")]
        Res1680x1050 = 53,
        [System.ComponentModel.Description("1920x1200")]
        Res1920x1200 = 23,
        [System.ComponentModel.Description("2560x1600")]
        Res2560x1600 = 54,
        [System.ComponentModel.Description("320x176")]
        Res320x176 = 69,
        [System.ComponentModel.Description("704x288")]
        Res704x288 = 12,
        [System.ComponentModel.Description("176x120")]
        Res176x120 = 2,
        [System.ComponentModel.Description("352x240")]
        Res352x240 = 7,
        [System.ComponentModel.Description("704x480")]
        Res704x480 = 15,
        [System.ComponentModel.Description("1600x1024")]
        Res1600x1024 = 55,
        [System.ComponentModel.Description("1152x900")]
        Res1152x900 = 56,
        [System.ComponentModel.Description("1120x832")]
        Res1120x832 = 57,
        /// <summary>
        /// 640x368 (65) and 640x360 (13) differ by only eight rows yet have unrelated codes.
        /// </summary>
        [System.ComponentModel.Description("640x368")]
        Res640x368 = 65,
        [System.ComponentModel.Description("704x240")]
        Res704x240 = 11,
        [System.ComponentModel.Description("704x528")]
        Res704x528 = 64,
        [System.ComponentModel.Description("720x576")]
        Res720x576 = 58,
        /// <summary>
        /// The trailing comma after the last member is allowed in C# and adds no member.
        /// </summary>
        [System.ComponentModel.Description("800x592")]
        Res800x592 = 62,
    }
}


namespace Gardalor.Config
{
    using System;
    using Gardalor.Common;

    /// <summary>
    /// NotSelected is fixed at 0 and the rest follow implicitly, MJPEG = 1 through RTP = 6.
    /// Inserting a member before the end shifts every later value, including those that serialized
    /// settings hold. RTP is the only member without a Description attribute.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public enum VideoStreamFormats {
        /// <summary> Формат кодека видеопотока не выбран </summary>
        [System.ComponentModel.Description("")]
        NotSelected = 0,
        /// <summary>Motion JPEG формат кодека видеопотока </summary>
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.StreamFormatMJPEG")]
        MJPEG,
        /// <summary>MPEG4-Part2 формат кодека видеопотока </summary>
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.StreamFormatMPEG4_Part2")]
        MPEG4_Part2,
        /// <summary>H264/MPEG4-Part10 формат кодека видеопотока </summary>
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.StreamFormatH264")]
        H264,
        /// <summary> Hevc формат кодека видеопотока </summary>
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.StreamFormatH265")]
        Hevc,
        /// <summary>MxPeg формат кодека видеопотока </summary>
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.StreamFormatMxPeg")]
        MxPeg,
        /// <summary>The camera's own RTP stream, taken as it comes.</summary>
        RTP,
    };
}
