/*
 * Converts the server's common configuration into the messenger-facing DTO config, and finds
 * channels with either of two face analysts attached. ToMessengerCommonConfig maps servers,
 * channels, users and user groups one to one. It fills each group's forbidden archive and realtime
 * lists by walking every channel's binding, and flags face recognition per channel using the same
 * two analyst ids. Servers, channels and groups come back as lazy LINQ sequences, while users are
 * copied into a list at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using ProductInfoProvider = MessengerBotCommon.ProductInfoProvider;

namespace SmartAssistantHandlers
{
    internal static class ConfigExtensions
    {
        /// <summary>
        /// Returns the ids of channels whose AttachedAnalysts holds either analyst id, in
        /// SecChannels order. Each channel appears at most once even with both ids attached, and
        /// the list is empty when none match.
        /// </summary>
        public static IEnumerable<Guid> GetAttachedAnalystChannelIds(this Gardalor.Config.CommonConfig config)
        {
            var list = new List<Guid>();

            foreach (var channel in config.ChannelsConfig.SecChannels)
            {
                if (channel.AttachedAnalysts.Contains(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613")) ||
                    channel.AttachedAnalysts.Contains(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240")))//Identifications FaceRec and Face Detection
                {
                    list.Add(channel.Id);
                }
            }

            return list;
        }

        /// <summary>
        /// Because servers, channels and userGroups use Select, their projections run only when the
        /// result is enumerated, and again on every enumeration. That covers the ChannelsBindings
        /// lookups, time zone calls and forbidden-channel scans, so they read the config as it is
        /// then.
        /// </summary>
        public static MessengerCommonConfig ToMessengerCommonConfig(this Gardalor.Config.CommonConfig config)
        {
            // Url is the IP and port joined by a colon, with no scheme prefix.
            var servers = config.Servers.Select(secServer => new XmlServerInfo
            {
                Id = secServer.Id,
                Name = secServer.Name,
                Url = $"{secServer.ServerNetworkInfo.Ip}:{secServer.ServerNetworkInfo.Port}"
            });

            // AttachedToServer comes from the channel's ChannelsBindings entry, indexed by channel
            // id. The same binding table feeds the per-group forbidden lists.
            var channels = config.ChannelsConfig.SecChannels.Select(channel => new XmlChannelInfo
            {
                Id = channel.Id,
                Name = channel.Name,
                Description = channel.Description,
                IsDisabled = channel.IsDisabled,
                AttachedToServer = config.ChannelsBindings[channel.Id].ServerId,
                IsSoundOn = channel.IsSoundOn,
                IsArchivingEnabled = channel.ArchiveEnabled,
                IsPtzOn = channel.IsPTZ,
                IsTransmitSoundOn = channel.IsTransmitSoundOn,
                ArchiveMode = channel.ArchiveMode.ToString(),
                IsFaceRecOn = IsFaceRecOn(channel),
                TimeZoneOffset = XmlConfigPreparer.GetChannelTimeZoneOffset(channel, config)
            });

            var users = new List<UserInfo>();
            foreach (var user in config.Users)
            {
                var u = new UserInfo
                {
                    Id = user.Id,
                    IsBlocked = user.IsBlocked,
                    PassHash = user.PassHash,
                    UserGroup = user.Group.Id
                };

                // Active Directory users are shown by their full user name; every other user keeps
                // Name.
                u.Name = user is Gardalor.ActiveDirectory.ActiveDirectoryUser ad
                    ? ad.FullUserName
                    : user.Name;
                users.Add(u);
            }

            // PtzPriorityLevel is PtzPriority cast to int. Each group's forbidden lists scan all
            // channels, so cost grows with groups times channels.
            var userGroups = config.UserGroups.Select(userGroup => new UserGroupInfo
            {
                Id = userGroup.Id,
                CanAccessArchiveMarks = userGroup.CanAccessArchiveMarks,
                CanAccessReports = userGroup.CanAccessReports,
                CanReceiveSound = userGroup.CanReceiveSound,
                CanUseArchiveExport = userGroup.CanUseArchiveExport,
                CanCreateViews = userGroup.CanCreateViews,
                Name = userGroup.Name,
                PtzPriorityLevel = (int)userGroup.PtzPriority,
                ForbiddenArchiveChannels = GetForbiddenArchiveChannels(config, userGroup),
                ForbiddenRealtimeChannels = GetForbiddenRealtimeChannels(config, userGroup),
                ForbiddenAnaliticModules = userGroup.ForbiddenAnaliticModules,
                ForbiddenPlans = userGroup.ForbiddenPlans,
                CanAccessPlans = userGroup.CanAccessPlans,
                CanAccessSearch = userGroup.CanAccessSearch,
                CanAccessToAllUsersInUnifiedLog = userGroup.CanAccessToAllUsersInUnifiedLog,
                CanAccessUnifiedLog = userGroup.CanAccessUnifiedLog,
                CanBrowsingVideowall = userGroup.CanBrowsingVideowall,
                CanConfigureVideowall = userGroup.CanConfigureVideowall,
                CanConfigure = userGroup.CanConfigure,
                CanChangeChannelMode = userGroup.CanChangeChannelMode,
                CanExportVideoToAvi = userGroup.CanExportVideoToAvi,
                CanManageRec = userGroup.CanManageRec,
                CanPtz = userGroup.CanPTZ,
                CanTransmitSound = userGroup.CanTransmitSound,
                CanAccessEditingAnalystPluginsInClient = userGroup.CanAccessEditingAnalystPluginsInClient
            });

            return new MessengerCommonConfig
            {
                Servers = servers,
                ServerVersion = "3.6.84",
                ProductType = ProductInfoProvider.GetCurrent().GetProductType(),
                BrandName = "Brirarel",
                Channels = channels,
                Users = users,
                UserGroups = userGroups
            };
        }

        /// <summary>
        /// Collects ids of channels whose binding reports archive access as forbidden for this
        /// group. An empty list means no binding reported a restriction.
        /// </summary>
        private static IEnumerable<Guid> GetForbiddenArchiveChannels(this Gardalor.Config.CommonConfig config, UserGroup userGroup)
        {
            var channelsConfig = config.ChannelsConfig;
            var channelBindings = config.ChannelsBindings;

            var list = new List<Guid>();
            foreach (var channel in channelsConfig.SecChannels)
            {
                if (channelBindings[channel.Id].IsArchiveForbidden(userGroup))
                {
                    list.Add(channel.Id);
                }
            }

            return list;
        }

        /// <summary>
        /// Same scan as the archive case, but asks IsRealTimeForbidden and returns a concrete List.
        /// </summary>
        private static List<Guid> GetForbiddenRealtimeChannels(this Gardalor.Config.CommonConfig config, UserGroup userGroup)
        {
            var channelsConfig = config.ChannelsConfig;
            var channelBindings = config.ChannelsBindings;

            var list = new List<Guid>();
            foreach (var channel in channelsConfig.SecChannels)
            {
                if (channelBindings[channel.Id].IsRealTimeForbidden(userGroup))
                {
                    list.Add(channel.Id);
                }
            }

            return list;
        }

        /// <summary>
        /// Checks the same two ids as GetAttachedAnalystChannelIds, but asks the channel through
        /// IsAttachedAnalyst; true if either is attached.
        /// </summary>
        private static bool IsFaceRecOn(SecChannel channel)
        {
            return channel.IsAttachedAnalyst(new Guid("F5F3730A-715B-402D-A660-EAAE2832A613")) || channel.IsAttachedAnalyst(new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"));
        }
    }
}
