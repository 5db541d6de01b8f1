using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;

namespace Gardalor.Config
{
    /// <summary>A user of the config: name, password, group, and whether it comes from an outside directory.</summary>
    [Serializable]
    public class User
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Password { get; set; }
        public UserGroup Group { get; set; }
        public bool IsExternal { get; set; }
        public string UserName => Name;

        public AuthInfo GetAuthInfo() => new AuthInfo { UserName = Name, Password = Password, IsExternalUser = IsExternal };
    }
}
