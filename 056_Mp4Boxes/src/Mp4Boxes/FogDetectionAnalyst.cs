/*
 * Analyst descriptor that ties the fog detection GUID from AnalystIds to its name localization
 * key, with an empty description.
 */
using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class FogDetectionAnalyst : AnalystInfoBase
    {
        public override Guid AnalystId() => AnalystIds.FogDetectionId;
        public override string AnalystNameKey() => "Plugins.Cameras.Analysts.FogDetectionAnalystName";
        public override string Description() => string.Empty;
    }
}
