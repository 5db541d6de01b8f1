/*
 * Analyst descriptor that ties the thermal alarm GUID from AnalystIds to its name localization
 * key, with an empty description.
 */
using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class ThermalAlarmAnalyst : AnalystInfoBase
    {
        public override Guid AnalystId() => AnalystIds.ThermalAlarmId;
        public override string AnalystNameKey() => "Plugins.Cameras.Analysts.ThermalAlarmAnalystName";
        public override string Description() => string.Empty;
    }
}
