/*
 * Serializable set of search parameters for special archive events: channels, event types,
 * categories, a time range, paging, a comment, raw query options and the archive type. All fields
 * are fixed in the constructor except the archive type, which the deserialization callback may
 * replace.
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
    public class FindSpecialEventsOptions
    {
        /// <summary>
        /// Every field is marked OptionalField, so a serialized payload that lacks one still
        /// deserializes, leaving that field at its type default.
        /// </summary>
        [OptionalField]
        private readonly SelectedItemsStrict<Guid> _selectedChannels;
        [OptionalField]
        private readonly Guid _selectedEventTypeId;
        [OptionalField]
        private readonly SelectedItems<EventCategories> _selectedCategories;
        [OptionalField]
        private readonly DateTime? _startTime;
        [OptionalField]
        private readonly DateTime? _finishTime;
        [OptionalField]
        private readonly bool _isSearchFromBegin;
        [OptionalField]
        private readonly int _offset;
        [OptionalField]
        private readonly int _limit;
        [OptionalField]
        private readonly string _comment;
        /// <summary>
        /// Left writable so OnDeserializedMethod can replace it after deserialization.
        /// </summary>
        [OptionalField]
        private ArchiveTypes _archiveType;
        [OptionalField]
        private readonly RawQueryOptions _queryOptions;
        [OptionalField]
        private readonly SelectedItemsStrict<Guid> _selectedEventTypeIds;
        [OptionalField]
        private readonly bool _needOptionalFields;

        public SelectedItemsStrict<Guid> SelectedChannels => _selectedChannels;

        public Guid SelectedEventTypeId => _selectedEventTypeId;

        public SelectedItems<EventCategories> SelectedCategories => _selectedCategories;
        public DateTime? StartTime => _startTime;
        public DateTime? FinishTime => _finishTime;
        public bool IsSearchFromBegin => _isSearchFromBegin;
        public int Offset => _offset;
        public int Limit => _limit;
        public string Comment => _comment;
        public ArchiveTypes ArchiveType => _archiveType;
        public RawQueryOptions QueryOptions => _queryOptions;
        public SelectedItemsStrict<Guid> SelectedEventTypeIds => _selectedEventTypeIds;
        public bool NeedOptionalFields => _needOptionalFields;

        /// <summary>
        /// Only selectedChannels and selectedCategories are checked for null. Every other reference
        /// argument, including queryOptions and comment, may be null; selectedEventTypeIds is null
        /// unless passed.
        /// </summary>
        public FindSpecialEventsOptions(SelectedItemsStrict<Guid> selectedChannels, Guid selectedEventTypeId,
            SelectedItems<EventCategories> selectedCategories, DateTime? startTime,
            DateTime? finishTime, bool isSearchFromBegin, int offset, int limit, string comment,
            ArchiveTypes archiveType,
            RawQueryOptions queryOptions, bool needOptionalFields = true, SelectedItemsStrict<Guid> selectedEventTypeIds = null)
        {
            if (selectedChannels == null)
                throw new ArgumentNullException(nameof(selectedChannels));

            if (selectedCategories == null)
                throw new ArgumentNullException(nameof(selectedCategories));

            _selectedChannels = selectedChannels;
            _selectedEventTypeId = selectedEventTypeId;
            _startTime = startTime;
            _finishTime = finishTime;
            _comment = comment;
            _selectedCategories = selectedCategories;
            _isSearchFromBegin = isSearchFromBegin;
            _offset = offset;
            _limit = limit;
            _archiveType = archiveType;
            _queryOptions = queryOptions;
            _selectedEventTypeIds = selectedEventTypeIds;
            _needOptionalFields = needOptionalFields;
        }

        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            // Runs after deserialization and maps Unknown to Main. An Unknown value passed to the
            // constructor is kept until the object is deserialized.
            if (_archiveType == ArchiveTypes.Unknown)
                _archiveType = ArchiveTypes.Main;
        }
    }
}
