/*
 * Sound frame at 16 bits mono that also records a bit order. The caller gives the bitrate and
 * either a sample rate or, with the shorter constructor, the default of 8000 Hz.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawG726Frame : RawSoundFrame
    {
        private GBitOrder _bitOrder;

        public RawG726Frame()
        {
        }

        public RawG726Frame(IReferencedBytes refBytes, int bitrate, GBitOrder bitorder, int samplesrate)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = 16;
            Channels = 1;
            Bitrate = bitrate;
            BitOrder = bitorder;
        }

        /// <summary>
        /// Same as the first constructor, but with SamplesPerSecond fixed at 8000.
        /// </summary>
        public RawG726Frame(IReferencedBytes refBytes, int bitrate, GBitOrder bitorder)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = 8000;
            BitsPerSample = 16;
            Channels = 1;
            Bitrate = bitrate;
            BitOrder = bitorder;
        }

        public GBitOrder BitOrder
        {
            get
            {
                return _bitOrder;
            }
            set
            {
                _bitOrder = value;
            }
        }

        /// <summary>
        /// Constant 60, no matter what bitrate a frame stores.
        /// </summary>
        public static int Granularity()
        {
            return 60;
        }
    }
}
