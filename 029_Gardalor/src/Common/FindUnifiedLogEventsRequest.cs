/*
 * Non-serializable search request for the unified event log. It has the same fields as
 * FindUnifiedLogEventsOptions except the archive type. Its fields are readonly, and WithStartTime
 * is the only way to derive a changed request.
 */
using System;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Common
{
    public class FindUnifiedLogEventsRequest
    {
        public readonly SelectedItemsStrict<Guid> SelectedChannels;
        public readonly SelectedItems<EventCategories> SelectedCategories;
        public readonly DateTime? StartTime;
        public readonly DateTime? FinishTime;
        public readonly SelectedItems<EventInitiatorTypes> SelectedInitiatorTypes;
        public readonly SelectedItems<Guid> SelectedInitiators;
        public readonly SelectedItemsStrict<Guid> SelectedEventTypes;
        public readonly bool IsSearchFromBegin;
        public readonly int Offset;
        public readonly int Limit;
        public readonly string Comment;
        public readonly ComparisonType TypeAndCategoryComparisonType;

        public FindUnifiedLogEventsRequest(SelectedItemsStrict<Guid> selectedChannels,
            SelectedItems<EventCategories> selectedCategories, SelectedItemsStrict<Guid> selectedEventTypes,
            DateTime? startTime, DateTime? finishTime,
            SelectedItems<EventInitiatorTypes> selectedInitiatorTypes, SelectedItems<Guid> selectedInitiators,
            bool isSearchFromBegin, int offset,
            int limit, string comment, ComparisonType typeAndCategoryComparisonType = ComparisonType.And)
        {
            // The five selection arguments are required and checked in parameter order, while the
            // time range and comment may be null. The comparison type defaults to And.
            if (selectedChannels == null)
                throw new ArgumentNullException(nameof(selectedChannels));

            if (selectedCategories == null)
                throw new ArgumentNullException(nameof(selectedCategories));

            if (selectedInitiatorTypes == null)
                throw new ArgumentNullException(nameof(selectedInitiatorTypes));

            if (selectedInitiators == null)
                throw new ArgumentNullException(nameof(selectedInitiators));

            if (selectedEventTypes == null)
                throw new ArgumentNullException(nameof(selectedEventTypes));

            StartTime = startTime;
            FinishTime = finishTime;
            SelectedChannels = selectedChannels;
            Comment = comment;
            SelectedCategories = selectedCategories;
            SelectedInitiatorTypes = selectedInitiatorTypes;
            SelectedInitiators = selectedInitiators;
            SelectedEventTypes = selectedEventTypes;
            IsSearchFromBegin = isSearchFromBegin;
            Offset = offset;
            Limit = limit;
            TypeAndCategoryComparisonType = typeAndCategoryComparisonType;
        }

        /// <summary>
        /// Copies every field into a new request, replacing only the start time. Selection objects
        /// are shared by reference with this request.
        /// </summary>
        public FindUnifiedLogEventsRequest WithStartTime(DateTime startTime)
        {
            return new FindUnifiedLogEventsRequest(SelectedChannels, SelectedCategories, SelectedEventTypes, startTime,
                FinishTime, SelectedInitiatorTypes, SelectedInitiators, IsSearchFromBegin, Offset, Limit, Comment,
                TypeAndCategoryComparisonType);
        }
    }
}
