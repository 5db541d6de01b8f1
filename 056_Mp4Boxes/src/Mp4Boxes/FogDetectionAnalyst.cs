using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class FogDetectionAnalyst : AnalystInfoBase
    {
        public override Guid Id { get; } = AnalystIds.FogDetectionId;
        public override string Name { get; } = "Plugins.Cameras.Analysts.FogDetectionAnalystName";
        public override string Description { get; } = string.Empty;
    }
}
