/*
 * Plugin descriptor: it reports a fixed id, name and vendor, and Initialize wires the plugin into
 * the host by setting up the shared logger, registering seven event types and attaching a
 * converter for CountersUpdatedEvent.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.Analysis.TrackerNS;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using PeopleCounting.Common;
using Tracking.Common.Events;

namespace PeopleCountingPlugin
{
    [Guid("BD4BA924-5CDA-4214-AEE2-DE73C303A69C")]
    public class PeopleCountingModule : IPluginDescriptor
    {
        public Guid Id
        {
            get
            {
                // Parsed from the same GUID text as the class's Guid attribute; the two must stay
                // equal.
                return Guid.Parse("BD4BA924-5CDA-4214-AEE2-DE73C303A69C");
            }
        }

        public string Name
        {
            get
            {
                return "PeopleCounting.Common";
            }
        }

        public string Manufacturer
        {
            get
            {
                return "Example Vendor Ltd";
            }
        }

        public void Initialize(IPluginRegistrar context)
        {
            // Runs first so that PluginLogger.GetLogger returns a log, not null, to any code that
            // runs after this point.
            PluginLogger.SetupLogging(context);
            context.RegisterEventType(typeof(PcSelectionResultEvent));
            context.RegisterEventType(typeof(PeopleCountingEvent));
            context.RegisterEventType(typeof(CountersUpdatedEvent));
            context.RegisterEventType(typeof(PeopleCountingCriticalFpsEvent));
            context.RegisterEventType(typeof(PeopleCountingZoneAlertEvent));
            context.RegisterEventType(typeof(PeopleCountingZoneAlertPassedEvent));
            context.RegisterEventType(typeof(ZoneCountUpdatedEvent));
            // Registered only for CountersUpdatedEvent, the one type the converter accepts.
            CountersUpdatedEventConverter mapper = new CountersUpdatedEventConverter();
            context.RegisterEventConverter(typeof(CountersUpdatedEvent), mapper);
        }
    }
}
