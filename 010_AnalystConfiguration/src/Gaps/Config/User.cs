using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class User
    {
        // <gen>
        public string Name { get; set; }
        public UserGroup Group { get; set; }
        public string PassHash { get; set; }
        public string DisplayName { get; set; }
        public Guid Id { get; set; }
        public AuthInfo GetAuthInfo() { throw new NotImplementedException(); }
        public bool IsExternal { get; set; }
        public string Comment { get; set; }
        public bool IsBlocked { get; set; }
        public bool IsUnionUser { get; set; }
        public void ApplyPassword(string newPassword) { throw new NotImplementedException(); }
        // </gen>
    }
}
