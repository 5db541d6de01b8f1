namespace PluginContracts
{
    /// <summary>
    /// The channel host an analyst runs in.
    /// </summary>
    public class AnalystHost
    {
    }

    /// <summary>
    /// The output an analyst may draw its results into for a frame.
    /// </summary>
    public class AnalystOutput
    {
    }

    /// <summary>
    /// An analyst's output configuration, as the client asks for it.
    /// </summary>
    public class AnalystOutputConfiguration
    {
    }

    /// <summary>
    /// A request to configure an analyst's output.
    /// </summary>
    public class AnalystOutputRequest
    {
    }
}
