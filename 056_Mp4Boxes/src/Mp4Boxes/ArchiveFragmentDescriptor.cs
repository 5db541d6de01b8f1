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
        /// <param name="fileSize">Ожидаемый размер файла в байтах</param>
        public ArchiveFragmentDescriptor(DateTime startTime, DateTime endTime, string mediaPath, int fileSize = -1)
        {
            // The constructor does not check that the end time is after the start time, and it
            // accepts a null path as given.
            MediaPath = mediaPath;
            EndTime = endTime;
            StartTime = startTime;
            FileSize = fileSize;
        }
        public DateTime StartTime { get; }

        public DateTime EndTime { get; }
        public string MediaPath { get; }

        /// <summary>
        /// Stays -1 when the caller gives no size; a download shorter than the size is taken as broken.
        /// </summary>
        public int FileSize { get; }
    }
}
