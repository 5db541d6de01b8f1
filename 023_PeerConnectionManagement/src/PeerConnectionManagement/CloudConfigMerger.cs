/*
 * Builds one combined configuration for a user from several server configurations, and separately
 * folds a cloud configuration into a peer configuration. SelectConfig sorts the incoming
 * configurations by Id, takes the first as the base, and passes the rest to MergeConfigs, which
 * adds their servers, channels, groups, maps and plans and then strips some of the user's
 * permissions. CreateConnection registers the main server's URLs, moves the cloud configuration's
 * channels under one "Cloud" object, strips some analysts and then merges the channels into the
 * peer configuration. Every path records server URLs in the shared ServerRegistry and in
 * CloudMergeUtilities.ServerMapUpdater for each server id it handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.CloudIntegration.Common;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.Gis;
using Gardalor.Network;
using Gardalor.Util;

namespace PeerConnectionManagement
{
    internal class CloudConfigMerger : ISignalServerSelector, Contracts.IBackgroundWorker
    {
        /// <summary>
        /// Created once per instance, so the same merger serves every MergeUserGroups call of this
        /// object.
        /// </summary>
        private readonly UserGroupMerger userGroupMerger;
        private readonly ServerRegistry serverRegistry;

        public CloudConfigMerger(ServerRegistry registry)
        {
            serverRegistry = registry;
            userGroupMerger = new UserGroupMerger();
        }

        public CommonConfig SelectConfig(
            List<Tuple<ServerUrls, CommonConfig>> configs,
            string userName)
        {
            // Sorts the caller's list in place; the lowest Id becomes the base configuration. An
            // empty list makes First throw.
            configs.Sort((left, right) => left.Item2.Id.CompareTo(right.Item2.Id));

            CommonConfig firstConfig = configs.First().Item2;
            // Later merges write into this result, while the loop below still reads its servers
            // from firstConfig.
            CommonConfig mergedConfig = Contracts.MessageSerializer.ConfigCloner.Clone<CommonConfig>(firstConfig);
            ServerUrls localServerUrls = configs.First().Item1;
            serverRegistry.AddServerUrls(localServerUrls);

            foreach (SecServer server in firstConfig.Servers)
            {
                CloudMergeUtilities.ServerMapUpdater.SetServerUrls(localServerUrls, server.Id);
            }

            // Both sequences skip the same first entry, so the Zip in MergeConfigs pairs each
            // configuration with its own URLs by position.
            var otherConfigs = configs.Skip(1).Select(tuple => tuple.Item2);
            var urls = configs.Skip(1).Select(tuple => tuple.Item1);

            MergeConfigs(mergedConfig, otherConfigs, urls, userName);
            return mergedConfig;
        }

        public CloudMergeUtilities.ConnectionResult CreateConnection(
            CommonConfig peerConfig,
            CommonConfig cloudConfig,
            CloudUserConnectionInformation connectionInformation)
        {
            CloudConfigReceivingWarnings warnings = CloudConfigReceivingWarnings.None;

            try
            {
                // Only the exact string "https" selects Https; any other value falls back to Http.
                NetworkProtocol mainNetworkProtocol = UrlHelper.GetNetworkProtocolFromUrl(connectionInformation.ServerUrl) == "https" ? NetworkProtocol.Https : NetworkProtocol.Http;
                // The main server is looked up by its Guid in the peer configuration, and its URLs
                // are assigned to every peer server below.
                ServerUrls mainServerUrls = peerConfig.GetServer(connectionInformation.MainServerConnectionInformation.SystemServerInformation.ServerGuid).GetServerUrls(mainNetworkProtocol);

                foreach (SecServer server in peerConfig.Servers)
                {
                    CloudMergeUtilities.ServerMapUpdater.SetServerUrls(mainServerUrls, server.Id);
                }

                serverRegistry.AddServerUrls(mainServerUrls);
                var peerToPeerUser = peerConfig.CloudSettings.PeerToPeerSettings.PeerToPeerUser;
                peerConfig.AddUser(peerToPeerUser);

                // Must run before MergeChannels, so the cloud channels arrive under the "Cloud"
                // object instead of the cloud root.
                MoveChannelsToCloudObject(cloudConfig);
                AddMissingServers(peerConfig, cloudConfig);
                // Warnings are only set here. If an earlier step throws, the result still reports
                // None.
                warnings = RemoveUnsupportedAnalysts(peerConfig, cloudConfig);
                MergeChannels(peerConfig, cloudConfig);
            }
            catch (System.Exception ex)
            {
                // The exception is logged and not rethrown, so a partly merged peerConfig is still
                // returned.
                CloudMergeUtilities.AppLog.Error(ex, "Error on merge cloud config to peer config");
            }

            return new CloudMergeUtilities.ConnectionResult(peerConfig, warnings, "");
        }

        private void MergeConfigs(
            CommonConfig target,
            IEnumerable<CommonConfig> configs,
            IEnumerable<ServerUrls> urlsList,
            String userName)
        {
            // The target's first user is renamed. MergeUserGroups and RestrictUserPermissions also
            // act on the first user only.
            var user = target.Users.First();
            user.Name = userName;

            // Zip stops at the shorter sequence. Each configuration has its own try, so one
            // failure skips only the rest of that configuration's steps, and the steps already
            // applied stay in target.
            foreach (var tuple in configs.Zip(urlsList, (config, urls) => new { config, urls }))
                try
                {
                    AddMissingServers(target, tuple.config);
                    MergeChannels(target, tuple.config);
                    MergeUserGroups(target, tuple.config);
                    MergeMaps(target, tuple.config);
                    MergePlans(target, tuple.config);
                    MergeGisPlans(target, tuple.config);
                    foreach (var server in tuple.config.Servers)
                    {
                        CloudMergeUtilities.ServerMapUpdater.SetServerUrls(tuple.urls, server.Id);
                    }

                    serverRegistry.AddServerUrls(tuple.urls);
                    // After the loop the flag is true if the base or any merged configuration had
                    // it set.
                    target.ConsiderTimeZones |= tuple.config.ConsiderTimeZones;
                }
                catch (Exception ex)
                {
                    CloudMergeUtilities.AppLog.Error(ex, string.Format("Error on merge config from server {0}", tuple.urls));
                }

            // Runs after all merges, so merged group rights cannot turn these permissions back on.
            RestrictUserPermissions(target);
        }

        private void MergeUserGroups(CommonConfig target, CommonConfig source)
        {
            var sourceUser = source.Users.First();
            var targetUser = target.Users.First();
            userGroupMerger.MergeWith(targetUser.Group, sourceUser.Group);
        }

        private static void RestrictUserPermissions(
            CommonConfig config)
        {
            var user = config.Users.First();
            user.Group.MessengerCanSendMessages = false;
            user.Group.MessengerCanReceiveMessages = false;
            user.Group.CanConfigureVideowall = false;
            user.Group.CanBrowsingVideowall = false;

            user.Group.CanChangePassword = false;
            user.Group.CanConfigure = false;
        }

        private static void AddMissingServers(
            CommonConfig target,
            CommonConfig source)
        {
            foreach (SecServer server in source.Servers)
            {
                var serverId = server.Id;
                // Servers are matched by Id. A source server whose Id already exists in target is
                // ignored, not updated.
                if (!target.Servers.Any(existingServer => existingServer.Id == serverId))
                {
                    target.AddServer(server);
                }
            }
        }

        private static void MergeChannels(
            CommonConfig target,
            CommonConfig source)
        {
            // Source channels are added under the target's root object.
            target.ChannelsConfig.AddChannelsConfig(target.ChannelsConfig.RootSecObject, source.ChannelsConfig, null);

            // For a key present in both configurations, the source binding replaces the target's.
            foreach (var pair in source.ChannelsBindings)
                target.ChannelsBindings[pair.Key] = pair.Value;
        }

        private static void MergeMaps(
            CommonConfig target,
            CommonConfig source)
        {
            var user = source.Users.First();
            // Only maps of the source's first user's group are copied.
            foreach (var map in source.GetUsersGroupSecMaps(user.Group.Id))
            {
                target.AddMap(map);
            }
        }

        private static void MergePlans(
            CommonConfig target,
            CommonConfig source)
        {
            // The first plan in each list is treated as the root.
            var rootPlan = target.Plans.FirstOrDefault();
            var sourcePlans = source.Plans;
            if (rootPlan == null)
            {
                // With no target root, target takes the source's list object itself.
                target.Plans = sourcePlans;
                return;
            }

            // A source with zero or one plan has nothing beyond its own root, which is never
            // copied.
            if (sourcePlans.Count < 2)
                return;

            foreach (var plan in source.Plans.Skip(1))
            {
                // The names are read again on each pass, so plans added earlier in this loop also
                // count when a unique name is chosen.
                var names = target.Plans.Select(existingPlan => existingPlan.Name);
                plan.Name = Gardalor.Common.UniqueNameGenerator.GenerateUniqueName(plan.Name, names, " {0}");
                // A plan is attached to the target root only if its Parent already equals the
                // target root's Id. Other plans keep their own Parent unchanged.
                if (plan.Parent == rootPlan.Id)
                {
                    rootPlan.Children.Add(plan.Id);
                }

                target.Plans.Add(plan);
            }
        }

        private static void MergeGisPlans(
            CommonConfig target,
            CommonConfig source)
        {
            GisPlan targetGisPlan = target.GisConfig.GisPlan;
            GisPlan sourceGisPlan = source.GisConfig.GisPlan;
            // Union drops duplicate entries, so items shared by both plans appear once.
            targetGisPlan.Children = targetGisPlan.Children.Union(sourceGisPlan.Children).ToList();
            targetGisPlan.Objects = targetGisPlan.Objects.Union(sourceGisPlan.Objects).ToList();
        }

        private static void MoveChannelsToCloudObject(
            CommonConfig config)
        {
            // Always uses the same Id, so every cloud merge creates a "Cloud" object with that one
            // Id.
            var cloudObject = new SecObject
            {
                Id = Guid.Parse("5F93E11D-AADA-4B57-A922-4F596AE1B9E8"),
                Name = "Cloud"
            };

            SecObject root = config.ChannelsConfig.RootSecObject;
            // The root's children and channels are copied into lists before the root's own lists
            // are cleared. Afterwards the root holds only the Cloud object.
            var childObjects = root.childObjects.ToList();
            cloudObject.childObjects.AddRange(childObjects);
            root.childObjects.Clear();
            var channels = root.channels.ToList();
            cloudObject.channels.AddRange(channels);
            root.channels.Clear();
            root.childObjects.Add(cloudObject);
        }

        private static CloudConfigReceivingWarnings RemoveUnsupportedAnalysts(
            CommonConfig target,
            CommonConfig source)
        {
            CloudConfigReceivingWarnings warnings = CloudConfigReceivingWarnings.None;
            var targetChannels = target.ChannelsConfig.SecChannels.ToList();
            var sourceChannels = source.ChannelsConfig.SecChannels.ToList();

            var relatedAnalystId = Guid.Parse("BB3B38A2-22D4-41B1-A577-32F2CF109F2B");
            var primaryAnalystIds = new List<Guid>
            {
                Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613")
            };
            var secondaryAnalystIds = new List<Guid>
            {
                Guid.Parse("5E779E1C-6AC9-4561-A004-1F4B11760B31"),
                Guid.Parse("B102C212-4E53-3BA0-83A3-E761274BCBA9")
            };

            // Stripping is triggered by the target. It only happens when some target channel
            // already has one of the primary ids.
            if (targetChannels.Any((camera) => camera.AttachedAnalysts.Intersect(primaryAnalystIds).Any()))
            {
                var channelsWithPrimaryAnalyst =
                    sourceChannels.Where((camera) =>
                        !camera.IsDisabled && camera.AttachedAnalysts.Intersect(primaryAnalystIds).Any()).ToList();
                if (channelsWithPrimaryAnalyst.Any())
                {
                    foreach (var analystId in primaryAnalystIds)
                    {
                        RemoveAnalyst(analystId, channelsWithPrimaryAnalyst);
                    }

                    // The related id is removed from every source channel, disabled ones included.
                    // For example, an enabled and a disabled source channel both lose it, but only
                    // the enabled one loses its primary ids.
                    RemoveAnalyst(relatedAnalystId, sourceChannels);
                    warnings |= CloudConfigReceivingWarnings.ProQuasarModuleUnSupported;
                }
            }

            // Same check for the secondary ids, but there is no related id to remove. Both warning
            // flags can be set in one call.
            if (targetChannels.Any((camera) => camera.AttachedAnalysts.Intersect(secondaryAnalystIds).Any()))
            {
                var channelsWithSecondaryAnalyst =
                    sourceChannels.Where((camera) =>
                        !camera.IsDisabled && camera.AttachedAnalysts.Intersect(secondaryAnalystIds).Any()).ToList();

                if (channelsWithSecondaryAnalyst.Any())
                {
                    foreach (var analystId in secondaryAnalystIds)
                    {
                        RemoveAnalyst(analystId, channelsWithSecondaryAnalyst);
                    }

                    warnings |= CloudConfigReceivingWarnings.ProXoomModuleDisabled;
                }
            }

            return warnings;
        }

        private static void RemoveAnalyst(
            Guid analystId,
            List<SecChannel> channels)
        {
            foreach (SecChannel camera in channels)
            {
                RemoveAnalystFromChannel(analystId, camera);
            }
        }

        private static void RemoveAnalystFromChannel(
            Guid analystId,
            SecChannel channel)
        {
            // Removes the analyst's settings entry when one exists, then removes the analyst from
            // the attached list.
            if (channel.AnalystsSettings.ContainsKey(analystId))
            {
                channel.AnalystsSettings.Remove(analystId);
            }

            channel.AttachedAnalysts.Remove(analystId);
        }
    }
}
