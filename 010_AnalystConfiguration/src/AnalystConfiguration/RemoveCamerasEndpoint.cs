/*
 * Handles a POST that removes cameras, then removes any user groups left with no channel access,
 * together with their users. The requested ids are split into those present in the channel
 * configuration and those absent. Absent ids are only logged and reported, while present ones are
 * removed from both the channel configuration and the channel bindings. Group cleanup runs only
 * after at least one camera was removed, and it looks at the bindings that remain, so the order of
 * the two steps matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using AccessRules;
using AppEnvironment;
using ConfigStorage.Rest.Configure.Objects;
using ConfigStorage.Rest.Configure.Objects.Channels;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
    class RemoveCamerasEndpoint : RestEndpointBase
    {
        private static readonly Logger WrongCameraGuids = ErrorLog.GetByName("RemoveCamerasAndTheirUsersResource");

        public override object Post(CommonConfig commonConfig, string contentJson)
        {
            var content = JsonConvert.DeserializeObject<RemoveCamerasDto>(contentJson);
            List<Guid> cameraGuids = content.CamerasIds;

            var channelConfig = commonConfig.ChannelsConfig;
            // The returned list, stored in notFoundCameras, holds the ids that were found; the ids
            // that were not found arrive through the out parameter notFoundCamerasList.
            var notFoundCameras = DivideCamerasOnFoundNotfound(cameraGuids, channelConfig, out var notFoundCamerasList);

            var removedUserNames = new List<string>();
            if (notFoundCameras.Any())
            {
                foreach (var cameraGuid in notFoundCameras)
                {
                    channelConfig.RemoveSecChannel(cameraGuid);
                    // The binding is removed as well, so the group scan below no longer sees this
                    // camera.
                    commonConfig.ChannelsBindings.Remove(cameraGuid);
                }

                removedUserNames = FindAndRemoveUsers(commonConfig);
            }

            return new RemovedUsersAndCamerasDto()
            {
                RemovedCameras = notFoundCameras,
                RemovedUserNames = removedUserNames,
                NotFoundCameras = notFoundCamerasList
            };
        }

        /// <summary>
        /// Both lists keep the input order, and a duplicate id lands in its list once per
        /// occurrence. The absent ids are written to the error log in a single line.
        /// </summary>
        private static List<Guid> DivideCamerasOnFoundNotfound(List<Guid> allCameras, ChannelsConfig channelConfig,
            out List<Guid> notFoundCameras)
        {
            var foundCameras = new List<Guid>();
            notFoundCameras = new List<Guid>();

            foreach (var cameraGuid in allCameras)
            {
                if (channelConfig.HasSecChannel(cameraGuid))
                {
                    foundCameras.Add(cameraGuid);
                }
                else
                {
                    notFoundCameras.Add(cameraGuid);
                }
            }

            if (notFoundCameras.Any())
            {
                WrongCameraGuids.Error("Could not find cameras with IDs: " + string.Join(", ", notFoundCameras));
            }

            return foundCameras;
        }

        private static List<string> FindAndRemoveUsers(CommonConfig commonConfig)
        {
            var removedUsers = new List<string>();

            var allGroups = commonConfig.UserGroups.ToList();
            // First throws if no user is named root; the root user's group is never considered for
            // removal.
            var rootUser = commonConfig.Users.First(user => user.Name == "root");
            var rootGroupId = rootUser.Group.Id;
            var bindings = commonConfig.ChannelsBindings;

            var groupsWithoutChannels = new List<UserGroup>();
            foreach (var group in allGroups)
            {
                var groupId = group.Id;

                if (groupId == rootGroupId)
                {
                    continue;
                }

                // A group is kept when at least one remaining binding allows it real-time, archive
                // or configuration access. With no bindings left, every non-root group is removed.
                var hasGroupRootAccess = bindings.Keys.ToList().Exists(cameraGuid
                    => !bindings[cameraGuid].IsRealTimeForbidden(group)
                    || !bindings[cameraGuid].IsArchiveForbidden(group)
                    || !bindings[cameraGuid].IsConfigureForbidden(group));

                if (!hasGroupRootAccess)
                {
                    groupsWithoutChannels.Add(group);
                }
            }

            var idGroupsWithoutChannels = new HashSet<Guid>(groupsWithoutChannels.Select(group => group.Id));

            var usersFromGroupsWithoutChannels = commonConfig.Users.Where(
                user => idGroupsWithoutChannels.Contains(user.Group.Id)).ToList();

            // Users are removed before their groups, and each removed user's name is collected for
            // the response.
            foreach (var user in usersFromGroupsWithoutChannels)
            {
                commonConfig.RemoveUser(user);
                removedUsers.Add(user.Name);
            }

            foreach (var group in groupsWithoutChannels)
            {
                commonConfig.RemoveUserGroup(group);
            }
            return removedUsers;
        }
    }
}
