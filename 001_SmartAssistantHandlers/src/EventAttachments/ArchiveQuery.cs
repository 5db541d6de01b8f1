// The bot's archive special-event search (SpecialEventsFinder) joined to the client's
// archive search layer of 053 (App.Archiving selector and result merger, AppServices connection and
// archive server store) under the names the bot's code uses.
extern alias app053;
extern alias a010;
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;

namespace EventAttachments
{
    /// <summary>A special-event search as the bot asks it: 053's selector, its members under the bot's names.</summary>
    public class ArchiveQuery : app053::App.Archiving.SpecialEventsSelector
    {
        public ArchiveQuery(SelectedItemsStrict<Guid> channelIds, Guid sourceIds, SelectedItems<EventCategories> eventDescriptionIds,
            DateTime? leftPoint, DateTime? rightPoint, bool direction, int startPosition, int passCount, string timeout,
            RawQueryOptions compareType, bool textFilter, SelectedItemsStrict<Guid> frameCounterComparing)
            : base(channelIds, sourceIds, eventDescriptionIds, leftPoint, rightPoint, direction, startPosition, passCount, timeout,
                compareType, textFilter, frameCounterComparing)
        {
        }

        public SelectedItemsStrict<Guid> lkdJhuU1vrq => ChannelIds;
        public Guid YAoJhR27EgE => SourceIds;
        public SelectedItems<EventCategories> X1JJh24LYvj => EventDescriptionIds;
        public DateTime? hseJhpritCA => LeftPoint;
        public DateTime? p6sJhHmwHpC => RightPoint;
        public bool xL4JhgFu9BA => Direction;
        public int SglJhMFOaCG => StartPosition;
        public int KbrJhhmux7J => PassCount;
        public string UQ1Jh7TU0Xg => Timeout;
        public RawQueryOptions ogBJh45xlBW => CompareType;
        public bool yWvJhUhZsAn => TextFilter;
        public SelectedItemsStrict<Guid> SsDJhjVdw9l => FrameCounterComparing;
    }

    /// <summary>Whether a selection takes an item (053's rule: all does, nothing does not, else when listed).</summary>
    public static class SelectionHelper
    {
        public static bool owPJB1EWeKy<T>(SelectedItems<T> selection, T item) => app053::App.Archiving.SelectedItemsExtensions.IsSelected(selection, item);
    }
}

namespace MessengerBotCommon
{
    /// <summary>What the module knows of each archive server: 053's archive server store.</summary>
    public class ArchiveConnection : app053::AppServices.ArchiveServerStore
    {
        public Dictionary<Guid, ArchiveServerInfo> S1k5cXWk7ZV() => GetServerInfoCache();
    }

    /// <summary>The protocol this server talks to other servers in (010's).</summary>
    public static class NetworkProtocolSelector
    {
        public static NetworkProtocol Wh5fAC4rLF() => a010::AppEnvironment.NetworkProtocolProvider.GetNetworkProtocol();
    }
}

namespace SmartAssistantHandlers
{
    /// <summary>Joins the servers' special-event results and pages them: 053's result merger under the bot's names.</summary>
    internal interface IArchiveResultMerger
    {
        FindSpecialEventsResult NpW5rsI2X2y(FindSpecialEventsResult result, FindSpecialEventsResult serverResult);

        FindSpecialEventsResult YK25rXlhxvY(FindSpecialEventsResult result, EventAttachments.ArchiveQuery query);
    }

    internal class ArchiveResultMerger : app053::App.Archiving.ResultMerger, IArchiveResultMerger
    {
        public FindSpecialEventsResult NpW5rsI2X2y(FindSpecialEventsResult result, FindSpecialEventsResult serverResult) => Merge(result, serverResult);

        public FindSpecialEventsResult YK25rXlhxvY(FindSpecialEventsResult result, EventAttachments.ArchiveQuery query) => ApplyTextFilters(result, query);
    }

    /// <summary>One request to a server's request port and its answer objects: 053's client connection.</summary>
    internal class ServerRequestExecutor : app053::AppServices.ArchiveConnection
    {
        public ServerRequestExecutor(ServerRequest request) : base(request)
        {
        }
    }
}

namespace SmartAssistantHandlers
{
    /// <summary>
    /// The fields of a face event (019 FaceDetectedNotifyEvent) the person search compares, by their saved index:
    /// field 0 is the face id, which is the recognised person.
    /// </summary>
    internal static class ArchiveDbDataField
    {
        public const int DeviceId = 0;
    }
}
