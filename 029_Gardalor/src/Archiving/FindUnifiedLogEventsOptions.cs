/*
 * Serializable set of search parameters for the unified event log: channels, categories, event
 * types, initiator types and initiators, a time range, paging, a comment, the archive type, and
 * how type and category filters combine. Values are fixed at construction; only the archive type
 * and comparison type fields are writable, and only the archive type is changed, by the
 * deserialization callback.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class FindUnifiedLogEventsOptions
    {
        /// <summary>
        /// Each field is an OptionalField, so payloads serialized without it still load, with the
        /// field at its default.
        /// </summary>
        [OptionalField]
        private readonly SelectedItemsStrict<Guid> _selectedChannels;
        [OptionalField]
        private readonly SelectedItems<EventCategories> _selectedCategories;
        [OptionalField]
        private readonly DateTime? _startTime;
        [OptionalField]
        private readonly DateTime? _finishTime;
        [OptionalField]
        private readonly SelectedItems<EventInitiatorTypes> _selectedInitiatorTypes;
        [OptionalField]
        private readonly SelectedItems<Guid> _selectedInitiators;
        [OptionalField]
        private readonly SelectedItemsStrict<Guid> _selectedEventTypes;
        [OptionalField]
        private readonly bool _isSearchFromBegin;
        [OptionalField]
        private readonly int _offset;
        [OptionalField]
        private readonly int _limit;
        [OptionalField]
        private readonly string _comment;
        [OptionalField]
        private ArchiveTypes _archiveType;

        /// <summary>
        /// Sets how the event type and category filters are combined; the constructor defaults it
        /// to And.
        /// </summary>
        [OptionalField]
        private ComparisonType _typeAndCategoryComparisonType;

        public SelectedItemsStrict<Guid> SelectedChannels => _selectedChannels;
        public SelectedItems<EventCategories> SelectedCategories => _selectedCategories;
        public DateTime? StartTime => _startTime;
        public DateTime? FinishTime => _finishTime;
        public SelectedItems<EventInitiatorTypes> SelectedInitiatorTypes => _selectedInitiatorTypes;
        public SelectedItems<Guid> SelectedInitiators => _selectedInitiators;
        public SelectedItemsStrict<Guid> SelectedEventTypes => _selectedEventTypes;
        public bool IsSearchFromBegin => _isSearchFromBegin;
        public int Offset => _offset;
        public int Limit => _limit;
        public string Comment => _comment;
        public ArchiveTypes ArchiveType => _archiveType;
        public ComparisonType TypeAndCategoryComparisonType => _typeAndCategoryComparisonType;

        public FindUnifiedLogEventsOptions(SelectedItemsStrict<Guid> selectedChannels,
            SelectedItems<EventCategories> selectedCategories, SelectedItemsStrict<Guid> selectedEventTypes,
            DateTime? startTime, DateTime? finishTime,
            SelectedItems<EventInitiatorTypes> selectedInitiatorTypes, SelectedItems<Guid> selectedInitiators,
            bool isSearchFromBegin, int offset,
            int limit, string comment, ArchiveTypes archiveType, ComparisonType typeAndCategoryComparisonType = ComparisonType.And)
        {
            // All five selection arguments are required and checked in parameter order, so the
            // first null one names the exception. StartTime, finishTime and comment may be null.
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

            _startTime = startTime;
            _finishTime = finishTime;
            _selectedChannels = selectedChannels;
            _comment = comment;
            _selectedCategories = selectedCategories;
            _selectedInitiatorTypes = selectedInitiatorTypes;
            _selectedInitiators = selectedInitiators;
            _selectedEventTypes = selectedEventTypes;
            _isSearchFromBegin = isSearchFromBegin;
            _offset = offset;
            _limit = limit;
            _archiveType = archiveType;
            _typeAndCategoryComparisonType = typeAndCategoryComparisonType;
        }

        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            // After deserialization Unknown becomes Main, so readers of a deserialized object see
            // Main instead of Unknown.
            if (_archiveType == ArchiveTypes.Unknown)
                _archiveType = ArchiveTypes.Main;
        }
    }
}
