using System;
using System.Collections.Generic;
using Gardalor.Common;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices.OutputSoundCodecs;

namespace Gardalor.Sound
{
    /// <summary>Compresses PCM frames for sending sound to a device.</summary>
    public abstract class SoundEncoder : IDisposable
    {
        public abstract RawSoundFrame[] Encode(RawPCMFrame pcmFrame);

        /// <summary>Length in milliseconds of one output portion; 0 when frames are encoded one by one.</summary>
        public abstract int GetPortionLengthMs();

        public virtual void Dispose()
        {
        }
    }

    /// <summary>Creates the encoder for an outgoing sound codec.</summary>
    public interface ISoundEncoderFabric
    {
        SoundEncoder CreateFrom(OutputSoundCodec outputSoundCodec);
    }

    /// <summary>
    /// Cuts a byte stream into blocks of one size: each call appends its data to what was left over
    /// and returns the whole blocks now available (null while less than a block is buffered).
    /// </summary>
    public class BlocksReader
    {
        private readonly int blockSize;
        private readonly List<byte> pending = new List<byte>();

        public BlocksReader(int blockSize)
        {
            if (blockSize <= 0) {
                throw new ArgumentOutOfRangeException(nameof(blockSize));
            }
            this.blockSize = blockSize;
        }

        public byte[][] ProcessDataBlockByBlock(byte[] data)
        {
            pending.AddRange(data);
            int count = pending.Count / blockSize;
            if (count == 0) {
                return null;
            }
            var blocks = new byte[count][];
            for (int i = 0; i < count; i++) {
                blocks[i] = pending.GetRange(i * blockSize, blockSize).ToArray();
            }
            pending.RemoveRange(0, count * blockSize);
            return blocks;
        }

        /// <summary>ProcessData of count bytes of data from offset on.</summary>
        public byte[] ProcessData(byte[] data, int offset, int count)
        {
            var part = new byte[count];
            Buffer.BlockCopy(data, offset, part, 0, count);
            return ProcessData(part);
        }

        /// <summary>All whole blocks now available as one array, or null while less than a block is buffered.</summary>
        public byte[] ProcessData(byte[] data)
        {
            byte[][] blocks = ProcessDataBlockByBlock(data);
            if (blocks == null) {
                return null;
            }
            var joined = new byte[blocks.Length * blockSize];
            for (int i = 0; i < blocks.Length; i++) {
                Buffer.BlockCopy(blocks[i], 0, joined, i * blockSize, blockSize);
            }
            return joined;
        }
    }

    /// <summary>
    /// Converts little-endian PCM between sample rates (linear interpolation), sample sizes (8/16 bit)
    /// and channel counts (mixing down to mono or copying mono out).
    /// </summary>
    public class SoundResampler
    {
        private int sourceRate, sourceBits, sourceChannels;

        public int DestSamplesRate { get; private set; }
        public int DestBitsPerSample { get; private set; }
        public int DestChannels { get; private set; }

        public void SetConversion(int sourceRate, int sourceBits, int sourceChannels, int destRate, int destBits, int destChannels)
        {
            this.sourceRate = sourceRate;
            this.sourceBits = sourceBits;
            this.sourceChannels = Math.Max(1, sourceChannels);
            DestSamplesRate = destRate;
            DestBitsPerSample = destBits;
            DestChannels = Math.Max(1, destChannels);
        }

        public void Convert(byte[] source, out byte[] dest)
        {
            if (sourceRate == DestSamplesRate && sourceBits == DestBitsPerSample && sourceChannels == DestChannels) {
                dest = (byte[]) source.Clone();
                return;
            }

            int sourceBytes = sourceBits / 8;
            int frames = source.Length / (sourceBytes * sourceChannels);
            var mono = new double[frames];
            for (int i = 0; i < frames; i++) {
                double sum = 0;
                for (int c = 0; c < sourceChannels; c++) {
                    sum += ReadSample(source, (i * sourceChannels + c) * sourceBytes, sourceBits);
                }
                mono[i] = sum / sourceChannels;
            }

            int destFrames = sourceRate == DestSamplesRate ? frames : (int) ((long) frames * DestSamplesRate / sourceRate);
            int destBytes = DestBitsPerSample / 8;
            dest = new byte[destFrames * destBytes * DestChannels];
            for (int i = 0; i < destFrames; i++) {
                double position = (double) i * sourceRate / DestSamplesRate;
                int index = (int) position;
                double next = index + 1 < frames ? mono[index + 1] : mono[Math.Min(index, frames - 1)];
                double value = mono[Math.Min(index, frames - 1)] + (next - mono[Math.Min(index, frames - 1)]) * (position - index);
                for (int c = 0; c < DestChannels; c++) {
                    WriteSample(dest, (i * DestChannels + c) * destBytes, DestBitsPerSample, value);
                }
            }
        }

        /// <summary>A sample scaled to the 16-bit range.</summary>
        private static double ReadSample(byte[] data, int offset, int bits)
        {
            return bits == 8 ? (data[offset] - 128) * 256.0 : (short) (data[offset] | (data[offset + 1] << 8));
        }

        private static void WriteSample(byte[] data, int offset, int bits, double value)
        {
            int sample = (int) Math.Round(Math.Max(short.MinValue, Math.Min(short.MaxValue, value)));
            if (bits == 8) {
                data[offset] = (byte) ((sample >> 8) + 128);
            }
            else {
                data[offset] = (byte) sample;
                data[offset + 1] = (byte) (sample >> 8);
            }
        }
    }
}

namespace Gardalor.Util
{
    /// <summary>Byte arrays as the frames' pixel buffers.</summary>
    public static class ArrayConverter
    {
        public static IPixelBuffer CreateWithoutCopy(byte[] data)
        {
            return new ArrayPixelBuffer(data);
        }

        public static byte[] ToArray(this IPixelBuffer buffer)
        {
            return (byte[]) buffer.GetPixels().Clone();
        }

        public static BufferContracts.UndecodedData ToUndecodedData(byte[] data)
        {
            return new BufferContracts.UndecodedData(data);
        }

        /// <summary>A frame's bytes as undecoded data (the buffer itself where it is such data).</summary>
        public static BufferContracts.UndecodedData ToUndecodedData(this IPixelBuffer buffer)
        {
            return buffer as BufferContracts.UndecodedData ?? new BufferContracts.UndecodedData(buffer.GetPixels());
        }

        /// <summary>Bytes that serve both as undecoded data and as a frame's pixel buffer.</summary>
        public static Contracts.ByteArrayData FromByteArray(byte[] data)
        {
            return data == null ? null : new Contracts.ByteArrayData(data);
        }

        /// <summary>The undecoded bytes as one array (a copy).</summary>
        public static byte[] ToPayload(BufferContracts.UndecodedData data)
        {
            return data.ToArray();
        }

        private sealed class ArrayPixelBuffer : IPixelBuffer
        {
            private readonly byte[] data;

            public ArrayPixelBuffer(byte[] data)
            {
                this.data = data ?? throw new ArgumentNullException(nameof(data));
            }

            public int GetWidth() => data.Length;
            public int GetHeight() => 1;
            public byte[] GetPixels() => data;
            public byte this[int index] { get => data[index]; set => data[index] = value; }
            public IPixelBuffer Clone() => new ArrayPixelBuffer((byte[]) data.Clone());

            public IPixelBuffer Crop(int offset, int length)
            {
                var part = new byte[length];
                Buffer.BlockCopy(data, offset, part, 0, length);
                return new ArrayPixelBuffer(part);
            }

            public IReferencedData CreateReferencedCopy() => this;

            public void Dispose()
            {
            }
        }
    }
}

namespace Gardalor.Sound
{
    /// <summary>The format of PCM samples: rate, bits per sample, channels.</summary>
    public class WaveFormat
    {
        public WaveFormat(int sampleRate, int bitsPerSample, int channels)
        {
            SampleRate = sampleRate;
            BitsPerSample = bitsPerSample;
            Channels = channels;
        }

        public int SampleRate { get; }
        public int BitsPerSample { get; }
        public int Channels { get; }
    }
}
