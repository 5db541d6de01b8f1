using System;
using EventInfrastructure;

namespace Mp4Boxes
{
    public class TemperatureReceivingAnalyst : AnalystInfoBase
    {
        /// <summary>
        /// Uses a shared identifier from CommonIds rather than the AnalystIds table.
        /// </summary>
        public override Guid Id { get; } = CommonIds.Temperature;
        public override string Name { get; } = "Plugins.Cameras.Analysts.TemperatureReceivingAnalystName";
        public override string Description { get; } = string.Empty;
    }
}
