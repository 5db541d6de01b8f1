/*
 * G726 codec settings that add a bitrate and a bit order, with the shorter constructors chaining
 * down to the four-argument one.
 */
using System;
using Gardalor.Common;
using Gardalor.Frames.Sound;

namespace Gardalor.IpDevices.OutputSoundCodecs
{
    [Serializable, SerializationMarker]
    public class G726OutputSoundCodec : OutputSoundCodec
    {
        private readonly int _bitrate;
        private readonly GBitOrder _bitOrder;

        public int Bitrate => _bitrate;

        public GBitOrder BitOrder => _bitOrder;

        /// <summary>
        /// The call this(bitrate, bitOrder, 0) binds to the three-argument overload because it
        /// needs no default filled in, and that overload passes a rate of 8000. So (bitrate, order)
        /// ends with rate 8000 and portion size 0.
        /// </summary>
        public G726OutputSoundCodec(int bitrate, GBitOrder bitOrder) : this(bitrate, bitOrder, 0)
        {
        }

        public G726OutputSoundCodec(int bitrate, GBitOrder bitOrder, int desiredCompressedPortionSize = 0) : this(bitrate, bitOrder, 8000, desiredCompressedPortionSize)
        {
        }

        public G726OutputSoundCodec(int bitrate, GBitOrder bitOrder, int samplesRate, int desiredCompressedPortionSize = 0)
        {
            _bitrate = bitrate;
            _bitOrder = bitOrder;
            _samplesRate = samplesRate;
            _desiredCompressedPortionSize = desiredCompressedPortionSize;
        }
    }
}
