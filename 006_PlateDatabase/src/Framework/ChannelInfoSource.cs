using System;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

// The namespace the parking counters name for event types (they live in PlateRecognition.Events).
namespace Gardalor.RealTimeFrameProviding.Events { }

namespace Framework
{
    /// <summary>
    /// A search of the archive's special events: channels, event type, categories, time span and paging.
    /// </summary>
    public class ArchiveEventFilter
    {
        public ArchiveEventFilter(SelectedItemsStrict<Guid> channels, Guid eventTypeId, SelectedItems<EventCategories> categories,
            DateTime from, DateTime to, bool mDownloadPreview, int mOffset, int mLimit, RawQueryOptions mRawRequest,
            object mEventDetails, bool mOffsetIsCaptureTime, Guid? mVersionGuid)
        {
            Request = new FindSpecialEventsRequest(channels, eventTypeId, categories, from, to, true, mOffset, mLimit, null,
                mRawRequest, mDownloadPreview);
        }

        public FindSpecialEventsRequest Request { get; }
    }

    /// <summary>
    /// The server's archive as the plate database's plug-in code reads it.
    /// </summary>
    public partial class ChannelInfoSource : Markers.ArchiveQueryClient
    {
        private readonly IArchiveService archive;

        public ChannelInfoSource(IArchiveService archive) : base(archive)
        {
            this.archive = archive;
        }

        public FindSpecialEventsResult FindSpecialEvents(ArchiveEventFilter filter) => archive?.FindSpecialEvents(filter.Request);
    }
}
