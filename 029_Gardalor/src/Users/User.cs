using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(Gardalor.ActiveDirectory.ActiveDirectoryGroup))]
    public class User
    {
        // <gen>
        public string Name { get; set; }
        public UserGroup Group { get; set; }
        public string PassHash { get; set; }
        public string DisplayName { get; set; }
        public Guid Id { get; set; }
        /// <summary>The user's credentials as the server passes them on (name and password hash).</summary>
        public AuthInfo GetAuthInfo() { return new AuthInfo { UserName = Name, Password = PassHash, UserType = UserType.User, IsExternalUser = IsExternal }; }
        public bool IsExternal { get; set; }
        public string Comment { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsUnionUser { get; set; }
        /// <summary>Stores the new password hash (the observer is handed the hash, not the password).</summary>
        public void ApplyPassword(string newPasswordHash) { PassHash = newPasswordHash; }
        public string UserName => Name;
        // </gen>
    }
}
