/*
 * G711U codec settings in which channels and bits per sample are never set and stay 0.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public class G711UOutputSoundCodec : OutputSoundCodec
    {
        /// <summary>
        /// A call with no arguments binds here rather than to the optional overload below, and both
        /// give a rate of 8000 and a portion size of 0.
        /// </summary>
        public G711UOutputSoundCodec()
        {
            _samplesRate = 8000;
        }

        public G711UOutputSoundCodec(int desiredCompressedPortionSize = 0)
        {
            _samplesRate = 8000;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
        }

        public G711UOutputSoundCodec(int samplesRate, int desiredCompressedPortionSize)
        {
            _samplesRate = samplesRate;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
        }
    }
}
