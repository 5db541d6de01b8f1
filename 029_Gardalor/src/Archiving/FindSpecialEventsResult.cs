/*
 * Holds the result of a special-event search: the found events and an optional minimum archive
 * time.
 */
using System;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class FindSpecialEventsResult
    {
        public DateTime? MinArchiveTime;

        public IArchiveEvent[] Events;
        
        /// <summary>
        /// The parameterless constructor yields an empty array rather than null. The second
        /// constructor stores whatever array it is given, including null.
        /// </summary>
        public FindSpecialEventsResult()
        {
            MinArchiveTime = null;
            Events = new IArchiveEvent[0];
        }

        public FindSpecialEventsResult(DateTime? minArchiveTime, IArchiveEvent[] events)
        {
            MinArchiveTime = minArchiveTime;
            Events = events;
        }
    }
}
