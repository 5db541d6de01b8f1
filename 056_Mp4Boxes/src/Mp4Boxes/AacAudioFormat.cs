/*
 * Mutable AAC audio settings like AacAudioConfig, but described by an AACProfile value instead of
 * a configuration string. It has no parameterless constructor, so every field is set at creation.
 */
using Gardalor.Frames.Sound;
using Basic.Device.MediaStreaming.Codecs;

namespace Mp4Boxes
{
    public class AacAudioFormat : AudioCodecSettings
    {
        public AACProfile Profile;
        public int SampleRate;
        public int Channels;
        public int Bitrate;
        public int FrameLength;
        public AacAudioFormat(AACProfile profile, int sampleRate, int channels, int bitrate, int frameLength)
        {
            Profile = profile;
            SampleRate = sampleRate;
            Channels = channels;
            Bitrate = bitrate;
            FrameLength = frameLength;
        }
        public static string Name => "AAC";
    }
}
