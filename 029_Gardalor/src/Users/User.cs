using System;

namespace Gardalor.Config
{
    /// <summary>A user of the config: name, password, and whether it is blocked or comes from an outside directory.</summary>
    [Serializable]
    public class User
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Password { get; set; }
        public string Comment { get; set; }
        public bool IsExternal { get; set; }
        public UserGroup Group { get; set; }
        public bool IsBlocked { get; set; }
        public string UserName => Name;

        public AuthInfo GetAuthInfo() => new AuthInfo { UserName = Name, Password = Password, IsExternalUser = IsExternal };
    }
}
