using System;
using System.Collections.Generic;

namespace ConfigStorage.Rest.Configure.Objects
{
    /// <summary>
    /// Contains list of removed camera ids and removed user names.
    /// </summary>
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    public class RemovedUsersAndCamerasDto
    {
        /// <summary>
        /// List of removed user names.
        /// </summary>
        public List<String> RemovedUserNames { get; set; }

        /// <summary>
        /// List of removed camera ids.
        /// </summary>
        public List<Guid> RemovedCameras { get; set; }

        /// <summary>
        /// List of camera ids, that are not found on target server.
        /// </summary>
        public List<Guid> NotFoundCameras { get; set; }
    }
}
