using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class TrackingMetadataAnalyst : AnalystInfoBase
    {
        public override Guid Id { get; } = AnalystIds.TrackingMetadataId;
        public override string Name { get; } = "Plugins.Cameras.Analysts.TrackingMetadataAnalystName";
        public override string Description { get; } = string.Empty;
    }
}
