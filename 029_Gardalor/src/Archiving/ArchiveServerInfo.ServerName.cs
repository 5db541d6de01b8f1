namespace Gardalor.Archiving
{
    /// <summary>The name of the server the archive belongs to (filled in from the config when the info is sent).</summary>
    public partial class ArchiveServerInfo
    {
        public string ServerName { get; set; }
    }
}
