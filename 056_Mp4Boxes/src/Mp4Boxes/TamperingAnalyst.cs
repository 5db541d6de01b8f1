/*
 * Analyst descriptor that ties the tampering GUID from AnalystIds to its name localization key,
 * with an empty description.
 */
using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class TamperingAnalyst : AnalystInfoBase
    {
        public override Guid AnalystId() => AnalystIds.TamperingId;
        public override string AnalystNameKey() => "Plugins.Cameras.Analysts.TamperingAnalystName";
        public override string Description() => string.Empty;
    }
}
