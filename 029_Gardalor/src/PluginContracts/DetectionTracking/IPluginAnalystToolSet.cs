using AnalyseTools.Entities;

namespace DetectionTrackingBaseAnalyst
{
    /// <summary>
    /// The server's tools a picture analyst works with.
    /// </summary>
    public interface IPluginAnalystToolSet
    {
        IImageResizer ImageResizer { get; }
    }
}
