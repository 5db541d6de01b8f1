using EventInfrastructure;
using System;

namespace Mp4Boxes
{
    public class TamperingAnalyst : AnalystInfoBase
    {
        public override Guid Id { get; } = AnalystIds.TamperingId;
        public override string Name { get; } = "Plugins.Cameras.Analysts.TamperingAnalystName";
        public override string Description { get; } = string.Empty;
    }
}
