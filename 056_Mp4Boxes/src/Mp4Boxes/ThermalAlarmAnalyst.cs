using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class ThermalAlarmAnalyst : AnalystInfoBase
    {
        public override Guid Id { get; } = AnalystIds.ThermalAlarmId;
        public override string Name { get; } = "Plugins.Cameras.Analysts.ThermalAlarmAnalystName";
        public override string Description { get; } = string.Empty;
    }
}
