using System;

namespace Gardalor.Config
{
    /// <summary>
    /// How a channel's archive is thinned with age: up to two layers, each a depth range (days) kept
    /// at a lower frame rate.
    /// </summary>
    [Serializable]
    public class ArchiveThinningSettings
    {
        public ArchiveThinningLayerSettings Layer1 { get; set; } = new ArchiveThinningLayerSettings();
        public ArchiveThinningLayerSettings Layer2 { get; set; } = new ArchiveThinningLayerSettings();
    }

    /// <summary>One thinning layer: on or off (unset counts as off), its depth range and frame rate.</summary>
    [Serializable]
    public class ArchiveThinningLayerSettings
    {
        public bool? LayerEnabled { get; set; }
        public double MinDeepnessInDays { get; set; }
        public double MaxDeepnessInDays { get; set; }
        public double RequiredFps { get; set; }
    }
}
