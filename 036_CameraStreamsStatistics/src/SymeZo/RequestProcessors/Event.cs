/*
 * XML-serializable event payloads: a base type carrying a UTC creation time, and a subtype
 * reporting the archive recording state.
 */
using System;
using System.Xml.Serialization;

namespace SymeZo.RequestProcessors
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class Event
    {
        public DateTime EventTime = DateTime.UtcNow;
    }

    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class ArchiveRecChangedEvent : Event
    {
        public ArchiveRecState ArchiveRecState;
    }
}
