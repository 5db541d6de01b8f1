/*
 * Extension helpers for raw frames: classifying video frames as inter frames by concrete type,
 * comparing the format of two sound frames, and deriving a value for a PCM frame from its byte
 * length.
 */
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;

namespace AgentCore
{
    public static class FrameExtensions
    {
        public static bool IsInterFrame(this RawFrame frame)
        {
            // Only these P and B classes count; I-frames, MJPEG frames and null give false.
            var isFrame = frame is RawMPEG4PFrame ||
                            frame is RawH264BFrame ||
                            frame is RawH264PFrame ||
                            frame is RawHevcBFrame ||
                            frame is RawHevcPFrame ||
                            frame is RawMxPegPFrame;

            return isFrame;
        }

        public static bool HasSameFormat(this RawSoundFrame lastValid, RawSoundFrame audioFrame)
        {
            return lastValid.Bitrate == audioFrame.Bitrate &&
                   lastValid.Channels == audioFrame.Channels &&
                   lastValid.BitsPerSample == audioFrame.BitsPerSample &&
                   lastValid.SamplesPerSecond == audioFrame.SamplesPerSecond;
        }

        public static double GetDurationSeconds(this RawPCMFrame frame)
        {
            // 16000 bytes of mono 16-bit 8000 Hz audio give 16000*1000/1/2/8000 = 1000.
            return frame.UndecodedRefData.Length * 1000d / frame.Channels / (frame.BitsPerSample / 8) / frame.SamplesPerSecond;
        }
    }
}
