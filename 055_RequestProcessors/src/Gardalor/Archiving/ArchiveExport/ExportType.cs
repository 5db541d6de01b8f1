namespace Gardalor.Archiving.ArchiveExport
{
    /// <summary>What an archive export writes.</summary>
    public enum ExportType
    {
        Video
    }
}
