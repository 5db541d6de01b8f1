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
    /// <summary>A special-event search as the bot asks it: 053's selector.</summary>
    public class ArchiveQuery : app053::App.Archiving.SpecialEventsSelector
    {
        public ArchiveQuery(SelectedItemsStrict<Guid> channelIds, Guid sourceIds, SelectedItems<EventCategories> eventDescriptionIds,
            DateTime? leftPoint, DateTime? rightPoint, bool direction, int startPosition, int passCount, string timeout,
            RawQueryOptions compareType, bool textFilter, SelectedItemsStrict<Guid> frameCounterComparing)
            : base(channelIds, sourceIds, eventDescriptionIds, leftPoint, rightPoint, direction, startPosition, passCount, timeout,
                compareType, textFilter, frameCounterComparing)
        {
        }
    }

    /// <summary>Whether a selection takes an item (053's rule: all does, nothing does not, else when listed).</summary>
    public static class SelectionHelper
    {
        public static bool IsSelected<T>(SelectedItems<T> selection, T item) => app053::App.Archiving.SelectedItemsExtensions.IsSelected(selection, item);
    }
}

namespace MessengerBotCommon
{
    /// <summary>What the module knows of each archive server: 053's archive server store.</summary>
    public class ArchiveConnection : app053::AppServices.ArchiveServerStore
    {
    }

    /// <summary>The protocol this server talks to other servers in (010's).</summary>
    public static class NetworkProtocolSelector
    {
        public static NetworkProtocol GetNetworkProtocol() => a010::AppEnvironment.NetworkProtocolProvider.GetNetworkProtocol();
    }
}

namespace SmartAssistantHandlers
{
    /// <summary>Joins the servers' special-event results and pages them: 053's result merger under the bot's names.</summary>
    internal interface IArchiveResultMerger
    {
        FindSpecialEventsResult Merge(FindSpecialEventsResult result, FindSpecialEventsResult serverResult);

        FindSpecialEventsResult ApplyTextFilters(FindSpecialEventsResult result, EventAttachments.ArchiveQuery query);
    }

    internal class ArchiveResultMerger : app053::App.Archiving.ResultMerger, IArchiveResultMerger
    {
        public FindSpecialEventsResult ApplyTextFilters(FindSpecialEventsResult result, EventAttachments.ArchiveQuery query) => base.ApplyTextFilters(result, query);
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
