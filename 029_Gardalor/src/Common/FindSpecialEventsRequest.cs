/*
 * Non-serializable search request for special events, with the same fields as
 * FindSpecialEventsOptions except the archive type. WithStartTime makes a copy with a new start
 * time, leaving the original unchanged.
 */
using System;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Common
{
    public class FindSpecialEventsRequest
    {
        public readonly SelectedItemsStrict<Guid> SelectedChannels;
        public readonly Guid SelectedEventTypeId;
        public readonly SelectedItems<EventCategories> SelectedCategories;
        public readonly DateTime? StartTime;
        public readonly DateTime? FinishTime;
        public readonly bool IsSearchFromBegin;
        public readonly int Offset;
        public readonly int Limit;
        public readonly string Comment;
        public readonly RawQueryOptions QueryOptions;
        public readonly SelectedItemsStrict<Guid> SelectedEventTypeIds;
        public readonly bool NeedOptionalFields;

        /// <summary>
        /// Only selectedChannels and selectedCategories must be non-null. The other references may
        /// be null, and selectedEventTypeIds defaults to null.
        /// </summary>
        public FindSpecialEventsRequest(SelectedItemsStrict<Guid> selectedChannels, Guid selectedEventTypeId,
            SelectedItems<EventCategories> selectedCategories, DateTime? startTime,
            DateTime? finishTime, bool isSearchFromBegin, int offset, int limit, string comment,
            RawQueryOptions queryOptions, bool needOptionalFields = true, SelectedItemsStrict<Guid> selectedEventTypeIds = null)
        {
            if (selectedChannels == null)
                throw new ArgumentNullException(nameof(selectedChannels));

            if (selectedCategories == null)
                throw new ArgumentNullException(nameof(selectedCategories));

            SelectedChannels = selectedChannels;
            SelectedEventTypeId = selectedEventTypeId;
            StartTime = startTime;
            FinishTime = finishTime;
            Comment = comment;
            SelectedCategories = selectedCategories;
            IsSearchFromBegin = isSearchFromBegin;
            Offset = offset;
            Limit = limit;
            QueryOptions = queryOptions;
            SelectedEventTypeIds = selectedEventTypeIds;
            NeedOptionalFields = needOptionalFields;
        }

        /// <summary>
        /// Builds a new request with only the start time replaced. The selections and QueryOptions
        /// objects are shared with this request, not copied.
        /// </summary>
        public FindSpecialEventsRequest WithStartTime(DateTime startTime)
        {
            return new FindSpecialEventsRequest(SelectedChannels, SelectedEventTypeId, SelectedCategories, startTime,
                FinishTime, IsSearchFromBegin, Offset, Limit, Comment, QueryOptions, NeedOptionalFields, SelectedEventTypeIds);
        }
    }
}
