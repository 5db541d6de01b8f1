using System;

namespace EventUtilities
{
    public static class ArchiveConstants
    {
        /// <summary>
        /// Bounds the archive settings of a channel are clamped to.
        /// </summary>
        public static class RecordingLimits
        {
            public const int MinPreMotionRecSecs = 0;
            public const int MaxPreMotionRecSecs = 30;
            public const int MinPostMotionRecSecs = 0;
            public const int MaxPostMotionRecSecs = 300;
            public const int MinRecordFps = 1;
        }
    }
}
