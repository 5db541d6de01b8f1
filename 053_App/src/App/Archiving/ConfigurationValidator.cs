extern alias a010;
using Gardalor;
using Gardalor.CameraAnalytics.Settings;
using Gardalor.Config;
using Gardalor.Scenario;
// Held out: PTZ tour states (below).
#if VALIDATOR_HELD_OUT
using Gardalor.Tour;
#endif
using DeviceTypes;
using HeatMaps.Logic;
using AppServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
// The licence helper and the grid capacities are 010's.
using LicenseCheckHelper = a010::Gardalor.Config.LicenseCheckHelper;
using GridTypesHelper = a010::ConfigStorage.Rest.Configure.Objects.System.GridTypesHelper;
// The config's plans (their camera layout: 029 Plan.Cameras.cs).
using Plan = Gardalor.ConfigProviding.Plan;
namespace App.Archiving
{
    public class ConfigurationValidator
    {
        public event Action<NotificationMessage> ErrorOccurred;

        public event Action<NotificationMessage> WarningOccurred;

        protected readonly CommonConfig config;
        private readonly UserGroup userGroup;
        private readonly ServerPolicy serverPolicy;
        private readonly ITaskRunner taskRunner;
        public ConfigurationValidator(CommonConfig config, UserGroup userGroup, ServerPolicy serverPolicy, ITaskRunner taskRunner)
        {
            this.config = config;
            this.userGroup = userGroup;
            this.serverPolicy = serverPolicy;
            this.taskRunner = taskRunner;
        }

        public void Validate()
        {
            bool hasMissingLicense = false;
            foreach (SecServer server in
                config.Servers)
            {
                if (server.LicParams == null)
                {
                    hasMissingLicense = true;
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, server.Name + " (" + server.Ip + ") : " + LocalizedMessages.LicenseStrings.LicenseMessages.LicenseInfoMissing());
                }
            }

            // Validation stops after the licence loop if any server lacks licence data. The later
            // checks read LicParams without a null test.
            if (hasMissingLicense)
            {
                return;
            }

            CheckServerLicenses(config);
            // Held out: which channels restrict these analysts, and when they are allowed, is known in no part.
#if VALIDATOR_HELD_OUT
            CheckRestrictedAnalysts(config);
#endif
            // An empty group list is reported, and validation goes on to the users.
            if (config.UserGroups.Count() == 0)
            {
                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, LocalizedMessages.LocalizedStrings.NotificationMessages.NoUserGroups());
            }

            Dictionary<string, int> groupNames = new Dictionary<string, int>();
            foreach (UserGroup group in config.UserGroups)
            {
                if (string.IsNullOrWhiteSpace(group.Name))
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, LocalizedMessages.LocalizedStrings.NotificationMessages.EmptyGroupName());
                }
                else if (!IsValidGroupName(group.Name))
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.InvalidGroupName(), group.Name));
                }
                else if (groupNames.Keys.Contains(group.Name))
                {
                    // The post-increment compares the old count, so a name's first repeat reports
                    // once and later repeats (count 1, 2, …) stay silent. For example, three
                    // groups named "Ops" give one error, not two.
                    if (groupNames[group.Name]++ == 0)
                    {
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.DuplicateGroupName(), group.Name));
                    }
                }
                else
                {
                    groupNames.Add(group.Name, 0);
                }
            }

            bool hasAdministrator = false;
            var reportedUserNames = new List<string>();
            foreach (User user in config.Users)
            {
                if (!string.IsNullOrWhiteSpace(user.Name))
                {
                    if (Utilities.StringChecks.IsInvalidUserName(user.Name))
                    {
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.InvalidUserName(), user.Name));
                    }
                    else
                    {
                        // A name clashes only with another user of the same external/internal kind
                        // and a different Id. reportedUserNames keeps each clashing name to one
                        // error however many users share it.
                        if (config.Users.Any((User other) => other.Name == user.Name && other.Id != user.Id && other.IsExternal == user.IsExternal) && !reportedUserNames.Contains(user.Name))
                        {
                            ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.DuplicateUserName(), user.Name));
                            reportedUserNames.Add(user.Name);
                        }
                    }
                }

                if (user.Group == null)
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.UserWithoutGroup(), user.Name), user.Name);
                }
                else
                {
                    // Only a non-external, unblocked member of a group that is both admin and
                    // allowed to configure counts as an active administrator. One such user
                    // anywhere is enough.
                    if (!user.IsExternal && user.Group.IsAdmin && user.Group.CanConfigure && !user.IsBlocked)
                    {
                        hasAdministrator = true;
                    }
                }
            }

            if (!hasAdministrator)
            {
                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, LocalizedMessages.LocalizedStrings.NotificationMessages.NoActiveAdministrator());
            }

            foreach (UserGroup group in config.UserGroups)
            {
                if (!group.CanCreateViews && !config.AreViewsExistForUserGroup(group.Id))
                {
                    ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, LocalizedMessages.LocalizedStrings.NotificationMessages.GroupHasNoViews(), group.Name);
                }
            }

            if (config.ChannelsConfig.SecChannelsCount == 0)
            {
                ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, LocalizedMessages.LocalizedStrings.NotificationMessages.NoCameras());
            }

            if (config.ServersCount == 0)
            {
                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Server, LocalizedMessages.LocalizedStrings.NotificationMessages.NoServers());
            }

            List<string> emptyObjectNames = (from secObject in config.ChannelsConfig.SecObjects
                              where secObject.ChannelsCount == 0
                              select secObject.Name).ToList();
            if (emptyObjectNames.Any())
            {
                // Objects with a null name are skipped. Unnamed empty objects are not reported.
                foreach (string objectName in emptyObjectNames.Where((string delSecObj) => { return delSecObj != null; }))
                {
                    ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.EmptySecObject(), objectName));
                }
            }

            // The rebinding below runs only when exactly one non-analytics server exists. With
            // zero or several there is no single target to move cameras onto.
            int recordingServerCount = config.Servers.Count((SecServer candidate) => { return !candidate.IsVideoAnalyticsServer(); });
            if (recordingServerCount == 1)
            {
                int analyticsServerCount = config.ServersCount - recordingServerCount;
                SecServer recordingServer = config.Servers.First((SecServer candidate) => { return !candidate.IsVideoAnalyticsServer(); });
                int enabledChannelCount = 0;
                // Bindings this user may change are moved onto the single recording server. The
                // reserved and replication bindings are cleared along with them, and the analytics
                // binding is cleared only if no analytics server exists at all.
                foreach (Guid channelId in config.ChannelsBindings.Keys)
                {
                    if (CanRebindChannel(channelId))
                    {
                        if (!(config.ChannelsConfig.GetChannel(channelId).IsDisabled))
                        {
                            enabledChannelCount++;
                            // Disabled channels are rebound but not counted toward MaxCameras. The
                            // break stops rebinding at the first channel over the limit, so later
                            // channels keep their old bindings.
                            if (enabledChannelCount > recordingServer.LicParams.MaxCameras)
                            {
                                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, LocalizedMessages.LocalizedStrings.NotificationMessages.CameraLimitExceeded());
                                break;
                            }
                        }

                        config.BindChannelToServer(channelId, recordingServer.Id);
                        config.UnbindChannelFromReservedServer(channelId);
                        config.UnbindChannelFromReplicationServer(channelId);
                        if (analyticsServerCount == 0)
                        {
                            config.UnbindChannelFromVideoAnalyticsServer(channelId);
                        }
                    }
                }
            }

            // Start and Stop bracket the per-channel passes for a user who cannot configure
            // servers on a multi-server system. The condition is evaluated again at the end, so
            // both calls fire or neither does, as long as nothing in between changes ServersCount
            // or the group's rights.
            if (!userGroup.CanConfigureServers && config.ServersCount > 1)
            {
                taskRunner.Start();
            }

            // The per-channel stream checks are wrapped per channel. An exception from one
            // channel, such as a DevTypeId missing from DeviceInfos, is logged and the remaining
            // channels are still checked.
            foreach (SecChannel channel in config.ChannelsConfig.SecChannels)
            {
                try
                {
                    if (channel.IsDisabled)
                    {
                        continue;
                    }

                    // Held out: the device-type catalogue (DeviceInfos, capabilities) and the single-stream feature flag are in no part.
#if VALIDATOR_HELD_OUT
                    DeviceInfo deviceInfo = AppServices.ApplicationContext.GetInstance().DeviceInfos[channel.DevTypeId];
                    // Two capability bits are tested. A device with either bit set takes part in
                    // the alternative-stream checks below.
                    bool hasStreamCapability = ((long) deviceInfo.Capabilities & 4L) != 0L;
                    if ((((long) deviceInfo.Capabilities & 4194304L) != 0L) | hasStreamCapability)
                    {
                        if (!channel.UseAlternativeStreams)
                        {
                            if (!AppServices.FeatureFlags.IsSingleStreamModeAllowed())
                            {
                                ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.AlternativeStreamsNotUsed(), channel.Name), channel.Name);
                            }
                        }
                        else if (channel.IsMotionDetectorEnabled)
                        {
                            // With alternative streams and the motion detector on, analysing the
                            // main stream warns only when neither an analyst nor camera-side
                            // detection is in use. Analysing another stream warns only when
                            // analysts are attached.
                            if (channel.AnalyseStreamType == StreamTypes.Main)
                            {
                                if (!channel.IsAttachedAnyAnalyst() && !channel.IsCamMDEnabled)
                                {
                                    ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.MotionDetectionOnMainStream(), channel.Name), channel.Name);
                                }
                            }
                            else if (channel.IsAttachedAnyAnalyst())
                            {
                                ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystsOnAlternativeStream(), channel.Name), channel.Name);
                            }
                        }
                    }
#endif

                    // This indexes StreamsSettings by the analysed stream type, so that stream's
                    // settings entry must exist for the channel.
                    if (channel.IsAttachedAnyAnalyst() && channel.StreamsSettings[channel.AnalyseStreamType].RotationMode != 0)
                    {
                        ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.RotationWithAnalysts(), channel.Name), channel.Name);
                    }

                    if (channel.PerspectiveEnable && channel.PerspectiveSettings == null)
                    {
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PerspectiveNotConfigured(), channel.Name), channel.Name);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogError(ex, "fdllgllfg;;fg");
                }
            }

            Dictionary<Guid, List<Guid>> replicationServersByServer = new Dictionary<Guid, List<Guid>>();
            Dictionary<string, List<string>> channelNamesByAddress = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> channelNamesByMulticastGroup = new Dictionary<string, List<string>>();
            List<SecChannel> channelsWithoutMulticastGroup = new List<SecChannel>();
            // analyticsServers is a lazy query. It is enumerated again at the next Select, so both
            // passes see the same servers only while config.Servers is unchanged.
            IEnumerable<SecServer> analyticsServers = config.Servers.Where((SecServer server) => { return server.IsVideoAnalyticsServer(); });
            foreach (SecServer analyticsServer in analyticsServers)
            {
                // An analytics server is never kept as a replication server. The flag is reset
                // here before bindings are inspected.
                analyticsServer.IsReplicationServer = false;
            }

            List<Guid> analyticsServerIds = analyticsServers.Select((SecServer server) => { return server.Id; }).ToList();
            // Held out: the built-in analytics server (its flag and id) is in no part.
#if VALIDATOR_HELD_OUT
            // The built-in analytics server id joins the list, so cameras bound to it are treated
            // like cameras bound to any analytics server.
            if (AppServices.FeatureFlags.IsBuiltInAnalyticsServerEnabled())
            {
                analyticsServerIds.Add(AppServices.WellKnownIds.BuiltInAnalyticsServerId);
            }
#endif

            foreach (Guid channelId in config.ChannelsBindings.Keys)
            {
                ChannelBindings bindings = config.ChannelsBindings[channelId];
                SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
                if (Utilities.StringChecks.IsInvalidChannelName(channel.Name))
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.InvalidCameraName(), channel.Name), channel.Name);
                }

                List<string> namesAtAddress;
                // Addresses and multicast groups are grouped case-insensitively by lowering them.
                // For example, "CAM.local" and "cam.local" count as the same address.
                string address = channel.Ip.ToLower();
                if (!channelNamesByAddress.TryGetValue(address, out namesAtAddress))
                {
                    namesAtAddress = new List<string>();
                    channelNamesByAddress.Add(address, namesAtAddress);
                }

                // Channels of a multi-channel server are left out of the address groups. Several
                // of them sharing one address is therefore never reported.
                if (!channel.IsMultiChannelServer)
                {
                    namesAtAddress.Add(channel.Name);
                }

                if (channel.MulticastEnabled)
                {
                    // Multicast channels with no group are collected and reported together after
                    // the loop, rather than grouped under an empty key.
                    if (string.IsNullOrEmpty(channel.MulticastGroup))
                    {
                        channelsWithoutMulticastGroup.Add(channel);
                    }
                    else
                    {
                        List<string> namesInGroup;
                        string multicastGroup = channel.MulticastGroup.ToLower();
                        if (!channelNamesByMulticastGroup.TryGetValue(multicastGroup, out namesInGroup))
                        {
                            namesInGroup = new List<string>();
                            channelNamesByMulticastGroup.Add(multicastGroup, namesInGroup);
                        }

                        namesInGroup.Add(channel.Name);
                    }
                }

                if (!channel.IsDisabled && !channel.IsConfigured)
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.CameraNotConfigured(), channel.Name), channel.Name);
                }

                // Disabled channels may stay unbound to a main server without an error.
                if (bindings.ServerId == System.Guid.Empty && !channel.IsDisabled)
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.CameraNotBoundToServer(), channel.Name), channel.Name);
                }

                // An enabled camera whose main server is an analytics server is reported, naming
                // the server in the text and the camera as initiator.
                if (!channel.IsDisabled && analyticsServerIds.Contains(bindings.ServerId))
                {
                    string channelName = config.ChannelsConfig.GetChannel(channel.Id).Name;
                    string serverName = config.GetServerName(bindings.ServerId);
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.CameraBoundToAnalyticsServer(), serverName), channelName);
                }

                // For enabled channels, reserved and replication bindings that point at an
                // analytics server are cleared without a message.
                if (!channel.IsDisabled && analyticsServerIds.Contains(bindings.ReservedServerId))
                {
                    bindings.ReservedServerId = System.Guid.Empty;
                }

                if (!channel.IsDisabled && analyticsServerIds.Contains(bindings.ReplicationServerId))
                {
                    bindings.ReplicationServerId = System.Guid.Empty;
                }

                // The analytics binding is the reverse case: it is kept only when it names a known
                // analytics server, and anything else is cleared to Guid.Empty.
                if (!channel.IsDisabled && !analyticsServerIds.Contains(bindings.VideoAnalyticsServerId))
                {
                    bindings.VideoAnalyticsServerId = System.Guid.Empty;
                }

                // The reserved-server comparison runs after the clearing above, so an analytics id
                // already reset to Guid.Empty cannot match here.
                if (!channel.IsDisabled && bindings.ServerId != System.Guid.Empty && bindings.ServerId == bindings.ReservedServerId)
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.ReservedServerSameAsMain(), channel.Name));
                }

                // Distinct replication servers are collected per main server. Any main server that
                // ends up with more than one is reported after the loop.
                if (!channel.IsDisabled && bindings.ServerId != System.Guid.Empty && bindings.ReplicationServerId != System.Guid.Empty)
                {
                    if (!replicationServersByServer.ContainsKey(bindings.ServerId))
                    {
                        replicationServersByServer.Add(bindings.ServerId, new List<Guid>());
                    }

                    if (!replicationServersByServer[bindings.ServerId].Contains(bindings.ReplicationServerId))
                    {
                        replicationServersByServer[bindings.ServerId].Add(bindings.ReplicationServerId);
                    }
                }

                if (!channel.IsDisabled)
                {
                    if (channel.ArchiveEnabled && channel.ArchiveMode == ChannelArchiveModes.Limited && !channel.IsMotionDetectorEnabled)
                    {
                        if (!channel.SoundDetectorEnable || !channel.IsSoundOn)
                        {
                            ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.LimitedArchiveWithoutDetector(), channel.Name), channel.Name);
                        }
                    }

                    if (channel.IsPTZ && !channel.IsProxyEnabled && !serverPolicy.IsPriorityPtzDisabled)
                    {
                        ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PtzWithoutProxy(), channel.Name), channel.Name);
                    }
                }

                // Without alternative streams, the analysed stream always follows the archive
                // stream. This applies to disabled channels too.
                if (!channel.UseAlternativeStreams)
                {
                    channel.AnalyseStreamType = channel.ArchiveStreamType;
                }
            }

            if (!userGroup.CanConfigureServers && config.ServersCount > 1)
            {
                taskRunner.Stop();
            }

            foreach (KeyValuePair<string, List<string>> addressEntry in channelNamesByAddress)
            {
                if (addressEntry.Value.Count > 1)
                {
                    // The names string starts as null so the first name gets no leading separator.
                    // For example, A and B become "\"A\", \"B\"".
                    string names = null;
                    foreach (string name in addressEntry.Value)
                    {
                        if (names != null)
                        {
                            names += ", ";
                        }
                        else
                        {
                            names = string.Empty;
                        }

                        names = names + "\"" + name + "\"";
                    }

                    ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.DuplicateCameraAddress(), names, addressEntry.Key));
                }
            }

            foreach (KeyValuePair<string, List<string>> groupEntry in channelNamesByMulticastGroup)
            {
                if (groupEntry.Value.Count > 1)
                {
                    string names = null;
                    foreach (string name in groupEntry.Value)
                    {
                        if (names != null)
                        {
                            names += ", ";
                        }
                        else
                        {
                            names = string.Empty;
                        }

                        names = names + "\"" + name + "\"";
                    }

                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.DuplicateMulticastGroup(), names, groupEntry.Key));
                }
            }

            if (channelsWithoutMulticastGroup.Count > 0)
            {
                // An empty string serves as the first-name marker here instead of null. A channel
                // with an empty Name therefore adds no separator after itself.
                string names = "";
                foreach (SecChannel channel in channelsWithoutMulticastGroup)
                {
                    if (!String.IsNullOrEmpty(names))
                    {
                        names += ", ";
                    }

                    names = names + "\"" + channel.Name + "\"";
                }

                // A single offending channel is passed as the initiator name. With several, only
                // the joined list appears in the text.
                if (channelsWithoutMulticastGroup.Count == 1)
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.EmptyMulticastGroup(), names), channelsWithoutMulticastGroup[0].Name);
                }
                else
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.EmptyMulticastGroup(), names));
                }
            }

            foreach (KeyValuePair<Guid, List<Guid>> entry in replicationServersByServer)
            {
                if (entry.Value.Count > 1)
                {
                    string serverName = config.GetServerName(entry.Key);
                    string message = string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.MultipleReplicationServers(), serverName);
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Server, message, serverName);
                }
            }

            foreach (SecServer server in config.Servers)
            {
                // IsReplicationServer was just cleared for analytics servers, so only
                // non-analytics servers are checked for having replication cameras.
                if (server.IsReplicationServer)
                {
                    List<SecChannel> replicationChannels = config.GetReplicationChannels(server.Id);
                    if (replicationChannels == null || replicationChannels.Count < 1)
                    {
                        string serverName = config.GetServerName(server.Id);
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Server, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.ReplicationServerWithoutCameras(), serverName), serverName);
                    }
                }
            }

            // Held out: the servers' platform (029 PlatformInformation has no members) and which OS versions are legacy are known in no part.
#if VALIDATOR_HELD_OUT
            // Servers running a Linux OS version that PlatformHelper marks as legacy may not host
            // analytics or remote analytics. When any such server exists, the per-user connection
            // limit is rejected for every group that enables it.
            var legacyOsServers = (from server in config.Servers
                      where server.PlatformInformation.OperatingSystem == Gardalor.PlatformDependent.PlatformInfo.PlatformOperatingSystem.Linux
                            && AppServices.PlatformHelper.IsLegacyOsVersion(server.PlatformInformation.OsVersion)
                      select server).ToList();
            foreach (var server in legacyOsServers)
            {
                if (server.IsVideoAnalyticsServer())
                {
                    string serverName = config.GetServerName(server.Id);
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Server, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.AnalyticsServerOnUnsupportedOs(), serverName), serverName);
                }

                if (config.ChannelsBindings.Values.Any((ChannelBindings channelBinding) => channelBinding.IsUseRemoteVideoAnalyticsServer() && channelBinding.ServerId == server.Id))
                {
                    string serverName = config.GetServerName(server.Id);
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Server, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.RemoteAnalyticsOnUnsupportedOs(), serverName), serverName);
                }
            }

            if (legacyOsServers.Any())
            {
                foreach (var group in config.UserGroups.Where(candidate => candidate.IsLimitOfClientConnectionsPerUserEnabled))
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.UserOrGroup, LocalizedMessages.LocalizedStrings.NotificationMessages.ConnectionLimitUnsupported(), group.Name);
                }
            }
#endif

            bool editionsConsistent = true;
            SystemEditions systemEdition = config.SystemEdition;
            if (config.ServersCount > 0)
            {
                // The first server's licence decides the edition. The exception is when the first
                // server reads as Server while the stored edition is Lite or Max: then any Lite
                // server makes the system Lite.
                systemEdition = LicenseCheckHelper.DetermineSystemEdition(config.Servers.First().LicParams);
                if (systemEdition == SystemEditions.Server && (config.SystemEdition == SystemEditions.Lite || config.SystemEdition == SystemEditions.Max))
                {
                    if (config.Servers.Any((SecServer candidate) => LicenseCheckHelper.DetermineSystemEdition(candidate.LicParams) == SystemEditions.Lite))
                    {
                        systemEdition = SystemEditions.Lite;
                    }
                }

                foreach (SecServer server in config.Servers)
                {
                    SystemEditions edition = LicenseCheckHelper.DetermineSystemEdition(server.LicParams);
                    // Editions must match, except that Lite and Server may mix. Only the first
                    // mismatch is reported, and the stored edition is then left unchanged.
                    if (!AreEditionsCompatible(systemEdition, edition))
                    {
                        editionsConsistent = false;
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.MixedSystemEditions()));
                        break;
                    }
                }
            }

            if (editionsConsistent)
            {
                config.SystemEdition = systemEdition;
            }

            foreach (SecServer server in config.Servers)
            {
                foreach (string error in LicenseCheckHelper.GetLicErrorsForServer(server.LicParams, config, server.Id))
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, error);
                }

                foreach (Guid channelId in config.ChannelsBindings.Keys)
                {
                    // The double negation selects channels bound to the current server as main
                    // server.
                    if (!(config.ChannelsBindings[channelId].ServerId != server.Id))
                    {
                        SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
                        if (!channel.IsDisabled)
                        {
                            if (channel.IsOnlyRegistratorChannel)
                            {
                                if (channel.ArchiveEnabled || channel.IsMotionDetectorEnabled || channel.AttachedAnalysts.Count > 0)
                                {
                                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.RegistratorOnlyChannelFeatures(), channel.Name), channel.Name);
                                }
                            }

                            // Analyst checks run once per enabled channel, under its main server.
                            // The edition test below therefore uses that server's licence.
                            if (channel.AttachedAnalysts != null)
                            {
                                CheckAnalystCombinations(channel);
                                foreach (Guid analystId in channel.AttachedAnalysts)
                                {
                                    if (analystId == new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9"))
                                    {
                                        CheckAnalystSettingsAssigned(channelId, analystId);
                                    }
                                    else if (analystId == new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124"))
                                    {
                                        if (IsHeatMapCameraMissingOnPlans(channelId))
                                        {
                                            string message = string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.HeatMapCameraNotOnPlan(), channel.Name);
                                            ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, message, channel.Name);
                                        }
                                    }
                                    else if (analystId == new Guid("19E81851-F745-4F71-AE70-1D4B7BC3900B"))
                                    {
                                        SystemEditions edition = LicenseCheckHelper.DetermineSystemEdition(server.LicParams);
                                        if (edition == SystemEditions.Standard)
                                        {
                                            ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystUnavailableInStandard());
                                        }

                                        if (edition == SystemEditions.Server)
                                        {
                                            ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystUnavailableInServer());
                                        }
                                    }
                                    else if (analystId == new Guid("65051ABD-6493-4078-A187-628A1E04FCEF"))
                                    {
                                        if (!channel.PerspectiveEnable)
                                        {
                                            string message = string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PerspectiveRequired(), channel.Name);
                                            ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, message, channel.Name);
                                        }
                                    }

                                    // Held out: camera-side analysts: CameraAnalystAttribute and the analyst catalogue's types are in no part.
#if VALIDATOR_HELD_OUT
                                    CheckCameraAnalystSettings(channel.Id, analystId);
#endif
                                }

                                CheckAnalyseStream(channel);
                                // Each legacy flag is cleared whenever its current counterpart is
                                // off.
                                if (!channel.IsInteractiveSearchEnabled)
                                {
                                    channel.IsLegacyInteractiveSearchEnabled = false;
                                }

                                if (!channel.IsFaceDetectorEnabled)
                                {
                                    channel.IsLegacyFaceDetectorEnabled = false;
                                }
                            }
                        }

                        // For every map, a binding whose map index is at or beyond the grid
                        // capacity is dropped. For example, a grid of capacity 4 keeps indices 0
                        // to 3.
                        foreach (SecMap map in config.SecMaps)
                        {
                            ChannelBindings mapBindings = config.ChannelsBindings[channelId];
                            int capacity = GridTypesHelper.TypeCapacity(map.GridType);
                            if (mapBindings.MapContainsSecMap(map) && mapBindings.MapIndexBySecMap(map) >= capacity)
                            {
                                mapBindings.MapRemoveSecMap(map);
                            }
                        }

                        // Held out: scenario descriptors (ScenarioActionDescriptors, ScenarioEventDescriptors) and ScenarioCondition.IsConfigured are in no part.
#if VALIDATOR_HELD_OUT
                        foreach (KeyValuePair<Guid, List<ScenarioAction>> handler in channel.EventHandlers)
                        {
                            foreach (ScenarioAction scenarioAction in handler.Value)
                            {
                                foreach (ScenarioCondition condition in scenarioAction.Conditions)
                                {
                                    // Scenario checks look up the action and event descriptors by
                                    // type GUID and handler key. Both must be registered in
                                    // ApplicationContext.
                                    if (!(condition.IsConfigured))
                                    {
                                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.ScenarioConditionNotConfigured(), ApplicationContext.GetInstance().ScenarioActionDescriptors[scenarioAction.Action.GetType().GUID].Name, ApplicationContext.GetInstance().ScenarioEventDescriptors[handler.Key].GUIName, channel.Name), channel.Name);
                                    }
                                }

                                if (!(scenarioAction.Action.IsConfigurated))
                                {
                                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.ScenarioActionNotConfigured(), ApplicationContext.GetInstance().ScenarioActionDescriptors[scenarioAction.Action.GetType().GUID].Name, ApplicationContext.GetInstance().ScenarioEventDescriptors[handler.Key].GUIName, channel.Name), channel.Name);
                                }
                            }
                        }
#endif

                        // Held out: PTZ tour states: 029's PtzTour keeps preset positions only (no PtzTourState, PresetNum, StayingInterval).
#if VALIDATOR_HELD_OUT
                        foreach (PtzTour tour in channel.PTZTours)
                        {
                            if (String.IsNullOrWhiteSpace(tour.Name))
                            {
                                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PtzTourWithoutName(), channel.Name), channel.Name);
                            }
                            else if (!tour.States.Any())
                            {
                                ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PtzTourWithoutStates(), tour.Name, channel.Name), channel.Name);
                            }
                            else
                            {
                                foreach (PtzTourState state in tour.States)
                                {
                                    // A preset number must be zero or more, and the staying
                                    // interval must be above 1. A state with a negative preset
                                    // gets only the preset error.
                                    if (state.PresetNum < 0)
                                    {
                                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PtzTourInvalidPreset(), tour.Name, channel.Name), channel.Name);
                                    }
                                    else if (state.StayingInterval <= 1)
                                    {
                                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.PtzTourIntervalTooShort(), state.PresetNum, tour.Name, channel.Name), channel.Name);
                                    }
                                }
                            }
                        }
#endif
                    }
                }

                foreach (SecMapsSwitcher switcher in config.SecMapsSwitchers)
                {
                    if (string.IsNullOrWhiteSpace(switcher.Name))
                    {
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Other, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.MapSwitcherWithoutName(), switcher.Name));
                    }
                    else if (switcher.Maps.Count == 0)
                    {
                        ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Other, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.MapSwitcherWithoutMaps(), switcher.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Messages go only to current subscribers. With no handler attached, errors are dropped
        /// and validation goes on either way.
        /// </summary>
        private void ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType initiatorType, string text, string initiatorName = null)
        {
            NotificationMessage message = new NotificationMessage(Gardalor.ClientServer.Config.NotificationType.Error, initiatorType, initiatorName, text);
            this.ErrorOccurred?.Invoke(message);
        }

        private void ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType initiatorType, string text, string initiatorName = null)
        {
            NotificationMessage message = new NotificationMessage(Gardalor.ClientServer.Config.NotificationType.Warning, initiatorType, initiatorName, text);
            this.WarningOccurred?.Invoke(message);
        }

        /// <summary>
        /// Decides whether Validate may rebind a channel. It returns true when the junior-admin
        /// restriction is off or the user's group is admin, and otherwise only for a channel that
        /// has no main server yet.
        /// </summary>
        private bool CanRebindChannel(Guid channelId)
        {
            if (serverPolicy.IsJuniorAdminDisabled)
            {
                return true;
            }

            if (userGroup.IsAdmin)
            {
                return true;
            }

            if (config.ChannelsBindings[channelId].ServerId != System.Guid.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks channels whose analysed stream differs from the archive stream. It returns
        /// silently when no analysts are attached or when every attached analyst is one of the two
        /// ids below. If any attached analyst is in the stream-sensitive list, it reports an error;
        /// otherwise it reports a warning.
        /// </summary>
        private void CheckAnalyseStream(SecChannel channel)
        {
            Guid firstAnalystId = System.Guid.Parse("A20F7DEA-F95E-4259-854D-85A2CC3D63D2");
            Guid secondAnalystId = System.Guid.Parse("87206A47-7423-4060-B4EC-A9EFC518EA78");
            if (channel.AnalyseStreamType == channel.ArchiveStreamType)
            {
                return;
            }

            if (!channel.IsAttachedAnyAnalyst())
            {
                return;
            }

            if (!channel.AttachedAnalysts.Any((Guid analystId) => (((analystId == firstAnalystId) || (analystId == secondAnalystId))) == false))
            {
                return;
            }

            var streamSensitiveAnalysts = new List<Guid>()
            {
                new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                new Guid("BB3B38A2-22D4-41B1-A577-32F2CF109F2B"),
                new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9"),
                new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31")
            };
            if (channel.AttachedAnalysts.Intersect(streamSensitiveAnalysts).Any())
            {
                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystStreamMismatchError(), channel.Name), channel.Name);
                return;
            }

            ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystStreamMismatchWarning(), channel.Name), channel.Name);
        }

        // Held out: camera-side analysts (above).
#if VALIDATOR_HELD_OUT
        /// <summary>
        /// Reports a missing settings blob only for camera-side analysts (types carrying
        /// CameraAnalystAttribute) whose channel has a settings entry for them. An absent entry
        /// passes silently.
        /// </summary>
        private void CheckCameraAnalystSettings(Guid channelId, Guid analystId)
        {
            if (!AppServices.ApplicationContext.GetInstance().AnalystDescriptors.ContainsKey(analystId))
            {
                return;
            }

            AnalystDescriptor descriptor = AppServices.ApplicationContext.GetInstance().AnalystDescriptors[analystId];
            if (!descriptor.AnalystType.GetCustomAttributes(true).OfType<CameraAnalystAttribute>().Any())
            {
                return;
            }

            SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
            if (!channel.AnalystsSettings.ContainsKey(analystId))
            {
                return;
            }

            byte[] settings;
            if (!channel.AnalystsSettings.TryGetValue(analystId, out settings) || settings == null)
            {
                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, channel.Name + ". " + LocalizedMessages.CameraMessages.AnalystSettingsMissing() + " \"" + descriptor.Name + "\"", channel.Name);
            }
        }
#endif

        /// <summary>
        /// Reads the flags by reflection after deserialising. Each missing piece returns early: no
        /// entry, a null blob, a null object, or no SettingsAssigned property. Unassigned settings
        /// give an error; otherwise missing required settings give a warning listing them.
        /// </summary>
        private void CheckAnalystSettingsAssigned(Guid channelId, Guid analystId)
        {
            SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
            if (!channel.AnalystsSettings.ContainsKey(analystId))
            {
                return;
            }

            byte[] settingsData;
            if (!channel.AnalystsSettings.TryGetValue(analystId, out settingsData) || settingsData == null)
            {
                return;
            }

            object settings = Utilities.BinarySerializer.Deserialize(settingsData);
            if (settings == null)
            {
                return;
            }

            Type settingsType = settings.GetType();
            PropertyInfo property = settingsType.GetProperty("SettingsAssigned");
            if (property == null)
            {
                return;
            }

            if (!((bool) (property.GetValue(settings, null))))
            {
                ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, channel.Name + ". " + LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystSettingsNotAssigned(), channel.Name);
                return;
            }

            property = settingsType.GetProperty("RequiredSettingAssigned");
            if (!((bool) (property.GetValue(settings, null))))
            {
                property = settingsType.GetProperty("MissedRequiredSettings");
                string missedSettings = (string) (property.GetValue(settings, null));
                ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, channel.Name + ". " + LocalizedMessages.LocalizedStrings.NotificationMessages.RequiredAnalystSettingsMissing() + missedSettings, channel.Name);
            }
        }

        /// <summary>
        /// Equal editions are compatible, and so are Lite with Server in either order. Every other
        /// pair is incompatible.
        /// </summary>
        private bool AreEditionsCompatible(SystemEditions first, SystemEditions second)
        {
            if (first == second)
            {
                return true;
            }

            bool firstIsShared = (first == SystemEditions.Lite || first == SystemEditions.Server);
            bool secondIsShared = (second == SystemEditions.Lite || second == SystemEditions.Server);
            return (firstIsShared && secondIsShared);
        }

        /// <summary>
        /// True when the heat-map settings ask to save data but no plan shows this camera with a
        /// visible field of view. An empty or null plan list also counts as missing.
        /// </summary>
        private bool IsHeatMapCameraMissingOnPlans(Guid channelId)
        {
            Guid heatMapAnalystId = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");
            byte[] settingsData;
            if (!config.ChannelsConfig.GetChannel(channelId).AnalystsSettings.TryGetValue(heatMapAnalystId, out settingsData) || settingsData == null)
            {
                return false;
            }

            HeatMapChannelSpecificSettings settings = (HeatMapChannelSpecificSettings) (Utilities.BinarySerializer.Deserialize(settingsData));
            if (settings == null || !settings.IsSaveHMData)
            {
                return false;
            }

            List<Plan> plans = config.Plans;
            if (plans == null || plans.Count == 0)
            {
                return true;
            }

            foreach (Plan plan in plans)
            {
                if (plan.cameras.Any(camera => (camera.channel_id == channelId && camera.CameraFieldOfView != null && camera.CameraFieldOfView.IsVisible)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Any punctuation character other than underscore, hyphen, dot or space makes the name
        /// invalid. Letters, digits and symbols outside the punctuation categories pass.
        /// </summary>
        private static bool IsValidGroupName(string name)
        {
            foreach (char symbol in name)
            {
                if (char.IsPunctuation(symbol) && (symbol != '_' && symbol != '-' && symbol != '.' && symbol != ' '))
                {
                    return false;
                }
            }

            return true;
        }

        // Held out: CameraAnalyticsMapper, CameraDevice and the built-in analyst ids are in no part.
#if VALIDATOR_HELD_OUT
        private static bool HasExclusiveBuiltInAnalyst(SecChannel channel)
        {
            return CameraAnalyticsMapper.GetAnalytics((CameraDevice) (channel)).CameraBuiltInAnalystsSettings.Any((BaseCameraBuiltInAnalystSettings analyst) => { return analyst.IsAnalystEnabled && analyst.Id == AnalystTypeIds.ExclusiveBuiltInAnalyst; });
        }
#endif

        /// <summary>
        /// Every server's licence is compared against the first server's. The first is compared
        /// with itself, and an empty server list does no comparison.
        /// </summary>
        private void CheckServerLicenses(CommonConfig commonConfig)
        {
            SecServer firstServer = commonConfig.Servers.FirstOrDefault();
            foreach (SecServer server in commonConfig.Servers)
            {
                if (!AppServices.LicenseComparer.AreCompatible(firstServer.LicParams, server.LicParams))
                {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.License, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.IncompatibleServerLicense(), server.Name), server.Name);
                }
            }
        }

        // Held out: restricted analysts (above).
#if VALIDATOR_HELD_OUT
        /// <summary>
        /// When restricted analysts are not allowed, the three listed analysts are reported on each
        /// restricted channel that has them attached.
        /// </summary>
        private void CheckRestrictedAnalysts(CommonConfig commonConfig)
        {
            if (AppServices.ChannelAnalystRules.AreRestrictedAnalystsAllowed(commonConfig))
            {
                return;
            }

            foreach (SecChannel channel in AppServices.ChannelAnalystRules.GetRestrictedChannels(commonConfig)) {
                ReportIfAnalystAttached(channel, "74C3C7B3-21CC-440D-9AE4-8A041EADC240", LocalizedMessages.AnalystStrings.AnalystTitles.PrimaryAnalystTitle());
                ReportIfAnalystAttached(channel, "F5F3730A-715B-402D-A660-EAAE2832A613", LocalizedMessages.AnalystStrings.AnalystTitles.SecondaryAnalystTitle());
                ReportIfAnalystAttached(channel, "BB3B38A2-22D4-41B1-A577-32F2CF109F2B", LocalizedMessages.ExtraAnalystStrings.ExtraAnalystTitles.AdditionalAnalystTitle());
            }
        }

        private void ReportIfAnalystAttached(SecChannel channel, string analystId, string analystTitle)
        {
            if (!channel.IsAttachedAnalyst(analystId))
            {
                return;
            }

            ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, string.Format(LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystNotAllowed(), analystTitle), channel.Name);
        }
#endif

        /// <summary>
        /// Each covering set that the grouping tables find becomes one message. The first and third
        /// checks report errors, while the alternative and singleton tables only warn. The PTZ
        /// tables apply only to PTZ channels.
        /// </summary>
        private void CheckAnalystCombinations(SecChannel channel)
        {
            List<HashSet<Guid>> incompatible = AnalystSetGrouping.SelectCoveringSets(channel.AttachedAnalysts, AnalystSetGrouping.GetBaseSetTable(), false);
            ReportAnalystGroups(channel, incompatible, LocalizedMessages.LocalizedStrings.NotificationMessages.IncompatibleAnalysts(), true);
            List<HashSet<Guid>> notRecommended = AnalystSetGrouping.SelectCoveringSets(channel.AttachedAnalysts, AnalystSetGrouping.GetAltSetTable(), false);
            ReportAnalystGroups(channel, notRecommended, LocalizedMessages.LocalizedStrings.NotificationMessages.NotRecommendedAnalysts(), false);
            if (channel.IsPTZ)
            {
                List<HashSet<Guid>> ptzIncompatible = AnalystSetGrouping.SelectCoveringSets(channel.AttachedAnalysts, AnalystSetGrouping.GetShortSetTable(), true);
                ReportAnalystGroups(channel, ptzIncompatible, LocalizedMessages.LocalizedStrings.NotificationMessages.IncompatibleAnalystsOnPtz(), true);
                List<HashSet<Guid>> ptzNotRecommended = AnalystSetGrouping.SelectCoveringSets(channel.AttachedAnalysts, AnalystSetGrouping.GetSingletonSetTable(), true);
                ReportAnalystGroups(channel, ptzNotRecommended, LocalizedMessages.LocalizedStrings.NotificationMessages.NotRecommendedAnalystsOnPtz(), false);
            }

            // Held out: the exclusive built-in analyst (above).
#if VALIDATOR_HELD_OUT
            // When the exclusive built-in analyst is enabled and no minimal-table set is covered,
            // one error lists every id from that table. Each set in that table must hold exactly
            // one id, because Single() throws otherwise.
            if (HasExclusiveBuiltInAnalyst(channel) && AnalystSetGrouping.SelectCoveringSets(channel.AttachedAnalysts, AnalystSetGrouping.GetMinimalSetTable(), false).Count == 0)
            {
                var exclusiveIds = AnalystSetGrouping.GetMinimalSetTable().Select(hashset =>
                    hashset.Single());
                var exclusiveGroups = new List<HashSet<Guid>> { new HashSet<Guid>(exclusiveIds) };
                ReportAnalystGroups(channel, exclusiveGroups, LocalizedMessages.LocalizedStrings.NotificationMessages.AnalystRequiresExclusiveUse(), true);
            }
#endif
        }

        /// <summary>
        /// One message is sent per group: the title, a space, then the analyst names joined by ",
        /// ". Every id must have an entry in the resolved name table.
        /// </summary>
        private void ReportAnalystGroups(SecChannel channel, List<HashSet<Guid>> groups, string title, bool isError)
        {
            foreach (HashSet<Guid> group in groups) {
                var analystNames = AppServices.AnalystNameResolver.GetAnalystNames(AppServices.ApplicationContext.GetInstance());
                IEnumerable<string> names = ((IEnumerable<Guid>) (group)).Select((Guid analystId) => {
                    return analystNames[analystId];
                });
                string joinedNames = string.Join(", ", names);
                string text = title + " " + joinedNames;
                if (isError) {
                    ReportError(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, text, channel.Name);
                }
                else {
                    ReportWarning(Gardalor.ClientServer.Config.NotificationInitiatorType.Camera, text, channel.Name);
                }
            }
        }
    }
}
