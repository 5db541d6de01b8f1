/*
 * Carries the outcome of a search over archive events: found events, a flag named for remaining
 * events, and the UTC bounds of the last searched interval. The second constructor builds an empty
 * outcome and passes only the failure flags and message on to the base result.
 */
using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace FaceRecognition.Commands
{
    [Serializable]

    public sealed class FindFaceCommandResult : FaceCommandResult
    {
        readonly IReadOnlyList<IArchiveEvent> _faces;
        readonly bool _areEventsLeft;
        readonly DateTime _lastIntervalStartUtc;
        readonly DateTime _lastIntervalEndUtc;

        /// <summary>
        /// The list reference is stored as given, not copied, so later changes the caller makes to
        /// that list show through Faces.
        /// </summary>
        public FindFaceCommandResult(IReadOnlyList<IArchiveEvent> faces, bool areEventsLeft, DateTime lastIntervalStartUtc, DateTime lastIntervalEndUtc, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            _faces = faces;
            _areEventsLeft = areEventsLeft;
            _lastIntervalStartUtc = lastIntervalStartUtc;
            _lastIntervalEndUtc = lastIntervalEndUtc;
        }

        /// <summary>
        /// For results with nothing to return, Faces is a new empty list rather than null,
        /// AreEventsLeft is false and both interval bounds are DateTime.MinValue.
        /// </summary>
        public FindFaceCommandResult(bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            _faces = new List<IArchiveEvent>();
            _areEventsLeft = false;
            _lastIntervalStartUtc = DateTime.MinValue;
            _lastIntervalEndUtc = DateTime.MinValue;
        }

        public IReadOnlyList<IArchiveEvent> Faces => _faces;

        public bool AreEventsLeft => _areEventsLeft;

        public DateTime LastIntervalStartUtc => _lastIntervalStartUtc;

        public DateTime LastIntervalEndUtc => _lastIntervalEndUtc;
    }
}
