/*
 * Defines the map and profile shapes sent to clients, and the ProfileBuilder that turns a user
 * group's security maps into profiles. GetUserProfiles takes the maps assigned to the group. It
 * keeps a map only if at least one enabled channel bound to it leaves the group real-time or
 * archive access. Each kept map becomes a profile whose cells list the bound cameras by position.
 * Both steps scan every ChannelsBindings entry, which is keyed by channel id.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.Config;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices;
using System;
using AccessRules;

namespace ConfigStorage.RequestProcessors.ServerSideCommandsProcessors.Profiles
{
    [Serializable]
    [ConfigStorageRequest]
    public class MapInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    [Serializable]
    [ConfigStorageRequest]
    public class Profile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public GridTypes GridType { get; set; }
        public List<ProfileCell> Cells { get; set; }
    }

    [Serializable]
    [ConfigStorageRequest]
    public class ProfileCell
    {
        public int Position { get; set; }
        public Guid CameraId { get; set; }
    }
}

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors.Profiles;

    internal class ProfileBuilder
    {
        private readonly CommonConfig m_commonConfig;

        public ProfileBuilder(CommonConfig commonConfig)
        {
            m_commonConfig = commonConfig;
        }

        public IEnumerable<Profile> GetUserProfiles(UserGroup group)
        {
            List<Profile> profiles = new List<Profile>();
            var secMapsInGroup = m_commonConfig.GetUsersGroupSecMaps(group.Id);
            foreach (var secMap in secMapsInGroup)
            {
                // A map listed for the group is still dropped when no enabled bound channel grants
                // the group real-time or archive access.
                if (!IsGroupGrantedSecMapAccess(secMap, group))
                    continue;

                Profile profile = CreateProfile(secMap);
                profiles.Add(profile);
            }
            return profiles;
        }

        private bool IsGroupGrantedSecMapAccess(SecMap secMap, UserGroup group)
        {
            foreach (var channelBindingsKvp in m_commonConfig.ChannelsBindings)
            {
                var channelsBindings = channelBindingsKvp.Value;
                if (channelsBindings.MapContainsSecMap(secMap))
                {
                    var channelId = channelBindingsKvp.Key;
                    // Disabled channels are skipped, so a map whose only bound channels are
                    // disabled is denied.
                    if (m_commonConfig.ChannelsConfig.GetChannel(channelId).IsDisabled)
                        continue;

                    var isRealTime = !channelsBindings.IsRealTimeForbidden(group);
                    var isArchive = !channelsBindings.IsArchiveForbidden(group);
                    // Either right is enough: a channel where real-time is forbidden but archive
                    // is allowed still grants access to the map.
                    if (isRealTime || isArchive)
                        return true;
                }
            }
            return false;
        }

        private Profile CreateProfile(SecMap secMap)
        {
            var profile = new Profile
            {
                Id = secMap.Id,
                Name = secMap.Name,
                GridType = secMap.GridType,
                Cells = new List<ProfileCell>()
            };
            foreach (var channelsBindingsKvp in m_commonConfig.ChannelsBindings)
            {
                var channelsBindings = channelsBindingsKvp.Value;
                // FirstOrDefault takes only the first binding of this map for a channel, so each
                // channel appears at most once per profile, with that binding's index as its
                // position.
                var secMapPair = channelsBindings.MapsList.FirstOrDefault(pair => pair.secMap.Id == secMap.Id);
                if (secMapPair != null)
                {
                    // The dictionary key is the channel id, which is stored here as CameraId.
                    var cameraId = channelsBindingsKvp.Key;
                    var profileCell = new ProfileCell()
                    {
                        Position = secMapPair.index,
                        CameraId = cameraId
                    };
                    profile.Cells.Add(profileCell);
                }
            }
            return profile;
        }
    }
}
