/*
 * Maps channels of a CommonConfig to and from REST description objects. The three read methods
 * look up the channel by GUID, throw RestUnknownException when it is absent, and return
 * descriptions of decreasing detail. UpdateChannel finds or creates the channel and copies over
 * the simple fields that the request supplies. It then passes connection, archive and analyze
 * settings to their mappers in that order, because the archive and analyze steps take a stream
 * flag read from the connection settings. The mappers are built once per controller and reused on
 * every call.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Common.Rest.Constants;
using Gardalor.Common.Security;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using Brirarel.Common.Security;
using EventUtilities;
namespace AnalystConfiguration
{
    class ChannelRestController
    {
        /// <summary>
        /// Turns channel analysis settings into REST form and back. It is the only mapper given the
        /// AnalyzeMapperContext built in the constructor.
        /// </summary>
        private readonly AnalyzeSettingsMapper _analyzeSettingsConvert;
        private readonly ArchiveSettingsApplier _archiveSettingsConvert;
        /// <summary>
        /// Maps connection settings. It shares the constructor's DeviceCapabilities with the
        /// archive mapper.
        /// </summary>
        private readonly RestChannelSettingsApplier _connectionSettingsConvert;
        /// <summary>
        /// Created inline rather than in the constructor, because it needs no DeviceCapabilities.
        /// It reads and saves the channel's server bindings through the config passed to each call.
        /// </summary>
        private readonly ChannelBindingsMapper _channelBindingsSettingsConvert = new ChannelBindingsMapper();

        public ChannelRestController(DeviceCapabilities deviceCapabilities)
        {
            // A fresh context is made for each controller, so two controllers never share
            // analyze-mapping state.
            var analyzeMapperContext = new AnalyzeMapperContext();
            _analyzeSettingsConvert = new AnalyzeSettingsMapper(analyzeMapperContext);
            _archiveSettingsConvert = new ArchiveSettingsApplier(deviceCapabilities);
            _connectionSettingsConvert = new RestChannelSettingsApplier(deviceCapabilities);
        }

        public RestChannelDescription GetChannelDescription(CommonConfig config, Guid channelGuid)
        {
            var channel = config.ChannelsConfig.GetChannel(channelGuid);
            if (channel == null)
            {
                throw new RestUnknownException($"channel ({channelGuid}) is not found in config");
            }

            // Bindings may be absent. They are passed to the analyze mapper as returned, not
            // checked here.
            var bindings = config.TryGetBindings(channelGuid);
            var parent = config.ChannelsConfig.RootSecObject.FindSecObjectContainingChannelId(channel.Id);
            return new RestChannelDescription
            {
                Id = channel.Id,
                Disabled = channel.IsDisabled, 
                Name = channel.Name,
                ServerBindingsSettings = _channelBindingsSettingsConvert.GetServerBindings(config, channelGuid),
                ParentSecObjectId = parent.Id,
                Description = channel.Description,
                ConnectionSettings = _connectionSettingsConvert.ToConnectionSettings(channel),
                ArchiveSettings = _archiveSettingsConvert.ToArchiveSettings(channel),
                AnalyzeSettings = _analyzeSettingsConvert.ToAnalyzeSettings(channel, bindings),
            };
        }

        /// <summary>
        /// Returns the same fields as GetChannelDescription except Description and the connection,
        /// archive and analyze settings. Those members are left at their defaults in the result.
        /// </summary>
        public RestChannelDescription GetChannelSummary(CommonConfig config, Guid channelGuid)
        {
            var channel = config.ChannelsConfig.GetChannel(channelGuid);
            if (channel == null)
            {
                throw new RestUnknownException($"channel ({channelGuid}) is not found in config");
            }
           
            var parent = config.ChannelsConfig.RootSecObject.FindSecObjectContainingChannelId(channel.Id);
            return new RestChannelDescription
            {
                Id = channel.Id,
                Disabled = channel.IsDisabled,
                Name = channel.Name,
                ServerBindingsSettings = _channelBindingsSettingsConvert.GetServerBindings(config, channelGuid),
                ParentSecObjectId = parent.Id,
            };
        }

        /// <summary>
        /// The lightest view: only Id and Name are filled, and no bindings or parent lookup is
        /// done.
        /// </summary>
        public RestChannelBriefDescription GetChannelBrief(CommonConfig config, Guid channelGuid)
        {
            var channel = config.ChannelsConfig.GetChannel(channelGuid);
            if (channel == null)
            {
                throw new RestUnknownException($"channel ({channelGuid}) is not found in config");
            }

            return new RestChannelBriefDescription
            {
                Id = channel.Id,
                Name = channel.Name
            };
        }

        public void UpdateChannel(CommonConfig config, RestChannelDescription description)
        {
            var channelGuid = description.Id;
            // Checked before the lookup, so an empty id never reaches CreateChannel by this path.
            if (channelGuid == Guid.Empty)
            {
                throw new RestParsingException("value of channelId is empty");
            }

            // A missing channel is created on the spot. Creation needs ConnectionSettings with a
            // non-empty ModelId, which an update of an existing channel does not.
            var channel = config.ChannelsConfig.GetChannel(channelGuid) ?? CreateChannel(config, description);
          
            var bindings = config.TryGetBindings(channelGuid);

            channel.Id = channelGuid;
            // Disabled is nullable: when the request omits it, the current state is kept.
            if (description.Disabled.HasValue)
            {
                channel.IsDisabled = description.Disabled.Value;
            }

            // A null or empty Name keeps the current name. A channel created just above therefore
            // keeps the generated name unless the request gives one.
            if (!String.IsNullOrEmpty(description.Name))
            {
                channel.Name = description.Name;
            }

            if (description.ServerBindingsSettings != null)
            {
                _channelBindingsSettingsConvert.SaveChannelBindings(config, channelGuid, description.ServerBindingsSettings);
            }

            // For a channel created in this call, CreateChannel has already placed it under the
            // requested parent (or the root). This step then finds the same parent and returns
            // without moving it.
            ApplyParentSecObjectId(config, channel, description);

            // As with Name, an empty string keeps the current text, so this method cannot clear
            // the description.
            if (!String.IsNullOrEmpty(description.Description))
            {
                channel.Description = description.Description;
            }

            // The caller's description object is modified here: missing settings sections are
            // filled with empty instances, so each mapper below always gets a non-null object.
            if (description.ConnectionSettings == null)
            {
                description.ConnectionSettings = new RestConnectionSettings();
            }
            _connectionSettingsConvert.Apply(channel, description.ConnectionSettings);

            if (description.ArchiveSettings == null)
            {
                description.ArchiveSettings = new RestArchiveSettings();
            }
            // True only when the request's connection settings carry a StreamsSettings section.
            // Both the archive and analyze mappers receive the flag.
            var isStreamAvailable = description.ConnectionSettings.StreamsSettings != null;
            _archiveSettingsConvert.ApplyArchiveSettings(channel, description.ArchiveSettings, isStreamAvailable);

            if (description.AnalyzeSettings == null)
            {
                description.AnalyzeSettings = new RestAnalyzeSettings();
            }

            if (description.AnalyzeSettings != null)
            {
                _analyzeSettingsConvert.ApplyAnalyzeSettings(channel, bindings, description.AnalyzeSettings, isStreamAvailable);
            }
        }

        private SecChannel CreateChannel(CommonConfig config, RestChannelDescription description)
        {
            if (description.Id == Guid.Empty)
            {
                throw new RestParsingException($"value of Id is empty");
            }

            if (description.ConnectionSettings == null)
            {
                throw new RestParsingException($"value of ConnectionSettings is empty");
            }
            // The model id becomes the new channel's DevTypeId, so creation is refused without it.
            if (description.ConnectionSettings.ModelId == Guid.Empty)
            {
                throw new RestParsingException($"value of ConnectionSettings.ModelId is empty");
            }

            // просто создаем канал
            var channel = new SecChannel
            {
                DevTypeId = description.ConnectionSettings.ModelId,
                Id = description.Id
            };            
            // The per-stream settings the description is applied to: one per stream type, the main stream on and in
            // every role until the description gives the streams their roles.
            foreach (Gardalor.StreamTypes streamType in Enum.GetValues(typeof(Gardalor.StreamTypes)))
                channel.StreamsSettings[streamType] = new CameraStreamSettings(streamType) { IsEnabled = streamType == Gardalor.StreamTypes.Main };
            // Every stream role is put on the main stream, matching it being the only enabled
            // stream.
            foreach (CameraStreamRole role in Enum.GetValues(typeof(CameraStreamRole)))
                channel.StreamsSettings[Gardalor.StreamTypes.Main].StreamRoles.Add(role);

            // The generator reads the existing channels to choose a free name. The new channel is
            // added to its map only after it has been placed in the config.
            var allocator = new ChannelNameGenerator(config.ChannelsConfig);
            channel.Name = allocator.AllocateNewChannelName();

            // Both a null and an empty parent id fall back to the root SecObject.
            var parentSecObjectId = description.ParentSecObjectId ?? Guid.Empty;
            if (parentSecObjectId == Guid.Empty)
            {
                parentSecObjectId = config.ChannelsConfig.RootSecObject.Id;
            }

            // Checked before AddChannel, so a bad parent id leaves the config unchanged and no
            // name is recorded.
            if (!config.ChannelsConfig.HasSecObject(parentSecObjectId))
            {
                throw new RestParsingException($"value of {nameof(description.ParentSecObjectId)} ({parentSecObjectId}) is incorrect (config doesn't contain this SecObject)");
            }

            var root = config.ChannelsConfig.GetSecObject(parentSecObjectId);
            config.ChannelsConfig.AddChannel(root, channel);
            // Listeners are notified as soon as the channel is added, before the rest of
            // UpdateChannel fills in its settings.
            config.NotifyChannelsConfigChanged();

            allocator.AddChannelToChannelToNameMap(channel);
            return channel;
        }

        /// <summary>
        /// Moves the channel under the requested parent. Without ParentSecObjectId, or with an
        /// empty one, the parent stays as it is.
        /// </summary>
        private void ApplyParentSecObjectId(CommonConfig config, SecChannel channel, RestChannelDescription  description)
        {
            if (!description.ParentSecObjectId.HasValue || description.ParentSecObjectId.Value == Guid.Empty)
            {
                return;
            }

            // Holds the target SecObject, not an id. An unknown id is rejected before the channel
            // is touched.
            var parentSecObjectId = config.ChannelsConfig.GetSecObject(description.ParentSecObjectId.Value);
            if (parentSecObjectId == null)
            {
                throw new RestParsingException($"field {nameof(description.ParentSecObjectId)} is incorrect (SecObjectId is not found in config)");
            }
           
            // ищем текущий родительский SecObject (тот что в котором channel уже лежит)
            var root = config.ChannelsConfig.RootSecObject.FindSecObjectContainingChannelId(description.Id);
            if (root == null)
            {
                throw new RestParsingException($"field {nameof(description.ParentSecObjectId)} is incorrect (Unknown error)");
            }

            // Example: the channel sits under object A and the request names A, so nothing moves.
            // If the request names B, the channel is taken from A's list and appended to B's.
            if (root.Id == parentSecObjectId.Id)
            {
                return;
            }

            // Removed from the old container first and then added to the new one, so it is never
            // listed under both.
            root.channels.Remove(channel);
            parentSecObjectId.channels.Add(channel);
        }
    }
}
