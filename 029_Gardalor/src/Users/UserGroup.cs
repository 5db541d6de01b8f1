using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    /// <summary>A group of users and the rights the group gives.</summary>
    [Serializable]
    public class UserGroup
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool CanConfigure { get; set; }
        public bool CanTransmitSound { get; set; }
        public bool CanAccessEditingAnalystPluginsInClient { get; set; }
        public bool IsLimitOfClientConnectionsPerUserEnabled { get; set; }
        public int LimitOfClientConnectionsPerUser { get; set; }
        public bool CanAccessArchiveEpisodes { get; set; }
        public List<Guid> ForbiddenAnaliticModules { get; set; } = new List<Guid>();

        /// <summary>The rights a new group starts with: viewing and sound, but no configuring.</summary>
        public void GrantDefaultPermissions()
        {
            CanConfigure = false;
            CanTransmitSound = true;
            CanAccessArchiveEpisodes = true;
            CanAccessEditingAnalystPluginsInClient = false;
        }
    }
}
