/*
 * G711A codec description that passes sample rate and channel count to G711CodecBase, defaulting
 * to 8000 Hz and one channel.
 */
using Basic.Device.MediaStreaming.Codecs;

namespace Mp4Boxes
{
    public class G711ACodec : G711CodecBase
    {
        public G711ACodec() : base(8000, 1)
        {
        }

        public G711ACodec(int sampleRate) : base(sampleRate, 1)
        {
        }

        public G711ACodec(int sampleRate, int channels) : base(sampleRate, channels)
        {
        }
        
        public static string Name => "G711A";
    }
}
