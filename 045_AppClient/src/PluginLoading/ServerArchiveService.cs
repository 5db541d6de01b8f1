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

        /// <summary>Frames read at most to find a frame: from the key frame before the time on.</summary>
        private const int FramesRead = 500;

        /// <summary>
        /// The channel's recorded video frame nearest the time (Near), the nearest after it (Greater) or before it (Less),
        /// read with the frames it depends on by 014's playback index and decoded: a 24-bit BGR picture (format 0, rows of
        /// width * 3 bytes) and the frame's time. False when the archive has no such frame or it does not decode.
        /// </summary>
        public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data,
            out DateTime? frameTime, ArchiveFrameSearchDirection direction = ArchiveFrameSearchDirection.Near)
        {
            width = height = format = stride = 0;
            data = null;
            frameTime = null;
            if (direction == ArchiveFrameSearchDirection.Less ? time == DateTime.MinValue : direction == ArchiveFrameSearchDirection.Greater && time == DateTime.MaxValue)
                return false;
            var at = direction == ArchiveFrameSearchDirection.Greater ? time.AddTicks(1) : direction == ArchiveFrameSearchDirection.Less ? time.AddTicks(-1) : time;
            // from the key frame at or before the time (before the recording: from its start) on
            new ArchivePlaybackIndex(_archive()).ReadRawFrames(new FrameLink(channelId, at, null), 0, FramesRead, true, null, null, true,
                out _, out var read, out _);
            var video = (read ?? new RawFrameWrapper[0]).Where(f => f.IsVideoFrame()).ToList();
            var before = video.FindLastIndex(f => f.TimeStamp <= at);
            var after = video.FindIndex(f => f.TimeStamp >= at);
            var found = direction == ArchiveFrameSearchDirection.Greater ? after : direction == ArchiveFrameSearchDirection.Less ? before
                : before < 0 || after >= 0 && video[after].TimeStamp - at < at - video[before].TimeStamp ? after : before;
            if (found < 0)
                return false;
            var key = Math.Max(0, video.FindLastIndex(found, f => !f.IsDependentFrame()));
            using (var decoder = new ArchiveFrameDecoder())
                for (var i = key; i <= found; i++)
                    data = decoder.Decode(video[i], out width, out height);
            if (data == null)
                return false;
            stride = width * 3;
            frameTime = video[found].TimeStamp;
            return true;
        }

        private static NotSupportedException NotOffered() => new NotSupportedException("The server's archive does not offer this to the plug-ins.");

        public ISite Site { get; set; }

        public event EventHandler Disposed;

        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
    }
}
