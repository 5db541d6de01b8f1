/*
 * Analyst descriptor that takes its ID from CommonIds.Temperature rather than AnalystIds, with its
 * own name key and an empty description.
 */
using System;
using EventInfrastructure;

namespace Mp4Boxes
{
    public class TemperatureReceivingAnalyst : AnalystInfoBase
    {
        public override Guid AnalystId() => CommonIds.Temperature;
        public override string AnalystNameKey() => "Plugins.Cameras.Analysts.TemperatureReceivingAnalystName";
        public override string Description() => string.Empty;
    }
}
