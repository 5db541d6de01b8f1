/*
 * Prunes and repairs a shared multi-server configuration in place, working mostly on server
 * records, channel bindings, channels, channel objects, maps, plans and user data. The pruning
 * paths share one pattern: they gather the keys to drop while walking ChannelsBindings, delete the
 * channel from ChannelsConfig at once, and remove the binding entries only after the walk ends.
 * Most of these paths then drop objects left with no channels (never the root) and let
 * AnalyticScheduledTasksSettingsCleaner tidy tasks. Apart from ReplaceServerId, which deep-copies
 * first, the public entry points mutate the CommonConfig they receive, so callers that need the
 * original must copy it beforehand.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.Scenario;
using Gardalor.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalystConfiguration {
    internal static class CommonConfigExtensions {
        /// <summary>
        /// Reduces the config to what one server needs. A channel survives if the server appears in
        /// any of its five binding roles, and maps are cleared from every binding, kept or not. The
        /// passed config is changed in place before being wrapped.
        /// </summary>
        public static SingleServerConfig ToSingleServerConfig(this CommonConfig commonConfig, Guid serverId) {
            // stage 1: remove noncurrent servers
            
            foreach (var server in commonConfig.Servers.Where(secServer => secServer.Id != serverId).ToList()) {
                // The server list is materialized with ToList first, so RemoveServer does not
                // change the sequence that is being enumerated.
                commonConfig.RemoveServer(server);
            }

            // Binding keys are gathered here and removed after the loop, because removing entries
            // from a Dictionary while enumerating it throws InvalidOperationException.
            var noncurrentChannelsIds = new List<Guid>();
            // stage 2: remove noncurrent channels
            foreach (var cb in commonConfig.ChannelsBindings) {
                var cBinding = cb.Value;
                if ((cBinding.ServerId != serverId) //    channels doesn't attach to this server
                    && (cBinding.ReservedServerId != serverId) // doesn't attach as reserved
                    && (cBinding.ReplicationServerId != serverId) // doesn't attach as replic
                    && (cBinding.VideoAnalyticsServerId != serverId) //doesn't attach as video analytics
                    && (cBinding.PreviousServerId != serverId)) { // doesn't attach as previous
                    noncurrentChannelsIds.Add(cb.Key);
                    commonConfig.ChannelsConfig.RemoveSecChannel(cb.Key);
                }
                // This runs for every binding, including those just marked for removal, so no
                // binding that survives keeps any map references.
                cb.Value.MapsList.Clear(); // clear maps info
            }

            foreach (var ch in noncurrentChannelsIds) {
                commonConfig.ChannelsBindings.Remove(ch);
            }

            // Runs after bindings are pruned so that scheduled analytic tasks lose references to
            // the channels just removed.
            AnalyticScheduledTasksSettingsCleaner.RemoveMissingChannelsFromTasks(commonConfig);

            return new SingleServerConfig(commonConfig);
        }

        /// <summary>
        /// Returns a new config in which oldServerGuid is replaced by newServerGuid; the input's
        /// Config is deep-copied, so the input config is left unchanged. Note the argument order:
        /// new id first, then old id.
        /// </summary>
        public static SingleServerConfig ReplaceServerId(this SingleServerConfig localServerConfig, Guid newServerGuid, Guid oldServerGuid) {
            var config = localServerConfig.Config.GetDeepCopy();


            // The copy's own ReplaceServerId is called with the ids in old-then-new order, the
            // reverse of this method's parameters.
            config.ReplaceServerId(oldServerGuid, newServerGuid);

            // Each of the four binding roles is checked on its own, so a binding that uses the old
            // server as both main and reserved gets both fields rewritten.
            foreach (var channelBinding in config.ChannelsBindings) {
                var cb = channelBinding.Value;

                if (cb.ServerId == oldServerGuid) {
                    cb.ServerId = newServerGuid;
                }

                if (cb.ReservedServerId == oldServerGuid) {
                    cb.ReservedServerId = newServerGuid;
                }

                if (cb.ReplicationServerId == oldServerGuid) {
                    cb.ReplicationServerId = newServerGuid;
                }

                if (cb.VideoAnalyticsServerId == oldServerGuid) {
                    cb.VideoAnalyticsServerId = newServerGuid;
                }
            }

            return new SingleServerConfig(config);
        }

        /// <summary>
        /// Убирает всё, кроме указанного юзера
        /// </summary>
        /// <param name="commonConfig">отформатируемый конфиг</param>
        /// <param name="authInfo"></param>
        /// <param name="serverUrl">адрес для подключения</param>
        /// <param name="serverId">id сервера</param>
        public static void ConverttoSingleUserconfig(this CommonConfig commonConfig, AuthInfo authInfo, string serverUrl, Guid serverId) {
            // A super-user keeps the full config. No user, group, channel or address pruning is
            // applied in that case.
            if (commonConfig.CheckSuperUser(authInfo)) {
                // если мы залогинились под супер-админом, то не очищать конфиг во избежание потери информации
                return;
            }

            var user = commonConfig.GetAuthorizedUser(authInfo);
            if (user == null) {
                throw new ServerNotAuthentificatedException("Authorization error .ConverttoSingleUserconfig.");
            }

            // Every user except the logged-in one is collected. FillShortUserInfo receives them
            // before RemoveUsers deletes them.
            var forbiddenForConfigureUsers = commonConfig.Users.Where(u => u.Id != user.Id).ToList();

            commonConfig.FillShortUserInfo(forbiddenForConfigureUsers);
            commonConfig.RemoveUsers(forbiddenForConfigureUsers);

            // Channels are removed only when the group is forbidden both real-time and archive
            // access; a channel forbidden only for configuration stays visible.
            RemoveNoncurrentChannelsAndChannelObjects(commonConfig, user.Group);

            RemoveForbiddenPlans(commonConfig, user.Group.ForbiddenPlans);
            RemoveForbiddenAnalyticModules(commonConfig, user.Group.ForbiddenAnaliticModules);

            // These three key lists are built before the loop below replaces each binding's
            // forbidden-group lists. That way the current group keeps exactly the restrictions it
            // had, and entries for every other group are dropped.
            var forbiddenForRTChannels = commonConfig.ChannelsBindings.Where(cb => cb.Value.IsRealTimeForbidden(user.Group)).Select(cb => cb.Key).ToList();
            var forbiddenForArchiveChannels = commonConfig.ChannelsBindings.Where(cb => cb.Value.IsArchiveForbidden(user.Group)).Select(cb => cb.Key).ToList();
            var forbiddenForConfigureChannels = commonConfig.ChannelsBindings.Where(cb => cb.Value.IsConfigureForbidden(user.Group)).Select(cb => cb.Key).ToList();

            foreach (KeyValuePair<Guid, ChannelBindings> channelBinding in commonConfig.ChannelsBindings) {
                channelBinding.Value.ForbiddenGroupsRT = new List<UserGroup>(); // очищаем всю инфу про запрещенные
                channelBinding.Value.ForbiddenGroupsArchive = new List<UserGroup>();
                channelBinding.Value.ForbiddenGroupsConfigure = new List<UserGroup>();
                if (forbiddenForRTChannels.Contains(channelBinding.Key)) {
                    // если была запрещенная для дозволенного - пишем инфу туда
                    channelBinding.Value.ForbidRealTimeForGroup(user.Group);
                }
                if (forbiddenForArchiveChannels.Contains(channelBinding.Key)) {
                    channelBinding.Value.ForbidArchiveForGroup(user.Group);
                }
                if (forbiddenForConfigureChannels.Contains(channelBinding.Key)) {
                    channelBinding.Value.ForbidConfigureForGroup(user.Group);
                }
            }

            // Super-user credentials are blanked so the trimmed config sent to this user does not
            // carry them.
            commonConfig.SuperUser = String.Empty;
            commonConfig.SuperPass = String.Empty;

            //  удаляем все группы кроме текущей
            var forbiddenForConfigureGroups = commonConfig.UserGroups.Where(gr => gr.Id != user.Group.Id).ToList();
            commonConfig.RemoveUserGroups(forbiddenForConfigureGroups);

            commonConfig.ChannelsBindings = new Dictionary<Guid, ChannelBindings>(commonConfig.ChannelsBindings);

            // The server address is rewritten to the one the client used, unless the client is
            // itself a local server.
            if (authInfo.UserType != UserType.LocalServer) {
                FormatLocalAddress(commonConfig, serverUrl, serverId);
            }

            RemoveUnusedSrategyActionsFromScenarios(commonConfig);
        }

        /// <summary>
        /// Removes dangling references before a save. With prepareConfigForSync true, channels
        /// whose main server is missing are deleted, and so are channel objects left empty. With it
        /// false, empty objects stay and an enabled orphan channel throws. A disabled orphan
        /// channel is left as it is.
        /// </summary>
        public static void RepairConfig(this CommonConfig config, bool prepareConfigForSync) {
            // при сохранении конфига удаляем каналы от отвалившихся серваков, чтобы они не мешались при присоединении к существующему кластеру 
            var configServers = config.Servers.ToList();
            var forRemove = new List<Guid>();

            foreach (var channelsBinding in config.ChannelsBindings) {
                // ищем каналы, не принадлежащие ни одному серваку из конфига
                bool isCurrentConfigServerChannel = configServers.Any(s => s.Id == channelsBinding.Value.ServerId);

                // Example: a binding whose ServerId belongs to a server no longer in Servers. When
                // syncing, it is queued for removal. Otherwise the channel is looked up, and if it
                // is not disabled the save fails with GardalorException.
                if (!isCurrentConfigServerChannel) {
                    if (prepareConfigForSync) {
                        forRemove.Add(channelsBinding.Key);
                        config.ChannelsConfig.RemoveSecChannel(channelsBinding.Key);
                    }
                    else if (!config.ChannelsConfig.GetChannel(channelsBinding.Key).IsDisabled) {
                        throw new GardalorException($"channel {channelsBinding.Key} " +
                                                  "doesn't attach to any server, FAIL save config");
                    }
                }

                // Secondary roles pointing at unknown servers are reset to Guid.Empty instead of
                // removing the channel.
                if (configServers.All(s => s.Id != channelsBinding.Value.ReservedServerId)) {
                    channelsBinding.Value.ReservedServerId = Guid.Empty;
                }
                if (configServers.All(s => s.Id != channelsBinding.Value.ReplicationServerId)) {
                    channelsBinding.Value.ReplicationServerId = Guid.Empty;
                }
                // The well-known local analytics server id counts as valid even though it is not
                // in the server list, so it is kept.
                if (configServers.All(s => s.Id != channelsBinding.Value.VideoAnalyticsServerId)
                    && channelsBinding.Value.VideoAnalyticsServerId != AppEnvironment.WellknownGuids.LocalAnalyticsServerId) {
                    channelsBinding.Value.VideoAnalyticsServerId = Guid.Empty;
                }

                // Map links on the binding are kept only if the map is still present in
                // config.SecMaps. Each dropped link is logged at verbose level.
                List<SecMap> badLinks = channelsBinding.Value.MapSecMaps().Where(m => !config.SecMaps.Contains(m)).ToList();
                foreach (SecMap map in badLinks) {
                    StorageLoggers.MainLogger().Verbose($"REPAIR CONFIG: Remove profile {map.Name} from channel dependencies {channelsBinding.Key}");
                    channelsBinding.Value.MapRemoveSecMap(map);
                }
            }

            foreach (var id in forRemove) {
                config.ChannelsBindings.Remove(id);
            }

            // With a single server left there is no peer to replicate to, so its replication flag
            // is cleared.
            if (config.Servers.Count() == 1) {
                config.GetServer(config.Servers.First().Id).IsReplicationServer = false;
            }

            // Ids are copied with ToList before any removal. The root object is kept even when it
            // is empty.
            foreach (Guid id in config.ChannelsConfig.SecObjects.Where(secObject => secObject.ChannelsCount == 0).Select(secObject => secObject.Id).ToList()) {
                if (!id.Equals(config.ChannelsConfig.RootSecObject.Id)) {
                    // The object is looked up again by id, and if it is no longer in SecObjects it
                    // is skipped.
                    SecObject secObject = config.ChannelsConfig.SecObjects.FirstOrDefault(a => a.Id == id);
                    if (secObject != null) {
                        if (prepareConfigForSync) {
                            StorageLoggers.MainLogger().Verbose($"REPAIR CONFIG: Remove an empty object {secObject.Name}");
                            config.ChannelsConfig.RemoveSecObject(id);
                        }
                    }
                }
            }

            AnalyticScheduledTasksSettingsCleaner.RemoveMissingChannelsFromTasks(config);

            // Runs last so the proxy settings are checked against the server list as this method
            // leaves it.
            FixMonitoringProxyServerSettings(config);
        }

        /// <summary>
        /// Detaches a server from the channel graph. Channels whose main server is serverId are
        /// deleted outright, while reserved, replication and analytics roles pointing at it become
        /// Guid.Empty. Objects left with no channels are then removed, except the root.
        /// </summary>
        public static void RemoveServerReferences(this CommonConfig commonConfig, Guid serverId) {
            // first - remove channels, attaching to this server, from channelbindings & remove those channels from channelconfig
            var removeFromBindings = new List<Guid>();
            foreach (KeyValuePair<Guid, ChannelBindings> cb in commonConfig.ChannelsBindings) {
                ChannelBindings binding = cb.Value;
                if (binding.ServerId == serverId) {
                    removeFromBindings.Add(cb.Key);
                    commonConfig.ChannelsConfig.RemoveSecChannel(cb.Key);
                }

                if (binding.ReservedServerId == serverId) {
                    binding.ReservedServerId = Guid.Empty;
                }
                if (binding.ReplicationServerId == serverId) {
                    binding.ReplicationServerId = Guid.Empty;
                }
                if (binding.VideoAnalyticsServerId == serverId) {
                    binding.VideoAnalyticsServerId = Guid.Empty;
                }
            }

            // delete those channels from bindings
            foreach (Guid ch in removeFromBindings) {
                commonConfig.ChannelsBindings.Remove(ch);
            }

            List<Guid> objectsToRemove = commonConfig.ChannelsConfig.SecObjects.Where(secObject => secObject.ChannelsCount == 0).Select(secObject => secObject.Id).ToList();
            foreach (Guid id in objectsToRemove) {
                if (!id.Equals(commonConfig.ChannelsConfig.RootSecObject.Id)) {
                    commonConfig.ChannelsConfig.RemoveSecObject(id);
                }
            }

            AnalyticScheduledTasksSettingsCleaner.RemoveMissingChannelsFromTasks(commonConfig);
        }

        /// <summary>
        /// Reports true when users or user groups differ between two configs, and false if either
        /// config is null. Both directions are checked: oldC against newC finds removed users, or
        /// users whose password hash changed; newC against oldC finds added ones.
        /// </summary>
        public static bool HasAccessDifferences(this CommonConfig oldC, CommonConfig newC) {
            if (newC == null) {
                return false;
            }
            if (null == oldC) {
                return false;
            }
            if (ConfigsUsersAreDifferent(oldC, newC)) {
                return true;
            }
            if (ConfigsUsersAreDifferent(newC, oldC)) {
                return true;
            }
            // Groups are compared with UserGroup.Equals, so what counts as a change depends on
            // that Equals.
            if (ConfigsUserGroupsAreDifferent(newC, oldC)) {
                return true;
            }
            if (ConfigsUserGroupsAreDifferent(oldC, newC)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A super-user may always configure. Otherwise the authorized user's group flag decides,
        /// and an unknown user may not.
        /// </summary>
        public static bool CanUserConfigure(this CommonConfig config, AuthInfo authInfo) {
            if (config.CheckSuperUser(authInfo)) {
                return true;
            }

            User user = config.GetAuthorizedUser(authInfo);
            if (user == null) {
                return false;
            }

            return user.Group.CanConfigure;
        }

        /// <summary>
        /// The super-user check runs only when no regular user matches, because || short-circuits.
        /// </summary>
        public static bool CanAuthenticate(this CommonConfig config, AuthInfo authInfo) {
            return (config.GetAuthorizedUser(authInfo) != null) || config.CheckSuperUser(authInfo);
        }

        /// <summary>
        /// Mutates the given config and returns the same instance, so the caller's object is
        /// changed too. Servers are filtered first, then channels, then tasks that reference
        /// forbidden channels.
        /// </summary>
        public static CommonConfig ApplyUserRestrictions(this CommonConfig commonConfig, User user) {
            RemoveForbiddenServers(commonConfig, user.Group);
            RemoveNonCommonChannels(commonConfig, user);
            Gardalor.Config.AnalyticScheduledTasksSettingsCleaner.RemoveTasksWithForbiddenChannels(commonConfig);
            return commonConfig;
        }

        private static void RemoveForbiddenServers(this CommonConfig commonConfig, UserGroup userGroup) {
            if (!userGroup.CanConfigureServers) {
                return;
            }

            List<Guid> permittedServers = commonConfig.GetAllowedToConfigureServersForUserGroup(userGroup.Id);

            foreach (SecServer ss in commonConfig.Servers.Where(secServer => !permittedServers.Contains(secServer.Id)).ToList()) {
                commonConfig.RemoveServer(ss);
            }
        }

        /// <summary>
        /// Keeps only the channels the user is allowed to configure. Channels not on that list are
        /// removed together with their maps, the switchers that show those maps, their bindings and
        /// any objects left empty.
        /// </summary>
        private static void RemoveNonCommonChannels(this CommonConfig commonConfig, User user) {
            List<SecChannel> permittedChannels = commonConfig.GetAllowedToConfigureChannelsForUser(user);
            var nonCommonChannels = new List<Guid>();
            foreach (KeyValuePair<Guid, ChannelBindings> chBinding in commonConfig.ChannelsBindings) {
                if (!permittedChannels.Exists(channel => channel.Id == chBinding.Key)) {
                    nonCommonChannels.Add(chBinding.Key);
                    commonConfig.ChannelsConfig.RemoveSecChannel(chBinding.Key);
                }
            }

            // Must run before the bindings are removed below, because GetAllMapsFromChannels reads
            // ChannelsBindings[id] for each removed channel and would throw KeyNotFoundException
            // afterwards.
            RemoveSwitcherLinksForChannels(commonConfig, nonCommonChannels);

            foreach (Guid ch in nonCommonChannels) {
                commonConfig.ChannelsBindings.Remove(ch);
            }

            // если удалили каналы - проверить, не остался ли в каком объекте нет каналов - надо их тоже убрать
            var objectsToRemove = new List<Guid>();
            // Object ids are gathered first and removed in a second loop, so SecObjects is not
            // modified while it is being enumerated.
            foreach (SecObject so in commonConfig.ChannelsConfig.SecObjects) {
                if (so.ChannelsCount == 0 && so.Id != commonConfig.ChannelsConfig.RootSecObject.Id) {
                    objectsToRemove.Add(so.Id);
                }
            }

            foreach (Guid objId in objectsToRemove) {
                commonConfig.ChannelsConfig.RemoveSecObject(objId);
            }
        }

        /// <summary>
        /// Every map bound to one of the given channels is removed from the config, and so is every
        /// switcher that contains such a map.
        /// </summary>
        private static void RemoveSwitcherLinksForChannels(this CommonConfig commonConfig, List<Guid> badChannelIds) {
            List<SecMap> badMaps = GetAllMapsFromChannels(commonConfig, badChannelIds);
            List<SecMapsSwitcher> mapSwitchers = GetSwitchersForBadMaps(commonConfig, badMaps);

            foreach (SecMap map in badMaps) {
                commonConfig.RemoveMap(map);
            }

            foreach (SecMapsSwitcher switcher in mapSwitchers) {
                commonConfig.RemoveMapSwitcher(switcher);
            }
        }

        /// <summary>
        /// A switcher is added once for each bad map it contains, so the returned list can hold the
        /// same switcher more than once.
        /// </summary>
        private static List<SecMapsSwitcher> GetSwitchersForBadMaps(CommonConfig commonConfig, List<SecMap> badMaps) {
            var switchers = new List<SecMapsSwitcher>();
            foreach (SecMapsSwitcher switcher in commonConfig.SecMapsSwitchers) {
                foreach (SecMap map in badMaps) {
                    if (switcher.Maps.Contains(map)) {
                        switchers.Add(switcher);
                    }
                }
            }

            return switchers;
        }

        /// <summary>
        /// Collects the distinct maps bound to the given channels. A map shared by two removed
        /// channels is listed once. Each id must still be a key in ChannelsBindings.
        /// </summary>
        private static List<SecMap> GetAllMapsFromChannels(CommonConfig commonConfig, List<Guid> badChannelIds) {
            var badMaps = new List<SecMap>();
            foreach (Guid badChannelId in badChannelIds) {
                foreach (SecMap secMap in commonConfig.ChannelsBindings[badChannelId].MapsList.Select(secMapPair => secMapPair.secMap)) {
                    if (!badMaps.Contains(secMap)) {
                        badMaps.Add(secMap);
                    }
                }
            }

            return badMaps;
        }

        /// <summary>
        /// Points the server's stored Ip and Port at the host the client connected through. Nothing
        /// changes if the id is empty, the URL is null or empty, or the server is not found.
        /// </summary>
        private static void FormatLocalAddress(CommonConfig commonConfig, string serverUrl, Guid serverId) {
            if ((serverId == Guid.Empty) || string.IsNullOrEmpty(serverUrl)) {
                return;
            }

            SecServer secServer = commonConfig.GetServer(serverId);
            if (secServer == null) {
                return;
            }

            try {
                // Host and port are both parsed before either field is written, so a parse failure
                // leaves the stored address untouched and is only logged.
                string host = UrlHelper.GetHostFromUrl(serverUrl);
                int port = UrlHelper.GetPortFromUrl(serverUrl, 8080);

                bool isSameIp = string.Equals(secServer.ServerNetworkInfo.Ip, host, StringComparison.OrdinalIgnoreCase);
                bool isSameExternalIp = string.Equals(secServer.ServerNetworkInfo.ExternalIp, host, StringComparison.OrdinalIgnoreCase);

                if (isSameIp || isSameExternalIp) {
                    return;
                }

                secServer.ServerNetworkInfo.Ip = host;
                secServer.ServerNetworkInfo.Port = port;
            }
            catch (Exception exc) {
                AppEnvironment.ErrorLog.Error(exc, "Converttosingleuserconfig.Error trying to change the address of the server to the address to which the client is connected");
            }
        }

        private static void RemoveNoncurrentChannelsAndChannelObjects(this CommonConfig commonConfig, UserGroup userGroupId) {
            List<Guid> noncurrentChannels = new List<Guid>();
            ChannelsConfig channelsConfig = commonConfig.ChannelsConfig;

            foreach (SecChannel channel in channelsConfig.SecChannels) {
                // The indexer assumes every channel in ChannelsConfig has a binding entry; a
                // channel without one makes it throw KeyNotFoundException.
                ChannelBindings binding = commonConfig.ChannelsBindings[channel.Id];

                if (binding.IsRealTimeForbidden(userGroupId) && binding.IsArchiveForbidden(userGroupId)) {
                    noncurrentChannels.Add(channel.Id);
                }
            }

            // Only ChannelsConfig entries are removed here; the binding entries for these channels
            // remain in ChannelsBindings.
            channelsConfig.RemoveSecChannels(noncurrentChannels); // удаляем запрещенные каналы для данной группы

            // As in the other cleanup paths, the root object is excluded from this list.
            List<Guid> emptyObjectsList =
                channelsConfig.SecObjects.Where(secObj => secObj.ChannelsCount == 0 && secObj.Id != channelsConfig.RootSecObject.Id).Select(secObj => secObj.Id).ToList();

            channelsConfig.RemoveSecObjects(emptyObjectsList);
            commonConfig.NotifyChannelsConfigChanged(null); // обновить кэширование сетей (построить кэше для определения видимости по сетям)
        }

        /// <summary>
        /// Deletes the listed plans without losing their subtrees: each child of a deleted plan is
        /// moved under that plan's parent. Example: A holds B and B holds C and D; with B
        /// forbidden, C and D become children of A, and B is removed.
        /// </summary>
        private static void RemoveForbiddenPlans(this CommonConfig commonConfig, List<Guid> forbiddenPlans) {
            if (forbiddenPlans.Count == 0) {
                return;
            }

            // Plans are collected and removed after the loop, so the Plans collection itself is
            // not modified during enumeration; only the Children lists of parents change inside
            // it.
            var plansToRemove = new List<Plan>();

            foreach (Plan plan in commonConfig.Plans) {
                if (forbiddenPlans.Contains(plan.Id)) {
                    plansToRemove.Add(plan);
                    if (plan.ChildrenCount > 0) {
                        foreach (Guid childId in plan.Children) {
                            commonConfig.GetPlanById(childId).Parent = plan.Parent;
                            Plan parent = commonConfig.GetPlanById(plan.Parent);
                            parent.Children.Add(childId);
                            parent.Children.Remove(plan.Id);
                        }
                    }
                }
            }

            commonConfig.RemovePlans(plansToRemove);
        }

        /// <summary>
        /// Strips the listed analytic modules from every channel that remains. An empty list makes
        /// this a no-op.
        /// </summary>
        private static void RemoveForbiddenAnalyticModules(this CommonConfig commonConfig, List<Guid> forbiddenAnalyticModuleIds) {
            if (forbiddenAnalyticModuleIds.Count == 0) {
                return;
            }

            foreach (SecChannel channel in commonConfig.ChannelsConfig.SecChannels) {
                channel.RemoveAnalytics(forbiddenAnalyticModuleIds);
            }
        }

        /// <summary>
        /// Checks in one direction only: true if a user in oldC is missing from newC or has a
        /// different PassHash there. Callers run it both ways.
        /// </summary>
        private static bool ConfigsUsersAreDifferent(CommonConfig oldC, CommonConfig newC) {
            foreach (User u in oldC.Users) {
                if (!newC.UserExists(u.Id)) {
                    return true;
                }
                // First cannot fail here because UserExists has just confirmed the id is present.
                if (newC.Users.First(a => a.Id == u.Id).PassHash != u.PassHash) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One-directional, like the user check: true if a group in oldC is absent from newC or is
        /// not Equal to its counterpart in newC.
        /// </summary>
        private static bool ConfigsUserGroupsAreDifferent(CommonConfig oldC, CommonConfig newC) {
            foreach (UserGroup u in oldC.UserGroups) {
                if (!newC.UserGroupExists(u.Id)) {
                    return true;
                }
                if (!newC.UserGroups.First(a => a.Id == u.Id).Equals(u)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Убирает из сценариев каналов(где указанны действия для тревоги) все действия со стратегией.
        /// </summary>
        /// <param name="config">конфигурация</param>
        private static void RemoveUnusedSrategyActionsFromScenarios(CommonConfig config) {
            foreach (SecChannel channel in config.ChannelsConfig.SecChannels) {
                foreach (UserScenario scenario in channel.UserScenarios) {
                    // Every scenario's whole action list is set to null, so code reading
                    // ScenarioActions later has to handle null.
                    scenario.ScenarioActions = null;
                }
            }
        }

        /// <summary>
        /// Keeps the monitoring proxy in line with the server list. A proxy pointing at a server
        /// that no longer exists is disabled and its id and URLs cleared. Otherwise its URLs are
        /// recomputed from that server.
        /// </summary>
        private static void FixMonitoringProxyServerSettings(CommonConfig config) {
            var settings = config.MonitoringInfo.ProxySettings;

            if (!settings.IsProxyServerEnabled) {
                return;
            }

            Guid serverId = settings.ProxyServerId;
            SecServer server = config.GetServer(serverId);
            if (server == null) {
                settings.IsProxyServerEnabled = false;
                settings.ProxyServerId = Guid.Empty;
                settings.ProxyServerUrls = null;
                return;
            }

            // The protocol follows the secure-only flag for internal clients, so switching that
            // flag changes which URLs are stored here.
            var protocol = config.OnlySecureConnectionsAllowedForInternalClients
                               ? NetworkProtocol.Secure
                               : NetworkProtocol.Plain;
            ServerUrls serverUrls = server.GetServerUrls(protocol);

            // The stored URLs are overwritten only when they differ from the recomputed ones.
            if ((serverUrls).Equals(settings.ProxyServerUrls)) {
                return;
            }

            settings.ProxyServerUrls = serverUrls;
        }
    }
}
