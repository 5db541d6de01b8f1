/*
 * Base for encoded audio frames that holds the stream layout and derives the payload size and
 * duration from it.
 */
using FrameDecoding;

namespace Gardalor.Sound
{
    public abstract class SoundFrame : FrameDecoderCore
    {
        protected int samplesRate;
        protected int bitsPerSample;
        protected int channels;
        protected int bitrate;
        /// <summary>
        /// The byte length of the undecoded data, or 0 when that data is null.
        /// </summary>
        public int PortionLength;

        /// <summary>
        /// Leaves the rate, bit depth, channel count and bitrate at 0, so anything derived from
        /// them gives 0 or a divide by zero.
        /// </summary>
        public SoundFrame (BufferContracts.UndecodedData undecodedData)
            : base (undecodedData)
        {
            if (undecodedData != null) {
                PortionLength = undecodedData.Length;
            }
        }

        public SoundFrame (BufferContracts.UndecodedData undecodedData, int rate, int bits, int channels, int bitrate)
            : base (undecodedData)
        {
            samplesRate = rate;
            bitsPerSample = bits;
            this.channels = channels;
            this.bitrate = bitrate;
            if (undecodedData != null) {
                PortionLength = undecodedData.Length;
            }
        }

        public int BitsPerSample
        {
            get { return bitsPerSample; }
        }

        public int SamplesPerSecond
        {
            get { return samplesRate; }
        }

        public int Channels
        {
            get { return channels; }
        }

        public int Bitrate
        {
            get { return bitrate; }
        }

        /// <summary>
        /// A new WaveFormat is built on every read.
        /// </summary>
        public WaveFormat Format
        {
            get { return new WaveFormat (samplesRate, bitsPerSample, channels); }
        }

        public override FrameTypes FrameType
        {
            get { return FrameTypes.Sound; }
        }

        /// <summary>
        /// Returns 0 when nothing has been decoded. Otherwise it divides the decoded byte count by
        /// the bytes per second: 320 bytes at 8000 Hz, 1 channel, 16 bits gives 320*1000/16000 = 20
        /// ms.
        /// </summary>
        public double LengthMs ()
        {
            if (GetDecodedData () == null) {
                return 0.0;
            }
            return ((byte []) GetDecodedData ()).Length * 1000.0 / (samplesRate * channels * bitsPerSample / 8.0);
        }
    }
}
