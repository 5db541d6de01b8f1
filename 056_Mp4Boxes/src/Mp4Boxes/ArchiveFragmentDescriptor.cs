using System;

namespace Mp4Boxes
{
    /// <summary>
    ///     Архивный фрагмент
    /// </summary>
    public class ArchiveFragmentDescriptor
    {
        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="startTime">Время начала фрагмента</param>
        /// <param name="endTime">Время окончания фрагмента</param>
        /// <param name="mediaPath">Путь к файлу</param>
        /// <param name="rtspPort">Номер порта для подключения к устройству</param>
        public ArchiveFragmentDescriptor(DateTime startTime, DateTime endTime, string mediaPath, int rtspPort = -1)
        {
            // The constructor does not check that the end time is after the start time, and it
            // accepts a null path as given.
            MediaPath = mediaPath;
            EndTime = endTime;
            StartTime = startTime;
            RtspPort = rtspPort;
        }
        public DateTime StartTime { get; }

        public DateTime EndTime { get; }
        public string MediaPath { get; }

        /// <summary>
        /// Stays -1 when the caller gives no port.
        /// </summary>
        public int RtspPort { get; }
    }
}
