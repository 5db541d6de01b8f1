/*
 * Sound frame whose format, including bit order, comes entirely from the caller.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public class RawIMAFrame : RawSoundFrame
    {
        private GBitOrder _bitOrder;

        public RawIMAFrame()
        {
        }

        /// <summary>
        /// Bitrate is never assigned here, so it stays 0, and HasSameFormat compares that value
        /// too.
        /// </summary>
        public RawIMAFrame(IReferencedBytes refBytes, int samplesrate, int bitspersample, int channels, GBitOrder bitorder)
        {
            UndecodedRefData = refBytes;
            SamplesPerSecond = samplesrate;
            BitsPerSample = bitspersample;
            Channels = channels;
            BitOrder = bitorder;
        }

        /// <summary>
        /// Plain backing-field property that the parameterless constructor leaves at the enum's
        /// default value.
        /// </summary>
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
    }
}
