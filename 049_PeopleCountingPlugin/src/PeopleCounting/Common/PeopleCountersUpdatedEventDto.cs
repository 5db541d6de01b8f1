/*
 * Serializable transfer object for the in and out counters; the constructor passes the fixed name
 * "CountersUpdatedEvent" to its base, and CountersUpdatedEventConverter fills the counts.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using Gardalor.Events.Dto;

namespace PeopleCounting.Common
{
    [PIvZFiJVCxbvBblq5HLd]
    [Serializable]
    public class PeopleCountersUpdatedEventDto : EventDtoBase
    {
        public long InCount { get; set; }
        public long OutCount { get; set; }
        public PeopleCountersUpdatedEventDto(): base("CountersUpdatedEvent") {}
    }
}
