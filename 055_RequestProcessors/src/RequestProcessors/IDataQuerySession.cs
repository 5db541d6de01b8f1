/*
 * One data query session: TryQueryChannel starts a query for the channel parameters under auth
 * info and a load monitor and reports success as a bool, and ReadQueryResultAsync reads result
 * frames with cancellation. It also filters channel ids, lists a channel's connection records and
 * counts records.
 */
using System;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    [BuildMode(BuildModeAttribute.Mode.DEBUG)]
    internal interface IDataQuerySession : IAnalyticsLifecycle, IDisposable
    {
        System.Threading.Tasks.Task<MediaFrame> ReadQueryResultAsync(System.Threading.CancellationToken cancellationToken);
        bool TryQueryChannel(Gardalor.ClientServer.RawProcessors.DataQueryChannelParams channelParams, Gardalor.AuthInfo authInfo, ConnectionLoadMonitor loadMonitor);
        System.Collections.Generic.List<System.Guid> FilterChannelIds(System.Collections.Generic.List<System.Guid> channelIds);
        System.Collections.Generic.IEnumerable<QueryConnectionInfo> GetChannelRecords(System.Guid channelId);
        int GetRecordCount();
    }
}
