/*
 * Builds the REST views of device manufacturers and user groups, and writes incoming REST group
 * data back into the configuration. ManufacturerListBuilder walks the event registry's
 * manufacturer-to-model map and asks a capability provider about each model. It returns the
 * manufacturers and their models sorted by name. UserGroupRestMapper.ToRestGroup turns a UserGroup
 * and the channel bindings into a RestGroup whose option blocks depend on the role from
 * GetConfiguringType. ApplyRestGroup goes the other way: it finds or creates the group, then calls
 * the UserGroupRestHelpers Apply methods in a fixed order. In those helpers a null block or a null
 * field leaves the group's current value unchanged, so callers can send partial updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using ConfigStorage.Rest.Configure.Objects.DeviceManufacturers;
using ConfigStorage.Rest.Configure.Objects.System;

namespace AnalystConfiguration
{
    /// <summary>
    /// Turns the registry's manufacturer-to-model map into a list of REST manufacturers, filling
    /// each model's capability flags from the DeviceCapabilities provider given to the constructor.
    /// </summary>
    internal class ManufacturerListBuilder
    {
        /// <summary>
        /// Every per-model capability flag and default port list in BuildManufacturers comes from
        /// this provider, so it must be set before any model is processed.
        /// </summary>
        private readonly DeviceCapabilities _gardalorSvrConfigProvider;

        /// <summary>
        /// Stores the provider without checking it; a null provider only fails once
        /// BuildManufacturers reaches its first model.
        /// </summary>
        public ManufacturerListBuilder(DeviceCapabilities config)
        {
            _gardalorSvrConfigProvider = config;
        }

        /// <summary>
        /// Produces one RestDeviceManufacturer per registry entry key and one RestDeviceModel per
        /// model id listed under that key. The model's display name comes from the registry's
        /// Models lookup, and every flag comes from a separate provider call.
        /// </summary>
        public List<RestDeviceManufacturer> BuildManufacturers()
        {
            var restDeviceManufacturers = new List<RestDeviceManufacturer>();

            // The registry is fetched here for the outer loop and fetched again for each model's
            // Name lookup below.
            foreach (var modelsInManufacturers in AppEnvironment.AnalystRegistry.GetEventRegistry().Manufacturers)
            {
                var restManufacturer = CreateDeviceManufacturer(modelsInManufacturers.Key);
                foreach (var model in modelsInManufacturers.Value)
                {
                    // Plain stream support is asked only for the three alternative streams. The
                    // main stream appears only in the video format query.
                    var restModel = new RestDeviceModel
                    {
                        Id = model,
                        Name = AppEnvironment.AnalystRegistry.GetEventRegistry().Models[model],
                        AltStreamSupported = _gardalorSvrConfigProvider.RTSPModelSupportsStream(model, StreamTypes.Alternative),
                        SecondAltStreamSupported = _gardalorSvrConfigProvider.RTSPModelSupportsStream(model, StreamTypes.SecondAlternative),
                        ThirdAltStreamSupported = _gardalorSvrConfigProvider.RTSPModelSupportsStream(model, StreamTypes.ThirdAlternative),
                        MultiChannelServerSupported = _gardalorSvrConfigProvider.RTSPModelSupportsMultiChannelServer(model),
                        DeviceArchiveSupported = _gardalorSvrConfigProvider.RTSPModelSupportsDeviceArchive(model),
                        PtzSupported = _gardalorSvrConfigProvider.RTSPModelSupportsPTZ(model),
                        SoundReceivingSupported = _gardalorSvrConfigProvider.RTSPModelSupportsSoundReceiving(model),
                        SoundTransmittingSupported = _gardalorSvrConfigProvider.RTSPModelSupportsSoundTransmit(model),
                        IoProcessingEnabledSupported = _gardalorSvrConfigProvider.RTSPModelSupportsIoProcessingEnabled(model),
                        MainVideoStreamFormatsSupported = _gardalorSvrConfigProvider.RTSPModelSupportsVideoStreamFormats(model, StreamTypes.Main),
                        AltVideoStreamFormatsSupported = _gardalorSvrConfigProvider.RTSPModelSupportsVideoStreamFormats(model, StreamTypes.Alternative),
                        SecondAltVideoStreamFormatsSupported = _gardalorSvrConfigProvider.RTSPModelSupportsVideoStreamFormats(model, StreamTypes.SecondAlternative),
                        ThirdAltVideoStreamFormatsSupported = _gardalorSvrConfigProvider.RTSPModelSupportsVideoStreamFormats(model, StreamTypes.ThirdAlternative),
                        DefaultExternalNetworkPorts = GetPortsFromPortDescriptors(model)
                    };
                    // Models are appended in registry order and sorted only after the inner loop
                    // ends.
                    restManufacturer.DeviceModels.Add(restModel);
                }

                // Ordinal comparison compares UTF-16 code units, so it is case-sensitive: "Zeta"
                // sorts before "alpha" because 'Z' (90) is lower than 'a' (97). List.Sort is not
                // stable, so models with equal names may come out in any order.
                restManufacturer.DeviceModels.Sort((model1, model2) => string.CompareOrdinal(model1.Name, model2.Name));
                restDeviceManufacturers.Add(restManufacturer);
            }

            // Manufacturers are sorted the same ordinal way, after all of them have been built, so
            // the returned list is ordered at both levels.
            restDeviceManufacturers.Sort((manufacturer1, manufacturer2) => string.CompareOrdinal(manufacturer1.Name, manufacturer2.Name));
            return restDeviceManufacturers;
        }

        /// <summary>
        /// DeviceModels starts as an empty list so that the Add in BuildManufacturers never meets a
        /// null collection.
        /// </summary>
        private RestDeviceManufacturer CreateDeviceManufacturer(string manufacturerName)
        {
            return new RestDeviceManufacturer {Name = manufacturerName, DeviceModels = new List<RestDeviceModel>()};
        }

        /// <summary>
        /// Returns the model's default port ids and never returns null: a null descriptor list from
        /// the provider becomes an empty list.
        /// </summary>
        private List<int> GetPortsFromPortDescriptors(Guid modelId)
        {
            var ports = new List<int>();
            var portDescriptors = _gardalorSvrConfigProvider.GetPortListFromModel(modelId);
            if (portDescriptors == null)
            {
                return ports;
            }

            // Produces one id per descriptor in the provider's order. Duplicate ids are kept as
            // they are.
            ports = portDescriptors.Select(portDescriptor => portDescriptor.GetId()).ToList();

            return ports;
        }
    }

    /// <summary>
    /// Converts between the configuration's UserGroup and the REST group shapes, in both
    /// directions.
    /// </summary>
    internal class UserGroupRestMapper
    {
        /// <summary>
        /// Short form of a group: only id, name and the role worked out from the two configure
        /// flags.
        /// </summary>
        public RestGroupDescription ToRestGroupDescription(UserGroup userGroup)
        {
            return new RestGroupDescription
            {
                Id = userGroup.Id,
                Name = userGroup.Name,
                ConfiguringType = UserGroupRestHelpers.GetConfiguringType(userGroup)
            };
        }
        /// <summary>
        /// Builds the full REST group, with the role deciding which option blocks exist.
        /// SeniorAdmin gets only the top-level fields and the comment. JuniorAdmin gets all four
        /// blocks. Operator gets every block except the junior admin one. For example, CanConfigure
        /// true with FullConfigAccess false maps to JuniorAdmin, so the result carries junior
        /// admin, workplace, channels and web/mobile options.
        /// </summary>
        public RestGroup ToRestGroup(UserGroup group, CommonConfig config)
        {
            // The role is worked out once and reused in each block condition below, so all the
            // blocks agree on it.
            var configureType = UserGroupRestHelpers.GetConfiguringType(group);

            var restGroup = new RestGroup
            {
                Id = group.Id,
                Name = group.Name,
                ConfiguringType = configureType,

                ConfiguringJuniorAdminOptions = configureType == ConfiguringType.JuniorAdmin
                    ? new RestGroupConfiguringJuniorAdminOptions
                    {
                        ConfigureChannelsAllowed = new List<Guid>(),
                        ConfigureVideowallEnabled = group.CanConfigureVideowall,
                        ConfigureChannelsEnabled = group.CanConfigureChannels,
                        ConfigureAddChannelsEnabled = group.CanAddCameras,
                        ConfigureModifyChannelsEnabled = group.CanModifyCameras,
                        ConfigureServersEnabled = group.CanConfigureServers,
                        ConfigureRemoveChannelsEnabled = group.CanRemoveChannels
                    }
                    : null,

                WorkplaceOptions = configureType == ConfiguringType.SeniorAdmin ? null : new RestGroupWorkplaceOptions
                {
                    ShutdownEnabled = group.CanShutdown,
                    ChangeChannelModeEnabledEnabled = group.CanChangeChannelMode,
                    ManageRecEnabled = group.CanManageRec,
                    AccessExpertModeEnabled = group.CanAccessExpertMode,
                    PtzEnabled = group.CanPTZ,
                    ReceiveSoundEnabled = group.CanReceiveSound,
                    TransmitSoundEnabled = group.CanTransmitSound,
                    ReportsEnabled = group.CanAccessReports,
                    AnalystPluginsEditingEnabled = group.CanAccessEditingAnalystPluginsInClient,
                    ConfigurationEnabled = group.CanConfigureWorkplace,
                    ExportVideoToAviEnabled = group.CanExportVideoToAvi,
                    ExportVideoEnabled = group.CanUseArchiveExport,
                    ReceiveMainStreamEnabled = group.CanReceiveMainStream,
                    UnifiedLogEnabled = group.CanAccessUnifiedLog,
                    ArchiveMarksEnabled = group.CanAccessArchiveMarks,
                    InteractiveSearchEnabled = group.CanAccessSearch,
                    UnifiedLogAccessToAllUsersEnabled = group.CanAccessToAllUsersInUnifiedLog,
                    PlansEnabled = group.CanAccessPlans,
                    UnifiedLogForbiddenEventTypes = group.ForbiddenEventTypesInUnifiedLog,
                    ChangePasswordEnabled = group.CanChangePassword,
                    DelayedClientReloadEnabled = group.CanDelayedClientReload,
                    RemoveBlurringEnabled = group.CanRemoveBlurring,
                    RunUserScenariosEnabled = group.CanRunUserScenarios,
                    WorkWithCellEnabled = group.CanWorkWithCell,
                    UseDatabaseEnabled = group.CanUseDatabase,
                    ParkingZoneCountChangeEnabled = group.CanEditParkingZoneCount,
                    AcceptAlarmWithoutConfirmationEnabled = group.CanAcceptAlarmWithoutConfirmation,
                    CreateViewsEnabled = group.CanCreateViews,
                    VideowallBrowsingEnabled = group.CanBrowsingVideowall,
                    ChatReceiveMessagesEnabled = group.MessengerCanReceiveMessages,
                    ChatSendMessagesEnabled = group.MessengerCanSendMessages,
                    PtzPriority = (int)group.PtzPriority,
                    GridTypesAllowed = group.GridTypesAllowed,
                    AnaliticModulesForbidden = group.ForbiddenAnaliticModules,
                    PlansForbidden = group.ForbiddenPlans
                },

                ChannelsAccessOptions = configureType == ConfiguringType.SeniorAdmin ? null : new RestGroupChannelsAccessOptions
                {
                    AllowedOnePermissionForRealtimeAndArchiveEnabled = group.IsOnePermission,
                    ChannelsRealtimeAllowed = new List<Guid>(),
                    ChannelsArchiveAllowed = new List<Guid>(),
                    AccessToNewCameraEnabled = group.CanAccessNewCamera
                },

                WebAndMobileOptions = configureType == ConfiguringType.SeniorAdmin ? null : new RestGroupWebAndMobileOptions
                    {
                        TranscodedVideoFromMobileServerEnabled = group.CanGetTranscodedVideoFromMobileServer,
                        VideoViaWebEnabled = group.CanAccessVideoViaWeb,
                        MobilePushReceivingEnabled = group.CanReceiveMobilePush
                    },

                Comment = group.Comment
            };

            // The id lists start empty and are filled from the channel bindings. When a block is
            // null for this role, ?. skips the Add, so the loop still runs safely for every role.
            foreach (KeyValuePair<Guid, ChannelBindings> binding in config.ChannelsBindings)
            {
                // The channel lists are allow-lists built from the forbid checks: a channel id
                // goes in when the group is not forbidden for that kind of access. The ids follow
                // the iteration order of ChannelsBindings and are not sorted.
                if (!binding.Value.IsRealTimeForbidden(group))
                {
                    restGroup.ChannelsAccessOptions?.ChannelsRealtimeAllowed.Add(binding.Key);
                }    
                if (!binding.Value.IsArchiveForbidden(group))
                {
                    restGroup.ChannelsAccessOptions?.ChannelsArchiveAllowed.Add(binding.Key);
                }
                // Configure rights are checked for every role, but they are only recorded when the
                // junior admin block exists.
                if (!binding.Value.IsConfigureForbidden(group))
                {
                    restGroup.ConfiguringJuniorAdminOptions?.ConfigureChannelsAllowed.Add(binding.Key);
                }
            }

            return restGroup;
        }

        /// <summary>
        /// Writes a REST group into commonConfig, either updating the group with the same id or
        /// creating a new one. Each step changes only what the request supplies.
        /// </summary>
        public void ApplyRestGroup(CommonConfig commonConfig, RestGroup fromRestGroup)
        {
            UserGroup group = commonConfig.GetGroupById(fromRestGroup.Id);
            if (group == null)
            {
                // A new group gets the default permissions first. The Apply calls below then
                // overwrite only the fields the request sets.
                group = new UserGroup();
                group.GrantDefaultPermissions();
                // The new group joins commonConfig here, before the name check and the Apply calls
                // that follow.
                commonConfig.AddUserGroup(group);
            }

            // An empty id leaves the group's current Id untouched, so a new group keeps whatever
            // id UserGroup gave it.
            if (fromRestGroup.Id != Guid.Empty)
            {
                group.Id = fromRestGroup.Id;
            }

            // A name is required only when neither the stored group nor the request has a
            // non-blank one. An existing named group can be updated without sending Name.
            if (string.IsNullOrWhiteSpace(group.Name) && string.IsNullOrWhiteSpace(fromRestGroup.Name))
            {
                throw new Gardalor.Rest.Exceptions.RestParsingException("field Name is required");
            }

            // This check is IsNullOrEmpty, not IsNullOrWhiteSpace. On a group already named "Ops",
            // an incoming "  " passes the check above and replaces the name with "  ".
            if (!string.IsNullOrEmpty(fromRestGroup.Name))
            {
                group.Name = fromRestGroup.Name;
            }

            // The role is applied first because the helpers after it gate on group.IsAdmin and
            // group.IsJuniorAdmin, and they read those after this call has set CanConfigure and
            // FullConfigAccess. For a SeniorAdmin request this call also grants every channel.
            UserGroupRestHelpers.ApplyConfiguringType(commonConfig, group, fromRestGroup);
            UserGroupRestHelpers.ApplyJuniorAdminOptions(commonConfig, fromRestGroup, group);
            UserGroupRestHelpers.ApplyWorkplaceOptions(group, fromRestGroup);
            UserGroupRestHelpers.ApplyChannelsAccessOptions(commonConfig, fromRestGroup, group);
            UserGroupRestHelpers.ApplyWebAndMobileOptions(fromRestGroup, group);
            // A null Comment keeps the old text, while an empty string replaces it.
            if (fromRestGroup.Comment != null)
            {
                group.Comment = fromRestGroup.Comment;
            }
        }
    }

    /// <summary>
    /// Static helpers that copy the nullable REST fields onto a UserGroup and its channel
    /// permissions, and derive the role from the group's flags.
    /// </summary>
    internal class UserGroupRestHelpers
    {
        /// <summary>
        /// Maps the requested role onto two flags: Operator gives false/false, JuniorAdmin gives
        /// true/false and SeniorAdmin gives true/true for CanConfigure and FullConfigAccess.
        /// GetConfiguringType reads these flags back the same way. A null role changes nothing.
        /// </summary>
        public static void ApplyConfiguringType(CommonConfig config, UserGroup group, RestGroup fromRestGroup)
        {
            if (fromRestGroup.ConfiguringType == null)
            {
                return;
            }

            group.CanConfigure = fromRestGroup.ConfiguringType.Value != ConfiguringType.Operator;
            group.FullConfigAccess = fromRestGroup.ConfiguringType.Value == ConfiguringType.SeniorAdmin;

            // Only SeniorAdmin also resets the default permissions and grants realtime, archive
            // and configure rights on every channel in SecChannels. The other roles change just
            // the two flags and leave channel permissions as they are.
            if (fromRestGroup.ConfiguringType == ConfiguringType.SeniorAdmin)
            {
                group.GrantDefaultPermissions();
                foreach (var secChannel in config.ChannelsConfig.SecChannels)
                {
                    Guid id = secChannel.Id;
                    config.AllowRTchannel(id, group);
                    config.AllowArchiveChannel(id, group);
                    config.AllowChannelToConfigure(id, group);
                }
            }
        }

        /// <summary>
        /// Copies the web and mobile flags that are set. The whole block is ignored when it is
        /// absent or when group.IsAdmin is true.
        /// </summary>
        public static void ApplyWebAndMobileOptions(RestGroup restGroup, UserGroup group)
        {
            RestGroupWebAndMobileOptions restWebAndMobileOptions = restGroup.WebAndMobileOptions;
            if (restWebAndMobileOptions == null || group.IsAdmin)
            {
                return;
            }

            if (restWebAndMobileOptions.TranscodedVideoFromMobileServerEnabled != null)
            {
                group.CanGetTranscodedVideoFromMobileServer = restWebAndMobileOptions.TranscodedVideoFromMobileServerEnabled.Value;
            }

            if (restWebAndMobileOptions.VideoViaWebEnabled != null)
            {
                group.CanAccessVideoViaWeb = restWebAndMobileOptions.VideoViaWebEnabled.Value;
            }

            if (restWebAndMobileOptions.MobilePushReceivingEnabled != null)
            {
                group.CanReceiveMobilePush = restWebAndMobileOptions.MobilePushReceivingEnabled.Value;
            }
        }

        /// <summary>
        /// Each channel list in the request replaces the group's current rights: every known
        /// channel is forbidden first, then the listed ids are allowed. For channels A, B and C
        /// with ChannelsRealtimeAllowed = [A], A ends up allowed and B and C forbidden. An empty
        /// list forbids them all, while a null list leaves realtime or archive rights untouched.
        /// </summary>
        public static void ApplyChannelsAccessOptions(CommonConfig config, RestGroup restGroup, UserGroup group)
        {
            RestGroupChannelsAccessOptions restChannelsAccessOptions = restGroup.ChannelsAccessOptions;
            if (restChannelsAccessOptions == null || group.IsAdmin)
            {
                return;
            }

            if (restChannelsAccessOptions.AllowedOnePermissionForRealtimeAndArchiveEnabled != null)
            {
                group.IsOnePermission = restChannelsAccessOptions.AllowedOnePermissionForRealtimeAndArchiveEnabled.Value;
            }

            if (restChannelsAccessOptions.ChannelsRealtimeAllowed != null)
            {
                foreach (SecChannel secChannel in config.ChannelsConfig.SecChannels)
                {
                    config.ForbidRTchannel(secChannel.Id, group);
                }

                foreach (Guid id in restChannelsAccessOptions.ChannelsRealtimeAllowed)
                {
                    config.AllowRTchannel(id, group);
                }
            }
            
            // Archive rights follow the same forbid-all-then-allow rule, independently of the
            // realtime list.
            if (restChannelsAccessOptions.ChannelsArchiveAllowed != null)
            {
                foreach (SecChannel secChannel in config.ChannelsConfig.SecChannels)
                {
                    config.ForbidArchiveChannel(secChannel.Id, group);
                }

                foreach (Guid id in restChannelsAccessOptions.ChannelsArchiveAllowed)
                {
                    config.AllowArchiveChannel(id, group);
                }
            }

            // This compares the requested role, not the stored one. A JuniorAdmin request skips
            // AccessToNewCameraEnabled, but a request with no ConfiguringType does not match,
            // because null never equals JuniorAdmin, so the flag is still applied.
            if (restGroup.ConfiguringType == ConfiguringType.JuniorAdmin)
            {
                return;
            }

            if (restChannelsAccessOptions.AccessToNewCameraEnabled != null)
            {
                group.CanAccessNewCamera = restChannelsAccessOptions.AccessToNewCameraEnabled.Value;
            }
        }

        /// <summary>
        /// Applies the configure rights only when group.IsJuniorAdmin is true after the role step.
        /// ConfigureChannelsAllowed replaces the current set the same forbid-all-then-allow way as
        /// the channel access lists.
        /// </summary>
        public static void ApplyJuniorAdminOptions(CommonConfig config, RestGroup restGroup, UserGroup group)
        {
            RestGroupConfiguringJuniorAdminOptions restConfiguringJuniorAdminOptions = restGroup.ConfiguringJuniorAdminOptions;
            if (restConfiguringJuniorAdminOptions == null || !group.IsJuniorAdmin)
            {
                return;
            }

            if (restConfiguringJuniorAdminOptions.ConfigureChannelsAllowed != null)
            {
                foreach (SecChannel secChannel in config.ChannelsConfig.SecChannels)
                {
                    config.ForbidChannelToConfigure(secChannel.Id, group);
                }

                foreach (var id in restConfiguringJuniorAdminOptions.ConfigureChannelsAllowed)
                {
                    config.AllowChannelToConfigure(id, group);
                }
            }

            // The individual capability flags follow, and each one is written only when the
            // request sets it.
            if (restConfiguringJuniorAdminOptions.ConfigureVideowallEnabled != null)
            {
                group.CanConfigureVideowall = restConfiguringJuniorAdminOptions.ConfigureVideowallEnabled.Value;
            }
            if (restConfiguringJuniorAdminOptions.ConfigureChannelsEnabled != null)
            {
                group.CanConfigureChannels = restConfiguringJuniorAdminOptions.ConfigureChannelsEnabled.Value;
            }
            if (restConfiguringJuniorAdminOptions.ConfigureAddChannelsEnabled != null)
            {
                group.CanAddCameras = restConfiguringJuniorAdminOptions.ConfigureAddChannelsEnabled.Value;
            }
            if (restConfiguringJuniorAdminOptions.ConfigureModifyChannelsEnabled != null)
            {
                group.CanModifyCameras = restConfiguringJuniorAdminOptions.ConfigureModifyChannelsEnabled.Value;
            }
            if (restConfiguringJuniorAdminOptions.ConfigureServersEnabled != null)
            {
                group.CanConfigureServers = restConfiguringJuniorAdminOptions.ConfigureServersEnabled.Value;
            }
            if (restConfiguringJuniorAdminOptions.ConfigureRemoveChannelsEnabled != null)
            {
                group.CanRemoveChannels = restConfiguringJuniorAdminOptions.ConfigureRemoveChannelsEnabled.Value;
            }
        }

        /// <summary>
        /// Copies each set workplace flag onto the group, skipping the whole block when it is
        /// absent or when group.IsAdmin is true. The checks at the end can throw after the earlier
        /// fields have already been written.
        /// </summary>
        public static void ApplyWorkplaceOptions(UserGroup group, RestGroup restGroup)
        {
            RestGroupWorkplaceOptions restWorkplaceOptions = restGroup.WorkplaceOptions;
            if (restWorkplaceOptions == null || group.IsAdmin)
            {
                return;
            }

            if (restWorkplaceOptions.ShutdownEnabled != null)
            {
                group.CanShutdown = restWorkplaceOptions.ShutdownEnabled.Value;
            }

            if (restWorkplaceOptions.ChangeChannelModeEnabledEnabled != null)
            {
                group.CanChangeChannelMode = restWorkplaceOptions.ChangeChannelModeEnabledEnabled.Value;
            }

            if (restWorkplaceOptions.ManageRecEnabled != null)
            {
                group.CanManageRec = restWorkplaceOptions.ManageRecEnabled.Value;
            }

            if (restWorkplaceOptions.AccessExpertModeEnabled != null)
            {
                group.CanAccessExpertMode = restWorkplaceOptions.AccessExpertModeEnabled.Value;
            }

            if (restWorkplaceOptions.PtzEnabled != null)
            {
                group.CanPTZ = restWorkplaceOptions.PtzEnabled.Value;
            }

            if (restWorkplaceOptions.ReceiveSoundEnabled != null)
            {
                group.CanReceiveSound = restWorkplaceOptions.ReceiveSoundEnabled.Value;
            }

            if (restWorkplaceOptions.TransmitSoundEnabled != null)
            {
                group.CanTransmitSound = restWorkplaceOptions.TransmitSoundEnabled.Value;
            }

            if (restWorkplaceOptions.ReportsEnabled != null)
            {
                group.CanAccessReports = restWorkplaceOptions.ReportsEnabled.Value;
            }

            if (restWorkplaceOptions.AnalystPluginsEditingEnabled != null)
            {
                group.CanAccessEditingAnalystPluginsInClient = restWorkplaceOptions.AnalystPluginsEditingEnabled.Value;
            }

            if (restWorkplaceOptions.ConfigurationEnabled != null)
            {
                group.CanConfigureWorkplace = restWorkplaceOptions.ConfigurationEnabled.Value;
            }

            if (restWorkplaceOptions.ExportVideoToAviEnabled != null)
            {
                group.CanExportVideoToAvi = restWorkplaceOptions.ExportVideoToAviEnabled.Value;
            }

            if (restWorkplaceOptions.ExportVideoEnabled != null)
            {
                group.CanUseArchiveExport = restWorkplaceOptions.ExportVideoEnabled.Value;
            }

            if (restWorkplaceOptions.CreateViewsEnabled != null)
            {
                group.CanCreateViews = restWorkplaceOptions.CreateViewsEnabled.Value;
            }

            if (restWorkplaceOptions.ReceiveMainStreamEnabled != null)
            {
                group.CanReceiveMainStream = restWorkplaceOptions.ReceiveMainStreamEnabled.Value;
            }

            if (restWorkplaceOptions.UnifiedLogEnabled != null)
            {
                group.CanAccessUnifiedLog = restWorkplaceOptions.UnifiedLogEnabled.Value;
            }

            if (restWorkplaceOptions.ArchiveMarksEnabled != null)
            {
                group.CanAccessArchiveMarks = restWorkplaceOptions.ArchiveMarksEnabled.Value;
            }

            if (restWorkplaceOptions.InteractiveSearchEnabled != null)
            {
                group.CanAccessSearch = restWorkplaceOptions.InteractiveSearchEnabled.Value;
            }

            if (restWorkplaceOptions.UnifiedLogAccessToAllUsersEnabled != null)
            {
                group.CanAccessToAllUsersInUnifiedLog = restWorkplaceOptions.UnifiedLogAccessToAllUsersEnabled.Value;
            }

            if (restWorkplaceOptions.PlansEnabled != null)
            {
                group.CanAccessPlans = restWorkplaceOptions.PlansEnabled.Value;
            }

            if (restWorkplaceOptions.UnifiedLogForbiddenEventTypes != null)
            {
                group.ForbiddenEventTypesInUnifiedLog = restWorkplaceOptions.UnifiedLogForbiddenEventTypes.Value;
            }

            if (restWorkplaceOptions.ChangePasswordEnabled != null)
            {
                group.CanChangePassword = restWorkplaceOptions.ChangePasswordEnabled.Value;
            }

            if (restWorkplaceOptions.DelayedClientReloadEnabled != null)
            {
                group.CanDelayedClientReload = restWorkplaceOptions.DelayedClientReloadEnabled.Value;
            }

            if (restWorkplaceOptions.RemoveBlurringEnabled != null)
            {
                group.CanRemoveBlurring = restWorkplaceOptions.RemoveBlurringEnabled.Value;
            }

            if (restWorkplaceOptions.RunUserScenariosEnabled != null)
            {
                group.CanRunUserScenarios = restWorkplaceOptions.RunUserScenariosEnabled.Value;
            }

            if (restWorkplaceOptions.WorkWithCellEnabled != null)
            {
                group.CanWorkWithCell = restWorkplaceOptions.WorkWithCellEnabled.Value;
            }

            if (restWorkplaceOptions.UseDatabaseEnabled != null)
            {
                group.CanUseDatabase = restWorkplaceOptions.UseDatabaseEnabled.Value;
            }

            if (restWorkplaceOptions.ParkingZoneCountChangeEnabled != null)
            {
                group.CanEditParkingZoneCount = restWorkplaceOptions.ParkingZoneCountChangeEnabled.Value;
            }

            if (restWorkplaceOptions.AcceptAlarmWithoutConfirmationEnabled != null)
            {
                group.CanAcceptAlarmWithoutConfirmation = restWorkplaceOptions.AcceptAlarmWithoutConfirmationEnabled.Value;
            }

            if (restWorkplaceOptions.VideowallBrowsingEnabled != null)
            {
                group.CanBrowsingVideowall = restWorkplaceOptions.VideowallBrowsingEnabled.Value;
            }

            if (restWorkplaceOptions.ChatReceiveMessagesEnabled != null)
            {
                group.MessengerCanReceiveMessages = restWorkplaceOptions.ChatReceiveMessagesEnabled.Value;
            }

            if (restWorkplaceOptions.ChatSendMessagesEnabled != null)
            {
                group.MessengerCanSendMessages = restWorkplaceOptions.ChatSendMessagesEnabled.Value;
            }

            // The allowed range is -1 to 100, inclusive at both ends: -1 and 100 pass, while 101
            // or -2 throw. The number is then cast straight to PtzPriorityLevel.
            if (restWorkplaceOptions.PtzPriority != null)
            {
                int ptzPriority = restWorkplaceOptions.PtzPriority.Value;
                if (ptzPriority < -1 || ptzPriority > 100)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException(
                        "field PtzPriority should be from -1 to 100");
                }
                group.PtzPriority = (PtzPriorityLevel) ptzPriority;
            }

            // Duplicates are found by comparing the distinct count with the full count: [1, 2, 2]
            // gives 2 against 3 and throws, while an empty list passes and is stored.
            if (restWorkplaceOptions.GridTypesAllowed != null)
            {
                if (restWorkplaceOptions.GridTypesAllowed.Distinct().Count() != restWorkplaceOptions.GridTypesAllowed.Count)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("field GridTypesAllowed has dublicate values");
                }

                group.GridTypesAllowed = restWorkplaceOptions.GridTypesAllowed;
            }

            // The same distinct-count check applies to the forbidden analytic modules before they
            // are stored.
            if (restWorkplaceOptions.AnaliticModulesForbidden != null)
            {
                if (restWorkplaceOptions.AnaliticModulesForbidden.Distinct().Count() != restWorkplaceOptions.AnaliticModulesForbidden.Count)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("field AnaliticModulesForbidden has dublicate values");
                }

                group.ForbiddenAnaliticModules = restWorkplaceOptions.AnaliticModulesForbidden;
            }

            // The same check applies to the forbidden plans; this is the last and only remaining
            // throw point in the method.
            if (restWorkplaceOptions.PlansForbidden != null)
            {
                if (restWorkplaceOptions.PlansForbidden.Distinct().Count() !=
                    restWorkplaceOptions.PlansForbidden.Count)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("field PlansForbidden has dublicate values");
                }

                group.ForbiddenPlans = restWorkplaceOptions.PlansForbidden;
            }
        }

        /// <summary>
        /// Inverse of ApplyConfiguringType. FullConfigAccess only counts when CanConfigure is true,
        /// so a group with FullConfigAccess true but CanConfigure false is reported as Operator.
        /// </summary>
        public static ConfiguringType GetConfiguringType(UserGroup userGroup)
        {
            if(userGroup.CanConfigure)
            {
                if (userGroup.FullConfigAccess)
                {
                    return ConfiguringType.SeniorAdmin;
                }

                return ConfiguringType.JuniorAdmin;
            }
            return ConfiguringType.Operator;
        }
    }
}
