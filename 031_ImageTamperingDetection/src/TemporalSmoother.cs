/*
 * Keeps a time-weighted running average of incoming byte frames in one buffer and returns it with
 * an all-true valid mask. When the frame size differs from the last one, including on the first
 * call, the buffers are reallocated and the frame is copied in. Each call then blends in the frame
 * with a weight based on the time since the previous call.
 */
namespace ImageTampering.Detection
{
    using System;
    using System.Drawing;
    
    internal class TemporalSmoother
    {
        private Size frameSize;
        private byte[] accumulator;
        private bool[] validMask;
        private DateTime lastTimestamp;
        private readonly TimeSpan timeConstant;
        public TemporalSmoother(TimeSpan timeConstant)
        {
            this.timeConstant = timeConstant;
            lastTimestamp = DateTime.MinValue;
            frameSize = new Size(0, 0);
        }

        public Capture.FrameData Smooth(Capture.FrameHeader frame)
        {
            if (frame.Width != frameSize.Width || frame.Height != frameSize.Height)
            {
                Reset(frame.Width, frame.Height);
                Blend(frame, 1.0);
            }

            // The weight is elapsed time over timeConstant, capped at 1. With a 2 s constant and
            // 0.5 s elapsed, the weight is 0.25, so an old 100 and a new 200 give 50 + 75 = 125.
            // The first call measures from DateTime.MinValue, so its weight is 1.
            double weight = Math.Min(1.0, (frame.Timestamp - lastTimestamp).TotalSeconds / timeConstant.TotalSeconds);
            Blend(frame, weight);
            lastTimestamp = frame.Timestamp;
            return new Capture.FrameData
            {
                Header = new Capture.FrameHeader(frameSize.Width, frameSize.Height, accumulator, frame.Timestamp, 8, frameSize.Width),
                Mask = validMask
            };
        }

        private void Reset(int width, int height)
        {
            frameSize = new Size(width, height);
            accumulator = new byte[frameSize.Width * frameSize.Height];
            validMask = new bool[frameSize.Width * frameSize.Height];
            for (int i = 0; i < validMask.Length; i++)
            {
                validMask[i] = true;
            }
        }

        private void Blend(Capture.FrameHeader frame, double weight)
        {
            // The loop runs over the frame's data length, which must not exceed width * height.
            for (int i = 0; i < frame.GetData().Length; i++)
            {
                accumulator[i] = (byte) Math.Round(weight * (double) frame.GetData()[i] + (1.0 - weight) * (double) accumulator[i]);
            }
        }
    }
}
