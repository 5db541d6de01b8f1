using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ArchiveStorage;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The server's archive as the plug-ins search it (029 IArchiveService, given to the analysts
    /// through their channel host; their scheduled reports read it): the special events and the
    /// unified log of 014's archive (its Video drive parts: the server's channels record there), the channels of the common config the server
    /// runs with now. What no plug-in on the server asks for is not offered.
    /// </summary>
    public class ServerArchiveService : IArchiveService
    {
        private readonly Func<ArchiveManager> _archive;
        private readonly ICommonConfigController _config;

        public ServerArchiveService(Func<ArchiveManager> archive, ICommonConfigController config)
        {
            _archive = archive;
            _config = config;
        }

        /// <summary>The config's channels (the given one, or all): id, name and address.</summary>
        public List<RawChannelInfo> GetChannelInfos(Guid? channelId) =>
            (_config.GetCommonConfig()?.ChannelsConfig?.SecChannels ?? new List<SecChannel>())
                .Where(c => channelId == null || c.Id == channelId)
                .Select(c => new RawChannelInfo(c.Id, c.Name, c.Ip)).ToList();

        /// <summary>014's search over the archive; the result's start is the archive's earliest time.</summary>
        public FindSpecialEventsResult FindSpecialEvents(FindSpecialEventsRequest request)
        {
            var archive = _archive();
            var options = new FindSpecialEventsOptions(request.SelectedChannels, request.SelectedEventTypeId, request.SelectedCategories,
                request.StartTime, request.FinishTime, request.IsSearchFromBegin, request.Offset, request.Limit, request.Comment,
                ArchiveTypes.Video, request.QueryOptions, request.NeedOptionalFields, request.SelectedEventTypeIds);
            archive.FindSpecialEvents(options, out var events);
            return new FindSpecialEventsResult(archive.GetArchiveCollection()?.GetMinTimeArchive(), (events ?? new List<IArchiveEvent>()).ToArray());
        }

        /// <summary>The request's page (its offset and limit), as FindSpecialEvents.</summary>
        public FindSpecialEventsResult FindSpecialEventsPaged(FindSpecialEventsRequest request) => FindSpecialEvents(request);

        public Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(FindUnifiedLogEventsRequest request) => Task.Run(() =>
        {
            var archive = _archive();
            var options = new FindUnifiedLogEventsOptions(request.SelectedChannels, request.SelectedCategories, request.SelectedEventTypes,
                request.StartTime, request.FinishTime, request.SelectedInitiatorTypes, request.SelectedInitiators, request.IsSearchFromBegin,
                request.Offset, request.Limit, request.Comment, ArchiveTypes.Video, request.TypeAndCategoryComparisonType);
            archive.FindUnifiedLogEvents(options, out var events);
            return new FindUnifiedLogEventsResult(archive.GetArchiveCollection()?.GetMinTimeArchive(), (events ?? new List<IArchiveEventWithInitiator>()).ToArray());
        });

        public List<ChannelFilter> FindRecords(bool? isActive, bool includeHidden) => throw NotOffered();

        public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data,
            out DateTime? frameTime, ArchiveFrameSearchDirection direction = ArchiveFrameSearchDirection.Near) => throw NotOffered();

        private static NotSupportedException NotOffered() => new NotSupportedException("The server's archive does not offer this to the plug-ins.");

        public ISite Site { get; set; }

        public event EventHandler Disposed;

        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
    }
}
