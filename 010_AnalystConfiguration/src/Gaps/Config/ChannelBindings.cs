using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class ChannelBindings
    {
        // <gen>
        public Guid ServerId { get; set; }
        public bool IsArchiveForbidden(object group) { throw new NotImplementedException(); }
        public Guid ReplicationServerId { get; set; }
        public Guid VideoAnalyticsServerId { get; set; }
        public Guid ReservedServerId { get; set; }
        public List<UserGroup> ForbiddenGroupsRT { get; set; }
        public List<UserGroup> ForbiddenGroupsArchive { get; set; }
        public List<UserGroup> ForbiddenGroupsConfigure { get; set; }
        public void ForbidRealTimeForGroup(object group) { throw new NotImplementedException(); }
        public void ForbidArchiveForGroup(object group) { throw new NotImplementedException(); }
        public void ForbidConfigureForGroup(object group) { throw new NotImplementedException(); }
        public bool IsRealTimeForbidden(UserGroup userGroupId) { throw new NotImplementedException(); }
        public List<Guid> GetAllForbiddenArchiveGroups() { throw new NotImplementedException(); }
        public void GetAllForbiddenRealTimeGroups() { throw new NotImplementedException(); }
        public void GetAllForbiddenConfigureGroups() { throw new NotImplementedException(); }
        public void AllowRealTimeForGroup(UserGroup userGroup) { throw new NotImplementedException(); }
        public void AllowArchiveForGroup(UserGroup userGroup) { throw new NotImplementedException(); }
        public void AllowConfigureForGroup(UserGroup userGroup) { throw new NotImplementedException(); }
        public bool IsConfigureForbidden(UserGroup group) { throw new NotImplementedException(); }
        public List<SecMap> MapSecMaps() { throw new NotImplementedException(); }
        public void MapRemoveSecMap(object map) { throw new NotImplementedException(); }
        public Guid PreviousServerId { get; set; }
        public List<object> MapsList { get; set; }
        public bool MapContainsSecMap(object map) { throw new NotImplementedException(); }
        public int MapIndexBySecMap(object map) { throw new NotImplementedException(); }
        public void MapAdd(object map, object gridIndex) { throw new NotImplementedException(); }
        public void RemoveGroup(object id) { throw new NotImplementedException(); }
        // </gen>
    }
}
