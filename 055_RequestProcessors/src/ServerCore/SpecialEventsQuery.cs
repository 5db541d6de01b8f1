using System;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>
    /// A search of the archive's special events of one type on some channels within a time range, all of them, oldest
    /// first, in the video archive (where the server's channels record).
    /// </summary>
    public class SpecialEventsQuery : FindSpecialEventsOptions
    {
        public SpecialEventsQuery(SelectedItemsStrict<Guid> selectedChannels, Guid eventTypeId,
            SelectedItems<EventCategories> selectedCategories, DateTime startTime, DateTime finishTime)
            : base(selectedChannels, eventTypeId, selectedCategories, startTime, finishTime, true, 0, int.MaxValue, null,
                ArchiveTypes.Video, null)
        {
        }
    }
}
