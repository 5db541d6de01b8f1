using System.Collections.Generic;

namespace MelteRo.Providing
{
    /// <summary>
    /// What the pipeline knows of one frame when it reaches an analyst: the detected objects.
    /// </summary>
    public class FrameData
    {
        public FrameData(List<IFrameDataItem> items)
        {
            Items = items ?? new List<IFrameDataItem>();
        }

        public List<IFrameDataItem> Items { get; }
    }
}
