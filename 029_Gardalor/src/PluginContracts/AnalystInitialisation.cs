using Gardalor.Analysis;

namespace PluginContracts
{
    /// <summary>
    /// What an analyst is initialised with: the channel's stored analyst settings and the
    /// channel's perspective.
    /// </summary>
    public class AnalystInitialisation
    {
        public AnalystStoredSettings qT9JVNwE5NN = new AnalystStoredSettings();

        public AnalystPerspective bgNJV8U245m = new AnalystPerspective();
    }

    /// <summary>
    /// The analyst's settings object as stored for the channel (null when none is stored).
    /// </summary>
    public class AnalystStoredSettings
    {
        public object h2RJVDOJYbT;
    }

    /// <summary>
    /// The channel's perspective (null when none is set).
    /// </summary>
    public class AnalystPerspective
    {
#pragma warning disable CS0618
        public BasePerspectiveInitialiseSettings EXfJVrFIFTu;
#pragma warning restore CS0618
    }
}
