extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace App.Archiving
{
    /// <summary>The client's channels config reader: 029's reader with whether a config is loaded and every channel with its bindings.</summary>
    public interface IChannelsConfigReader : Gardalor.Config.IChannelsConfigReader
    {
        bool ConfigExists { get; }

        IEnumerable<ChannelFullConfig> GetAllConfigs();

        /// <summary>The servers a channel is bound to (main, replication, reserve) and servers by id.</summary>
        Gardalor.Config.ConfigProviding.IServerForChannelResolver ServerForChannelResolver { get; }

        /// <summary>The channel's parameters for a connection through its server (RealTimeChannelTypes.cs).</summary>
        ConnectionParameters ExtractProxyConnectionParameters(Guid channelId);
    }

    /// <summary>A reader of the client's common config: null while there is none.</summary>
    public abstract class ClientConfigReader
    {
        protected readonly ICommonConfigReader _reader;

        protected ClientConfigReader(ICommonConfigReader reader)
        {
            _reader = reader;
        }

        protected CommonConfig Config
        {
            get
            {
                try { return _reader.GetCommonConfig(); }
                catch (CommonConfigNotFoundException) { return null; }
            }
        }
    }

    /// <summary>The channels of the client's common config (its config manager).</summary>
    public partial class ChannelsConfigReader : ClientConfigReader, IChannelsConfigReader
    {
        public ChannelsConfigReader(ICommonConfigReader reader) : base(reader)
        {
        }

        public bool ConfigExists => Config != null;

        public IEnumerable<SecChannel> SecChannels => (IEnumerable<SecChannel>)Config?.ChannelsConfig.SecChannels ?? new List<SecChannel>();

        public ChannelFullConfig FindChannelConfig(Guid channelId)
        {
            var config = Config;
            var channel = config?.ChannelsConfig.GetChannel(channelId);
            return channel == null ? null : new ChannelFullConfig { ChDef = channel, Bindings = config.TryGetBindings(channelId) };
        }

        public IEnumerable<ChannelFullConfig> GetAllConfigs()
        {
            var config = Config;
            if (config == null)
                return new List<ChannelFullConfig>();
            return config.ChannelsConfig.SecChannels.Select(c => new ChannelFullConfig { ChDef = c, Bindings = config.TryGetBindings(c.Id) })
                .Where(c => c.Bindings != null).ToList();
        }

        public Gardalor.Config.ConfigProviding.IServerForChannelResolver ServerForChannelResolver => new ServerForChannelResolver(_reader);
    }

    /// <summary>The servers of a channel as the client's common config binds them (null when no config or no such server).</summary>
    public class ServerForChannelResolver : ClientConfigReader, Gardalor.Config.ConfigProviding.IServerForChannelResolver
    {
        public ServerForChannelResolver(ICommonConfigReader reader) : base(reader)
        {
        }

        public SecServer FindServerByChannel(Guid channelId) => Config?.GetServerByChannel(channelId);

        public SecServer FindReplicationServerByChannel(Guid channelId) => Config?.GetReplicationServerByChannel(channelId);

        public SecServer FindReservingServerByChannel(Guid channelId) => Config?.GetReservingServerByChannel(channelId);

        public SecServer FindServer(Guid serverId) => Config?.GetServerOrNull(serverId);
    }

    /// <summary>The servers of the client's common config.</summary>
    public class MultiServerConfigReader : ClientConfigReader, IMultiServerConfigReader
    {
        public MultiServerConfigReader(ICommonConfigReader reader) : base(reader)
        {
        }

        public bool ConfigExists => Config != null;

        public IEnumerable<SecServer> Servers => (IEnumerable<SecServer>)Config?.Servers ?? new List<SecServer>();

        public string GetServerName(Guid serverId) => Config?.GetServerOrNull(serverId)?.Name;
    }

    /// <summary>The server of an id, and its URLs in the session's protocol, as the archive search asks them.</summary>
    public static class MultiServerConfigReaderExtensions
    {
        public static SecServer FindServer(this IMultiServerConfigReader reader, Guid serverId) =>
            reader.Servers.FirstOrDefault(x => x != null && x.Id == serverId);

        public static ServerUrls GetServerUrls(this IMultiServerConfigReader reader, Guid serverId) =>
            reader.FindServer(serverId)?.GetServerUrls(AppServices.AppSession.GetNetworkProtocol());
    }

    /// <summary>Whether a selection takes an item, by 055's rule (all does, nothing does not, else when listed).</summary>
    public static class SelectedItemsExtensions
    {
        public static bool IsSelected<T>(this SelectedItems<T> selection, T item) => rp055::Logging.CollectionExtensions.ContainsItem(selection, item);
    }

    /// <summary>
    /// A special-event search as the client asks it; each member is the server option of the same
    /// place in <see cref="FindSpecialEventsOptions"/> (StartPosition/PassCount are its offset and limit,
    /// applied after the servers' results are merged).
    /// </summary>
    public class SpecialEventsSelector
    {
        public SpecialEventsSelector(SelectedItemsStrict<Guid> channelIds, Guid sourceIds, SelectedItems<EventCategories> eventDescriptionIds,
            DateTime? leftPoint, DateTime? rightPoint, bool direction, int startPosition, int passCount, string timeout,
            RawQueryOptions compareType = null, bool textFilter = true, SelectedItemsStrict<Guid> frameCounterComparing = null)
        {
            ChannelIds = channelIds;
            SourceIds = sourceIds;
            EventDescriptionIds = eventDescriptionIds;
            LeftPoint = leftPoint;
            RightPoint = rightPoint;
            Direction = direction;
            StartPosition = startPosition;
            PassCount = passCount;
            Timeout = timeout;
            CompareType = compareType;
            TextFilter = textFilter;
            FrameCounterComparing = frameCounterComparing;
        }

        public SelectedItemsStrict<Guid> ChannelIds { get; }
        public Guid SourceIds { get; }
        public SelectedItems<EventCategories> EventDescriptionIds { get; }
        public DateTime? LeftPoint { get; }
        public DateTime? RightPoint { get; }
        public bool Direction { get; }
        public int StartPosition { get; }
        public int PassCount { get; }
        public string Timeout { get; }
        public RawQueryOptions CompareType { get; }
        public bool TextFilter { get; }
        public SelectedItemsStrict<Guid> FrameCounterComparing { get; }
    }

    /// <summary>
    /// A unified-log search as the client asks it; each member is the server option of the same place
    /// in <see cref="FindUnifiedLogEventsOptions"/> (StartPosition/PassCount: offset and limit after merging).
    /// </summary>
    public class LabelsSearchSelector
    {
        public LabelsSearchSelector(SelectedItemsStrict<Guid> channelIds, SelectedItems<EventCategories> sourceIds, SelectedItemsStrict<Guid> eventDescriptionIds,
            DateTime? subClassIds, DateTime? textFilter, SelectedItems<EventInitiatorTypes> leftPoint, SelectedItems<Guid> rightPoint,
            bool direction, int startPosition, int passCount, string timeout, ComparisonType compareType = ComparisonType.And)
        {
            ChannelIds = channelIds;
            SourceIds = sourceIds;
            EventDescriptionIds = eventDescriptionIds;
            SubClassIds = subClassIds;
            TextFilter = textFilter;
            LeftPoint = leftPoint;
            RightPoint = rightPoint;
            Direction = direction;
            StartPosition = startPosition;
            PassCount = passCount;
            Timeout = timeout;
            CompareType = compareType;
        }

        public SelectedItemsStrict<Guid> ChannelIds { get; }
        public SelectedItems<EventCategories> SourceIds { get; }
        public SelectedItemsStrict<Guid> EventDescriptionIds { get; }
        public DateTime? SubClassIds { get; }
        public DateTime? TextFilter { get; }
        public SelectedItems<EventInitiatorTypes> LeftPoint { get; }
        public SelectedItems<Guid> RightPoint { get; }
        public bool Direction { get; }
        public int StartPosition { get; }
        public int PassCount { get; }
        public string Timeout { get; }
        public ComparisonType CompareType { get; }
    }

    /// <summary>Joins the search results of several servers and archives, then pages them as the client asked.</summary>
    public interface IResultMerger
    {
        FindSpecialEventsResult Merge(FindSpecialEventsResult result, FindSpecialEventsResult serverResult);

        FindUnifiedLogEventsResult Merge(FindUnifiedLogEventsResult result, FindUnifiedLogEventsResult serverResult);

        FindSpecialEventsResult ApplyTextFilters(FindSpecialEventsResult result, SpecialEventsSelector selector);

        FindUnifiedLogEventsResult ApplyTextFilters(FindUnifiedLogEventsResult result, LabelsSearchSelector selector);
    }

    /// <summary>
    /// The earliest archive time of both, the events of both; the final pass orders the events in the
    /// search's direction, keeps those whose comment holds the asked text, and applies the offset and limit
    /// (each server was asked from 0 up to offset + limit).
    /// </summary>
    public class ResultMerger : IResultMerger
    {
        public FindSpecialEventsResult Merge(FindSpecialEventsResult result, FindSpecialEventsResult serverResult)
        {
            if (serverResult == null)
                return result;
            return new FindSpecialEventsResult(MinTime(result.MinArchiveTime, serverResult.MinArchiveTime),
                (result.Events ?? new IArchiveEvent[0]).Concat(serverResult.Events ?? new IArchiveEvent[0]).ToArray());
        }

        public FindUnifiedLogEventsResult Merge(FindUnifiedLogEventsResult result, FindUnifiedLogEventsResult serverResult)
        {
            if (serverResult == null)
                return result;
            return new FindUnifiedLogEventsResult(MinTime(result.MinArchiveTime, serverResult.MinArchiveTime),
                (result.EventsWithInitiator ?? new IArchiveEventWithInitiator[0]).Concat(serverResult.EventsWithInitiator ?? new IArchiveEventWithInitiator[0]).ToArray());
        }

        public FindSpecialEventsResult ApplyTextFilters(FindSpecialEventsResult result, SpecialEventsSelector selector) =>
            new FindSpecialEventsResult(result.MinArchiveTime, Page(result.Events, selector.Timeout, selector.Direction, selector.StartPosition, selector.PassCount));

        public FindUnifiedLogEventsResult ApplyTextFilters(FindUnifiedLogEventsResult result, LabelsSearchSelector selector) =>
            new FindUnifiedLogEventsResult(result.MinArchiveTime, Page(result.EventsWithInitiator, selector.Timeout, selector.Direction, selector.StartPosition, selector.PassCount));

        private static T[] Page<T>(T[] events, string comment, bool fromBegin, int offset, int limit) where T : IArchiveEvent
        {
            IEnumerable<T> list = events ?? new T[0];
            if (!string.IsNullOrEmpty(comment))
                list = list.Where(e => e.RawEvent?.Comment != null && e.RawEvent.Comment.IndexOf(comment, StringComparison.CurrentCultureIgnoreCase) >= 0);
            var ordered = list.ToList();
            ordered.Sort((a, b) => a.CompareTo(b));
            if (!fromBegin)
                ordered.Reverse();
            return ordered.Skip(Math.Max(0, offset)).Take(Math.Max(0, limit)).ToArray();
        }

        private static DateTime? MinTime(DateTime? a, DateTime? b)
        {
            if (!a.HasValue)
                return b;
            if (!b.HasValue)
                return a;
            return a.Value < b.Value ? a : b;
        }
    }
}

namespace Gardalor.Config
{
    /// <summary>The general values of the client's config: the super user's name and password.</summary>
    public interface IGeneralConfigParamsReader
    {
        string SuperUser { get; }

        string SuperPass { get; }
    }

    /// <summary>The super user of the client's common config.</summary>
    public class GeneralConfigParamsReader : IGeneralConfigParamsReader
    {
        private readonly ICommonConfigReader _reader;

        public GeneralConfigParamsReader(ICommonConfigReader reader)
        {
            _reader = reader;
        }

        public string SuperUser => _reader.GetCommonConfig().SuperUser;

        public string SuperPass => _reader.GetCommonConfig().SuperPass;
    }
}
