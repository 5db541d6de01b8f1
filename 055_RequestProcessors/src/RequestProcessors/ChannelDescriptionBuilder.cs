/*
 * Assembles channel descriptions for the REST API from CommonConfig. BuildChannelDescription
 * combines the connection, archive and analytics mappers with the channel's server bindings and
 * parent security object into a full description. BuildChannelSummary keeps only identity,
 * disabled flag, bindings and parent id, and leaves the settings blocks null so Json.NET omits
 * them. Both methods look the channel up by id and throw RestUnknownException when it is missing.
 */
namespace RequestProcessors
{
    using System;

    using Gardalor.Config;
    using Gardalor.ClientServer.Rest.Channels.JsonObjects;
    using Gardalor.Rest.Exceptions;

    public class ChannelDescriptionBuilder
    {
        readonly ConnectionSettingsMapper _mapperConnection;

        readonly ArchiveSettingsMapper _mapperArchive;

        readonly AnalyzeSettingsMapper _mapperAnalyze;

        public ChannelDescriptionBuilder(ConnectionSettingsMapper mapperConnection,
                                         ArchiveSettingsMapper mapperArchive, AnalyzeSettingsMapper mapperAnalyze)
        {
            _mapperAnalyze = mapperAnalyze;
            _mapperArchive = mapperArchive;
            _mapperConnection = mapperConnection;
        }

        /// <summary>
        /// Bindings are read twice: through TryGetBindings for the analytics block, and by direct
        /// lookup in BuildServerBindings for ServerBindingsSettings.
        /// </summary>
        public RestChannelDescription BuildChannelDescription(CommonConfig config, Guid channelId)
        {
            SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
            if (channel == null)
                throw new RestUnknownException(string.Format(@"channel ({0}) is not found in config", channelId));

            ChannelBindings bindings = CommonConfigExtension.TryGetBindings(config, channelId);
            // ParentSecObjectId is the id of the security object that, searched from the root,
            // contains this channel.
            SecObject parentSecObject = config.ChannelsConfig.RootSecObject.FindSecObjectContainingChannelId(channel.Id);

            return new RestChannelDescription
                   {
                       Id = channel.Id,
                       Disabled = channel.IsDisabled,
                       Name = channel.Name,
                       Description = channel.Description,
                       ConnectionSettings = _mapperConnection.CreateConnectionSettings(channel),
                       ServerBindingsSettings = BuildServerBindings(config, channelId),
                       ArchiveSettings = _mapperArchive.ToRestArchiveSettings(channel),
                       AnalyzeSettings = _mapperAnalyze.ToRestAnalyzeSettings(channel, bindings),
                       ParentSecObjectId = parentSecObject.Id
                   };
        }

        /// <summary>
        /// ChannelDescriptionHandler uses this for the channel list, where each entry carries no
        /// connection, archive or analytics data.
        /// </summary>
        public RestChannelDescription BuildChannelSummary(CommonConfig config, Guid channelId)
        {
            SecChannel channel = config.ChannelsConfig.GetChannel(channelId);
            if (channel == null)
                throw new RestUnknownException($@"channel ({channelId}) is not found in config");

            SecObject parentSecObject = config.ChannelsConfig.RootSecObject.FindSecObjectContainingChannelId(channel.Id);

            return new RestChannelDescription
                   {
                       Id = channel.Id,
                       Disabled = channel.IsDisabled,
                       Name = channel.Name,
                       ServerBindingsSettings = BuildServerBindings(config, channelId),
                       ParentSecObjectId = parentSecObject.Id
                   };
        }

        /// <summary>
        /// Copies the four server ids from config.ChannelsBindings, indexed directly by channel id;
        /// OwnerServerId takes the binding's ServerId.
        /// </summary>
        RestServerBindingsSettings BuildServerBindings(CommonConfig config, Guid channelId)
        {
            var bindings = config.ChannelsBindings[channelId];
            var restBindings = new RestServerBindingsSettings()
                               {
                                   OwnerServerId = bindings.ServerId,
                                   ReservedServerId = bindings.ReservedServerId,
                                   ReplicationServerId = bindings.ReplicationServerId,
                                   VideoAnalyticsServerId = bindings.VideoAnalyticsServerId
                               };
            return restBindings;
        }
    }
}
