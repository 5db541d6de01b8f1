/*
 * Serializable request describing a visitor report: a UTC time window, channel ids, time step,
 * per-age-range flags, gender, emotion and group filters, plus the report id and a flag asking to
 * stop building. Every value is set once in the constructor and exposed through read-only getters.
 * The lists and the dictionary are held by reference, so changes a caller makes to them after
 * construction show through the getters.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class BuildVisitorReportCommand : FaceCommand
    {
        private readonly DateTime _startTimeUtc;
        private readonly DateTime _endTimeUtc;
        private readonly List<Guid> _channels;
        private readonly SelectedTimeStep _selectedTimeStep;
        /// <summary>
        /// Keyed by age range upper value, with one boolean per range rather than a list of only
        /// the chosen ranges.
        /// </summary>
        private readonly Dictionary<SelectedAgeRangeUpperValue, bool> _selectedAgeRanges;
        private readonly SelectedGender _selectedGender;
        private readonly Guid _reporId;
        private readonly bool _shouldStopReportBuilding;
        private readonly List<FaceGroup> _selectedGroups;
        private readonly SelectedEmotion _selectedEmotions;

        /// <summary>
        /// Parameter order differs from field order: selectedEmotions comes before selectedGroups
        /// here, so positional callers must follow this signature.
        /// </summary>
        public BuildVisitorReportCommand(DateTime startTimeUtc, DateTime endTimeUtc, List<Guid> channels,
            SelectedTimeStep selectedTimeStep,
            Dictionary<SelectedAgeRangeUpperValue, bool> selectedAgeRanges,
            SelectedGender selectedGender,
            SelectedEmotion selectedEmotions,
            List<FaceGroup> selectedGroups,
            Guid reportId,
            bool shouldStopReportBuilding)
        {
            _startTimeUtc = startTimeUtc;
            _endTimeUtc = endTimeUtc;
            _channels = channels;
            _selectedTimeStep = selectedTimeStep;
            _selectedAgeRanges = selectedAgeRanges;
            _selectedGender = selectedGender;
            _selectedEmotions = selectedEmotions;
            _selectedGroups = selectedGroups;
            _reporId = reportId;
            _shouldStopReportBuilding = shouldStopReportBuilding;
        }

        public DateTime StartTimeUtc => _startTimeUtc;

        public DateTime EndTimeUtc => _endTimeUtc;

        public List<Guid> Channels => _channels;

        public SelectedTimeStep SelectedTimeStep => _selectedTimeStep;

        public Dictionary<SelectedAgeRangeUpperValue, bool> SelectedAgeRanges => _selectedAgeRanges;

        public SelectedGender SelectedGender => _selectedGender;

        public Guid ReporId => _reporId;

        public bool ShouldStopReportBuilding => _shouldStopReportBuilding;

        public List<FaceGroup> SelectedGroups => _selectedGroups;

        public SelectedEmotion SelectedEmotions => _selectedEmotions;
    }
}
