using Gardalor.Common;


namespace Gardalor.Config
{
    /// <summary>
    /// Типы используемых потоков видеокамер.
    /// </summary>
    public enum CameraStreamRole {
        /// <summary>
        /// Зарезервированный для архива.
        /// </summary>
        [FieldOnly]
        Archive = 1,
        /// <summary>
        /// Зарезервированный для видеоаналитики.
        /// </summary>
        [FieldOnly]
        VideoAnalysis = 2,

        DesktopClient = 3,

        MobileClient = 4,

        MainStream = 5,

        SubStream = 6,

        Audio = 7,

        Live = 8,

        Record = 9,

        ImageSource = 10,

    };

    public enum RotationModes
    {
        None = 0,
        By90ClockwiseDegree = 1,
        By90AntiClockwiseDegree = 2,
        By180Degree = 3
    }

    /// <summary>
    /// Роль сервера.
    /// </summary>
    public enum ServerRole
    {
        /// <summary>
        /// Solo is 0, so an unset or default role means Solo.
        /// </summary>
        Solo = 0,
        ArchiveServer = 1,
        VideoAnalyticsServer = 2,
        // A server that only runs detection and tracking for others; the base detection analyst stays idle there.
        DetectionTracking = 3,
        // A telephony server; the safety-gear analyst (007) stays idle there.
        Telephony = 4,
        // A server that relays its channels' motion maps to the heat-map server (054).
        HmrfClient = 5
    }
}
