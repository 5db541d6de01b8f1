/*
 * Analyst descriptor that ties the tracking metadata GUID from AnalystIds to its name localization
 * key, with an empty description.
 */
using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class TrackingMetadataAnalyst : AnalystInfoBase
    {
        public override Guid AnalystId() => AnalystIds.TrackingMetadataId;
        public override string AnalystNameKey() => "Plugins.Cameras.Analysts.TrackingMetadataAnalystName";
        public override string Description() => string.Empty;
    }
}
