/*
 * IMA codec settings with a bit order, where the sample rate is 8000 unless the three-argument
 * constructor supplies another one.
 */
using System;
using Gardalor.Common;
using Gardalor.Frames.Sound;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public class IMAOutputSoundCodec : OutputSoundCodec
    {
        private readonly GBitOrder _bitOrder;
        
        /// <summary>
        /// A call with no arguments binds here, and it leaves _bitOrder at the enum's default value
        /// instead of the LittleEndian default that the next constructor uses.
        /// </summary>
        public IMAOutputSoundCodec()
        {
            _samplesRate = 8000;
        }

        public GBitOrder BitOrder => _bitOrder;

        public IMAOutputSoundCodec(int desiredCompressedPortionSize = 0, GBitOrder bitOrder = GBitOrder.LittleEndian)
        {
            _samplesRate = 8000;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
            _bitOrder = bitOrder;
        }

        public IMAOutputSoundCodec(int samplesRate, GBitOrder bitOrder, int desiredCompressedPortionSize)
        {
            _samplesRate = samplesRate;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
            _bitOrder = bitOrder;
        }
    }
}
