using System.Windows;

namespace MelteRo.Providing
{
    /// <summary>
    /// A detected object given by its box.
    /// </summary>
    public class FrameDataItem : IFrameDataItem
    {
        private readonly Rect _box;

        public FrameDataItem(Rect box)
        {
            _box = box;
        }

        public Rect CalcFinalBoundingRect() => _box;
    }
}
