/*
 * Builds UserAccessInfo from a user's group settings. CreateUserAccessInfo copies the group's
 * rights and leaves AllowedChannels null. GetUserAccessRights calls it and then fills
 * AllowedChannels from the config's channel bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Logging;

namespace RequestProcessors
{
    public class UserAccessMapper
    {
        public UserAccessInfo CreateUserAccessInfo(User user)
        {
            UserGroup group = user.Group;
            var rights = new UserRights
            {
                ForbiddenAnalyticModules = group.ForbiddenAnaliticModules.Select(analModuleId => analModuleId),
                CanEditAnalyticPlugins = group.CanAccessEditingAnalystPluginsInClient,
                CanConfigure = group.CanConfigure,
                AllowedChannels = null
            };
            var accessInfo = new UserAccessInfo
            {
                UserName = user.Name,
                Rights = rights
            };
            return accessInfo;
        }

        public UserAccessInfo GetUserAccessRights(User user, CommonConfig config)
        {
            var allowedChannels = new List<Guid>();
            // With a null config the list stays empty rather than null.
            if (config != null)
            {
                // A channel is allowed when either real-time or archive viewing is not forbidden
                // for the group, so a channel where only real-time viewing is forbidden still
                // appears.
                allowedChannels = config.ChannelsBindings
                    .Where(cb => !cb.Value.IsRealTimeForbidden(user.Group) || !cb.Value.IsArchiveForbidden(user.Group))
                    .Select(cb => cb.Key)
                    .ToList();
            }
            UserAccessInfo accessInfo = CreateUserAccessInfo(user);
            accessInfo.Rights.AllowedChannels = allowedChannels;
            return accessInfo;
        }
    }
}
