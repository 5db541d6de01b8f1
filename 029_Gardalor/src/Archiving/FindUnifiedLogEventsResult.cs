/*
 * Holds the result of a unified-log search: events paired with their initiators and an optional
 * minimum archive time.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class FindUnifiedLogEventsResult
    {
        /// <summary>
        /// Marked OptionalField so payloads that lack it deserialize, with the field left at its
        /// default.
        /// </summary>
        [OptionalField]
        public readonly DateTime? MinArchiveTime;

        [OptionalField]
        public readonly IArchiveEventWithInitiator[] EventsWithInitiator;

        /// <summary>
        /// The parameterless constructor yields an empty array; the second stores the array given,
        /// null included.
        /// </summary>
        public FindUnifiedLogEventsResult()
        {
            MinArchiveTime = null;
            EventsWithInitiator = new IArchiveEventWithInitiator[0];
        }

        public FindUnifiedLogEventsResult(DateTime? minArchiveTime, IArchiveEventWithInitiator[] eventsWithInitiator)
        {
            MinArchiveTime = minArchiveTime;
            EventsWithInitiator = eventsWithInitiator;
        }
    }
}
