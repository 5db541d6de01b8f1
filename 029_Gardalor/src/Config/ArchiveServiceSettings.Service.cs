using Logging;

namespace Gardalor.Config
{
    /// <summary>Where the archive service (episodes, drives, storage status) is and how the servers sign in to it.</summary>
    public partial class ArchiveServiceSettings
    {
        public bool IsArchiveServiceEnabled { get; set; }

        public string ArchiveServiceUrl { get; set; }

        public BasicAuthorizationCredentials Credential { get; set; } = new BasicAuthorizationCredentials();
    }
}
