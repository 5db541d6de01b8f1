namespace Gardalor
{
    /// <summary>The archive's debug settings.</summary>
    public partial class DebugParams
    {
        public DebugLoggerParams DebugLoggerParams { get; set; } = new DebugLoggerParams();
    }

    public partial class DebugServerParams
    {
        /// <summary>No database backups (nbackup) even where the edition has them.</summary>
        public bool DisableDbBackups { get; set; }
    }

    public class DebugLoggerParams
    {
        /// <summary>Log every archive file the archive deletes.</summary>
        public bool EnableLogArchiveDeletingFiles { get; set; }
    }
}
