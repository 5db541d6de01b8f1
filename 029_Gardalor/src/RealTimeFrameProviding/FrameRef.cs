using System;
using System.Linq;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// A frame of one source together with the frames it depends on, in decoding order: the frame
    /// itself is the last one.
    /// </summary>
    [Serializable]
    public class FrameRef : IDisposable
    {
        public RawFrameWrapper[] FrameWithDepends { get; }

        public Guid SrcId { get; }

        public RawFrameWrapper FrameWrapper => FrameWithDepends.Length == 0 ? null : FrameWithDepends[FrameWithDepends.Length - 1];

        public FrameRef(RawFrameWrapper[] frameWithDepends, Guid srcId)
        {
            FrameWithDepends = frameWithDepends ?? throw new ArgumentNullException(nameof(frameWithDepends));
            SrcId = srcId;
        }

        public FrameRef(RawFrameWrapper frame, Guid srcId)
            : this(new[] { frame }, srcId)
        {
        }

        public FrameRef GetCopy()
        {
            return new FrameRef(FrameWithDepends.ToArray(), SrcId);
        }

        public void Dispose()
        {
        }
    }
}
