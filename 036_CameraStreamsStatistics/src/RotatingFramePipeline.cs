/*
 * Extends FrameStreamEncoder without new behaviour: the constructor forwards every argument
 * unchanged, and FrameQueue returns the inherited frameQueue so outside callers can reach it.
 */
using Gardalor;

namespace CameraStreamsStatistics
{
    internal class RotatingFramePipeline : FrameStreamEncoder
    {
        public OnlyCompleteFramesQueue FrameQueue()
        {
            return frameQueue;
        }

        public RotatingFramePipeline(PipelineHost.IStreamHost host, int longDelay, int shortDelay, int delta,
            bool bufferRecording, bool pauseRecording, Gardalor.Config.RotationModes rotationMode, bool recordStreamToFile = false)
            : base(host, longDelay, shortDelay, delta, bufferRecording, pauseRecording, rotationMode, recordStreamToFile)
        {

        }
    }
}
