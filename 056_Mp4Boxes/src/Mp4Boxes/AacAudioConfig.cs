/*
 * Mutable AAC audio settings: a configuration string plus sample rate, channel count, bitrate and
 * frame length. The parameterless constructor leaves the string null and every number zero.
 */
namespace Mp4Boxes
{
    public class AacAudioConfig : AudioCodecSettings
    {
        public string ConfigString;
        public int SampleRate;
        public int Channels;
        public int Bitrate;
        public int FrameLength;
        public AacAudioConfig()
        {
        }

        public AacAudioConfig(string configString, int sampleRate, int channels, int bitrate, int frameLength)
        {
            ConfigString = configString;
            SampleRate = sampleRate;
            Channels = channels;
            Bitrate = bitrate;
            FrameLength = frameLength;
        }

        public static string Name => "AAC";
    }
}
