using System.Collections.Generic;
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// The debugger shows name, id and depth for each group, which helps when checking a tree read
    /// from the server.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} Id={Id} Depth={Depth}")]
    internal class DeviceGroup : IGroupKeyProvider
    {
        /// <summary>
        /// Backing fields hold whatever the JSON reply gives; a key absent from the reply leaves
        /// its field null, or zero for Depth.
        /// </summary>
        string m_DeviceGroupId;
        string m_Name;
        string m_Description;
        int m_Depth;
        NamedEntity m_ParentGroupId;

        #region Public properties

        /// <summary>
        /// Gets or sets the ID of device group.
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get { return m_DeviceGroupId; }
            set { m_DeviceGroupId = value; }
        }
        /// <summary>
        /// Returns the parent group's Id; when the reply has no
        /// "parent_id", the property stays null and this call returns null.
        /// </summary>
        public string ResolveGroupKey() => ParentGroupId?.Id;
        /// <summary>
        /// Gets or sets the name of device group.
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Gets or sets the description of device group.
        /// </summary>
        [JsonProperty("description")]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Gets or sets the depth of device group in the hierarchical structure of system
        /// </summary>
        [JsonProperty("depth")]
        public int Depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        /// <summary>
        /// Gets or sets the parent group info
        /// </summary>
        [JsonProperty("parent_id")]
        public NamedEntity ParentGroupId
        {
            get { return m_ParentGroupId; }
            set { m_ParentGroupId = value; }
        }
        #endregion
    }


    /// <summary>
    /// One page of device groups as the server returns it, with "total" kept as a string exactly as
    /// received.
    /// </summary>
    internal class DeviceGroupList
    {
        /// <summary>
        /// Kept as text, so count arithmetic needs a parse first.
        /// </summary>
        string m_Total;
        /// <summary>
        /// Starts empty so a reply with no rows yields zero groups rather than null.
        /// </summary>
        List<DeviceGroup> m_Rows = new List<DeviceGroup>();
        [JsonProperty("total")]
        public string Total
        {
            get { return m_Total; }
            set { m_Total = value; }
        }
        /// <summary>
        /// A null "rows" value is skipped, so the initialised empty list stays in place and callers
        /// can iterate without a null check.
        /// </summary>
        [JsonProperty("rows", NullValueHandling = NullValueHandling.Ignore)]
        public List<DeviceGroup> Rows
        {
            get { return m_Rows; }
            set { m_Rows = value; }
        }
    }

}
