namespace ArchiveCommon
{
    public static class TimeFormats
    {
        /// <summary>
        /// Times in archive file names and database queries.
        /// </summary>
        public const string CREATE_ARCHIVE_FILE_DATETIME_INVARIANT = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Times in logs, to the tick.
        /// </summary>
        public const string Precise = "yyyy-MM-dd HH:mm:ss.fffffff";
    }
}
