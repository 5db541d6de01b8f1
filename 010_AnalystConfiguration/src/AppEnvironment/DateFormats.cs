namespace AppEnvironment
{
    /// <summary>Date formats of the HTTP answers.</summary>
    public static class DateFormats
    {
        /// <summary>ISO 8601 UTC with milliseconds, e.g. 2026-12-13T10:00:00.000Z.</summary>
        public const string Standard = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
    }
}
