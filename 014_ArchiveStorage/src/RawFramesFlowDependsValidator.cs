using System;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    /// <summary>
    /// Checks that a stream's frames come in decoding order: a dependent video frame must follow
    /// the frame it names as previous. PrevFrameId is the id of the last frame accepted.
    /// </summary>
    class RawFramesFlowDependsValidator
    {
        private readonly string name;

        public RawFramesFlowDependsValidator(string name)
        {
            this.name = name;
        }

        public FrameId? PrevFrameId { get; private set; }

        public void ValidateNextFrame(RawFrameWrapper frame)
        {
            if (frame == null)
                throw new ArgumentNullException(nameof(frame));
            if (frame.IsVideoFrame() && frame.IsDependentFrame() && frame.PrevFrameId.HasValue && PrevFrameId.HasValue
                && !frame.PrevFrameId.Value.Equals(PrevFrameId.Value))
            {
                PrevFrameId = null;
                throw new InvalidOperationException($"{name}: frame {frame.Id.SeqId:N}/{frame.Id.NumInSeq} does not follow the previous frame of its stream.");
            }
            if (frame.IsVideoFrame())
                PrevFrameId = frame.Id;
        }
    }
}
