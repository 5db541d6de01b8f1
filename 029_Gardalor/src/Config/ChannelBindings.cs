using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    /// <summary>Where a channel is shown: one view (map) of the system.</summary>
    [Serializable]
    public class ChannelMapPlacement
    {
        public SecMap secMap { get; set; }

        /// <summary>The cell of the view the channel is shown in.</summary>
        public int index { get; set; }
    }

    /// <summary>
    /// Which servers a channel belongs to (its own, reserve, replication, analytics, previous)
    /// and which user groups may not watch, play back or configure it.
    /// </summary>
    [Serializable]
    public class ChannelBindings
    {
        public Guid ServerId { get; set; }
        public Guid ReservedServerId { get; set; }
        public Guid ReplicationServerId { get; set; }
        public Guid VideoAnalyticsServerId { get; set; }
        public Guid PreviousServerId { get; set; }
        public List<UserGroup> ForbiddenGroupsRT { get; set; } = new List<UserGroup>();
        public List<UserGroup> ForbiddenGroupsArchive { get; set; } = new List<UserGroup>();
        public List<UserGroup> ForbiddenGroupsConfigure { get; set; } = new List<UserGroup>();
        public List<ChannelMapPlacement> MapsList { get; set; } = new List<ChannelMapPlacement>();

        private static bool Has(List<UserGroup> list, Guid groupId) => list.Any(g => g.Id == groupId);

        private static void Add(List<UserGroup> list, UserGroup group)
        {
            if (group != null && !Has(list, group.Id))
                list.Add(group);
        }

        public bool IsUseRemoteVideoAnalyticsServer() => VideoAnalyticsServerId != Guid.Empty;

        public bool IsRealTimeForbidden(UserGroup group) => group != null && Has(ForbiddenGroupsRT, group.Id);
        public bool IsArchiveForbidden(UserGroup group) => group != null && Has(ForbiddenGroupsArchive, group.Id);
        public bool IsConfigureForbidden(UserGroup group) => group != null && Has(ForbiddenGroupsConfigure, group.Id);
        public bool IsRealTimeForbidden(Guid groupId) => Has(ForbiddenGroupsRT, groupId);
        public bool IsArchiveForbidden(Guid groupId) => Has(ForbiddenGroupsArchive, groupId);
        public bool IsConfigureForbidden(Guid groupId) => Has(ForbiddenGroupsConfigure, groupId);

        public void ForbidRealTimeForGroup(UserGroup group) => Add(ForbiddenGroupsRT, group);
        public void ForbidArchiveForGroup(UserGroup group) => Add(ForbiddenGroupsArchive, group);
        public void ForbidConfigureForGroup(UserGroup group) => Add(ForbiddenGroupsConfigure, group);
        public void AllowRealTimeForGroup(UserGroup group) => ForbiddenGroupsRT.RemoveAll(g => group != null && g.Id == group.Id);
        public void AllowArchiveForGroup(UserGroup group) => ForbiddenGroupsArchive.RemoveAll(g => group != null && g.Id == group.Id);
        public void AllowConfigureForGroup(UserGroup group) => ForbiddenGroupsConfigure.RemoveAll(g => group != null && g.Id == group.Id);

        public List<Guid> GetAllForbiddenRealTimeGroups() => ForbiddenGroupsRT.Select(g => g.Id).ToList();
        public List<Guid> GetAllForbiddenArchiveGroups() => ForbiddenGroupsArchive.Select(g => g.Id).ToList();
        public List<Guid> GetAllForbiddenConfigureGroups() => ForbiddenGroupsConfigure.Select(g => g.Id).ToList();

        /// <summary>The views the channel is placed in.</summary>
        public List<SecMap> MapSecMaps() => MapsList.Where(p => p.secMap != null).Select(p => p.secMap).ToList();

        public bool MapContainsSecMap(SecMap map) => MapsList.Any(p => p.secMap != null && p.secMap.Id == map.Id);

        public int MapIndexBySecMap(SecMap map) => MapsList.First(p => p.secMap != null && p.secMap.Id == map.Id).index;

        public void MapAdd(SecMap map, int index)
        {
            MapRemoveSecMap(map);
            MapsList.Add(new ChannelMapPlacement { secMap = map, index = index });
        }

        public void MapRemoveSecMap(SecMap map) => MapsList.RemoveAll(p => p.secMap != null && p.secMap.Id == map.Id);

        /// <summary>Forgets the group in all three lists.</summary>
        public void RemoveGroup(Guid groupId)
        {
            ForbiddenGroupsRT.RemoveAll(g => g.Id == groupId);
            ForbiddenGroupsArchive.RemoveAll(g => g.Id == groupId);
            ForbiddenGroupsConfigure.RemoveAll(g => g.Id == groupId);
        }
    }
}
