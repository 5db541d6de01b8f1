/*
 * Serializable drawing switches for the tracker overlay: zones, tracks and track rectangles. The
 * constructor is private, so outside code gets instances through Create, which returns all three
 * switches off.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Tracking.Common
{
    [Serializable]
    [IsZkAttribute]
    public class TrackerVisualizerParams
    {
        public static TrackerVisualizerParams Create()
        {
            TrackerVisualizerParams params1 = new TrackerVisualizerParams();
            return params1;
        }

        /// <summary>
        /// OptionalField lets serialized data lacking any of these fields still deserialize,
        /// leaving the missing ones false.
        /// </summary>
        [OptionalField]
        private bool _isDrawZones;

        [OptionalField]
        private bool _isDrawTracks;

        [OptionalField]
        private bool _isDrawTrackRects;

        public bool IsDrawZones
        {
            get => _isDrawZones;
            set => _isDrawZones = value;
        }

        public bool IsDrawTracks
        {
            get => _isDrawTracks;
            set => _isDrawTracks = value;
        }

        public bool IsDrawTrackRects
        {
            get => _isDrawTrackRects;
            set => _isDrawTrackRects = value;
        }

        TrackerVisualizerParams()
        {

        }
    }
}
