namespace PluginContracts
{
    /// <summary>
    /// The channel host an analyst runs in.
    /// </summary>
    public class kkOAA6J7YFaks5XeAgZu
    {
    }

    /// <summary>
    /// The output an analyst may draw its results into for a frame.
    /// </summary>
    public class PYHK4OJhDKwoeOqxU7C8
    {
    }

    /// <summary>
    /// An analyst's output configuration, as the client asks for it.
    /// </summary>
    public class OCvUKUJVKdOIOq1UGVwb
    {
    }

    /// <summary>
    /// A request to configure an analyst's output.
    /// </summary>
    public class z6xQPBJ7JgJrRZUyMq3J
    {
    }
}
