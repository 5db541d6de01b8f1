using Gardalor.Analysis;

namespace PluginContracts
{
    /// <summary>
    /// What an analyst is initialised with: the channel's stored analyst settings and the
    /// channel's perspective.
    /// </summary>
    public class AnalystInitialisation
    {
        public AnalystStoredSettings StoredSettings = new AnalystStoredSettings();

        public AnalystPerspective Perspective = new AnalystPerspective();
    }

    /// <summary>
    /// The analyst's settings object as stored for the channel (null when none is stored).
    /// </summary>
    public class AnalystStoredSettings
    {
        public object Settings;
    }

    /// <summary>
    /// The channel's perspective (null when none is set).
    /// </summary>
    public class AnalystPerspective
    {
#pragma warning disable CS0618
        public BasePerspectiveInitialiseSettings Settings;
#pragma warning restore CS0618
    }
}
