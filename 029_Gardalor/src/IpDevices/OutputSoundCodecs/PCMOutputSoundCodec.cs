/*
 * PCM codec settings whose constructor sets all four base fields, with only the portion size
 * optional and defaulting to 0.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public class PCMOutputSoundCodec : OutputSoundCodec
    {
        public PCMOutputSoundCodec(int samplesRate, int bitsPerSample, int channels, int desiredCompressedPortionSize = 0)
        {
            _samplesRate = samplesRate;
            _bitsPerSample = bitsPerSample;
            _channels = channels;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
        }
    }
}
