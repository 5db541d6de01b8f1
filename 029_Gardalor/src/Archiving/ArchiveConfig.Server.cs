namespace Gardalor.Archiving
{
    public partial class ArchiveConfig
    {
        /// <summary>The server restarts the machine when the archive stops writing.</summary>
        public bool IsRebootIfArchiveProblemDetected { get; set; }
    }
}
