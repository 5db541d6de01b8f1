using System.Windows;

namespace MelteRo.Providing
{
    /// <summary>
    /// One detected object of a frame.
    /// </summary>
    public interface IFrameDataItem
    {
        /// <summary>
        /// The object's box, normalised to 0..1 of the frame.
        /// </summary>
        Rect CalcFinalBoundingRect();
    }
}
