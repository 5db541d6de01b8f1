using System;
using Gardalor.Config;

namespace Gardalor.ActiveDirectory
{
    /// <summary>A directory group given rights in the config: its name, domain and security identifier.</summary>
    [Serializable]
    public class ActiveDirectoryGroup : User
    {
        /// <summary>For the config's XML (its fields come from the file).</summary>
        public ActiveDirectoryGroup()
        {
            IsExternal = true;
        }

        public ActiveDirectoryGroup(string groupName, string domain, string objectSid)
        {
            GroupName = groupName;
            Domain = domain;
            ObjectSid = objectSid;
            Name = string.IsNullOrEmpty(domain) ? groupName : domain + "\\" + groupName;
            IsExternal = true;
        }

        public string GroupName { get; set; }
        public string Domain { get; set; }
        public string ObjectSid { get; set; }
    }
}
