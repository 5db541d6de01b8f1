/*
 * Turns a CountersUpdatedEvent into a PeopleCountersUpdatedEventDto by copying its in and out
 * counts; any other event, and null, fails the type pattern and throws
 * UnsupportedEventTypeException.
 */
using System;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Events.Dto;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using PeopleCounting.Common;
using Tracking.Common.Events;

namespace PeopleCountingPlugin
{
    class CountersUpdatedEventConverter : Gardalor.Common.IEventConverter
    {
        public EventDtoBase Convert(RawEvent evt)
        {
            if (!(evt is CountersUpdatedEvent countersUpdated))
            {
                throw new UnsupportedEventTypeException();
            }
            return new PeopleCountersUpdatedEventDto
            {
                InCount = countersUpdated.InCount,
                OutCount = countersUpdated.OutCount
            };
        }
    }
}
