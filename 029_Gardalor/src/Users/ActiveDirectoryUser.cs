using System;
using Gardalor.Config;

namespace Gardalor.ActiveDirectory
{
    /// <summary>
    /// A user of a directory (Active Directory or another LDAP server). The login is kept as given
    /// (Name, also the bind name); "DOMAIN\name" and "name@domain" give the domain, and FullUserName
    /// is the principal name "name@domain" (the login itself when it names no domain).
    /// </summary>
    [Serializable]
    public class ActiveDirectoryUser : User
    {
        public ActiveDirectoryUser(string userName, string password) : this(userName, password, string.Empty)
        {
        }

        public ActiveDirectoryUser(string userName, string password, string objectSid)
        {
            Name = userName ?? string.Empty;
            DomainPassword = password;
            ObjectSid = objectSid;
            IsExternal = true;

            var slash = Name.IndexOf('\\');
            var at = Name.LastIndexOf('@');
            if (slash > 0)
            {
                Domain = Name.Substring(0, slash);
                FullUserName = Name.Substring(slash + 1) + "@" + Domain;
            }
            else if (at > 0)
            {
                Domain = Name.Substring(at + 1);
                FullUserName = Name;
            }
            else
            {
                Domain = string.Empty;
                FullUserName = Name;
            }
        }

        public string Domain { get; set; }
        public string FullUserName { get; set; }
        public string DomainPassword { get; set; }
        public string ObjectSid { get; set; }
    }
}
