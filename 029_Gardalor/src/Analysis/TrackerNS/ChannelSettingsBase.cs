using System;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Base of a tracking analyst's per-channel settings.
    /// </summary>
    [Serializable]
    public abstract class ChannelSettingsBase
    {
    }
}
