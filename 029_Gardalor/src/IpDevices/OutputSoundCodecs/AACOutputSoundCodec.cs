/*
 * AAC sound codec settings that add a bitrate to the inherited fields.
 */
using System;
using Gardalor.Common;
using Gardalor.Frames.Sound;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public class AACOutputSoundCodec : OutputSoundCodec
    {
        private readonly int _bitrate;
        
        public int Bitrate => _bitrate;

        /// <summary>
        /// Sets the rate, channels and portion size, with the portion size defaulting to 0, while
        /// BitsPerSample is never set and stays 0.
        /// </summary>
        public AACOutputSoundCodec(int bitrate, int samplesRate, int channels, int desiredCompressedPortionSize = 0)
        {
            _bitrate = bitrate;
            _samplesRate = samplesRate;
            _channels = channels;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
        }
    }
}
