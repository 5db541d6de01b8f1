using System;

namespace Gardalor.Config
{
    /// <summary>Settings of the archive service shared by the servers of the system.</summary>
    [Serializable]
    public partial class ArchiveServiceSettings
    {
    }
}
