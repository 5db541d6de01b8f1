/*
 * Builds the safety-gear rule set once from the channel settings. Then, for each person
 * trajectory, it runs every rule against it at the given time and concatenates the raw events they
 * return, in rule order.
 */
using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;
using HardHatDetection.Common;

namespace AlertZoneRules
{
    internal class AlertEventBuilder
    {
        private readonly List<SafetyGearRuleBase> _extractions;

        public AlertEventBuilder(ChannelSpecificSettings settings)
        {
            _extractions = AlertRuleFactory.CreateRules(settings);
        }

        public IEnumerable<RawEvent> GenerateEvents(PersonTrajectory package, DateTime time)
        {
            var hhdResults = new List<RawEvent>();
            foreach (var rawEvents in _extractions)
            {
                var rawEvent = rawEvents.EvaluateEvents(package, time);
                hhdResults.AddRange(rawEvent);
            }

            return hhdResults;
        }
    }
}
