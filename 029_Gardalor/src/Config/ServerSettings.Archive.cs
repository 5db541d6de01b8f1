using System.Collections.Generic;

namespace Gardalor.Config
{
    /// <summary>
    /// The server's settings (the rest of the class is the config model's); this part holds the
    /// archive drives the archive reads.
    /// </summary>
    public partial class ServerSettings
    {
        public List<ArchiveDriveSettings> archiveDrivesList { get; set; } = new List<ArchiveDriveSettings>();
    }
}
