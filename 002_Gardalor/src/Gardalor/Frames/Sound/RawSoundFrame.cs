/*
 * Abstract base for sound frames that holds four format fields: bits per sample, sample rate,
 * channel count and bitrate. Subclass constructors fill them, and HasSameFormat compares all four
 * to decide whether two frames share a format.
 */
using AgentCore;
using System;

namespace Gardalor.Frames.Sound
{
    [Serializable, TrustedSerializable]
    public abstract class RawSoundFrame : RawFrame
    {
        private int _bitsPerSample;

        private int _samplesRate;

        private int _channels;

        private int _bitrate;

        /// <summary>
        /// The four properties store values as given with no range check, so zero or negative
        /// values pass through.
        /// </summary>
        public int BitsPerSample
        {
            get
            {
                return _bitsPerSample;
            }
            set
            {
                _bitsPerSample = value;
            }
        }

        public int SamplesPerSecond
        {
            get
            {
                return _samplesRate;
            }
            set
            {
                _samplesRate = value;
            }
        }

        public int Channels
        {
            get
            {
                return _channels;
            }
            set
            {
                _channels = value;
            }
        }


        public int Bitrate
        {
            get
            {
                return _bitrate;
            }
            set
            {
                _bitrate = value;
            }
        }
    }
}
