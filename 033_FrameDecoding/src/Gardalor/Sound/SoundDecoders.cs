using System;
using System.Runtime.InteropServices;
using BufferContracts;
using FrameDecoding;
using Gardalor.Decoders.PlatformInvoke;
using Gardalor.Frames.Sound;

namespace Gardalor.Sound
{
    /// <summary>Base of the sound decoders the factory creates: decoded sound is 16-bit PCM bytes.</summary>
    public abstract class SoundDecoder : DecoderBase
    {
        /// <summary>The sound format this decoder decodes.</summary>
        public abstract FrameEncodingFormats EncodingFormat { get; }

        public abstract void Initialize();
    }

    /// <summary>PCM needs no decoding (PCMFrame copies its bytes itself).</summary>
    public class PCMDecoder : SoundDecoder
    {
        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.PCM;

        public override void Initialize()
        {
        }
    }

    public class GFormat
    {
        public GFormat(int samplesRate, int bitrate, GBitOrder bitOrder = GBitOrder.LittleEndian)
        {
            SamplesRate = samplesRate;
            Bitrate = bitrate;
            BitOrder = bitOrder;
        }

        public int SamplesRate { get; }
        public int Bitrate { get; }
        public GBitOrder BitOrder { get; }

        public static bool IsEqualParameters(GFormat a, GFormat b)
        {
            return a != null && b != null && a.SamplesRate == b.SamplesRate && a.Bitrate == b.Bitrate && a.BitOrder == b.BitOrder;
        }
    }

    /// <summary>The G.7xx speech decoders: the work is done by the speech codec library (ippSpeechDecoder).</summary>
    public abstract class GStandartDecoder : SoundDecoder, IDisposable
    {
        private readonly GStandart standart;
        private nint decoder;

        protected GStandartDecoder(GStandart standart, GFormat format)
        {
            this.standart = standart;
            Format = format;
        }

        public GFormat Format { get; }

        public override FrameEncodingFormats EncodingFormat
        {
            get
            {
                switch (standart)
                {
                    case GStandart.G711A: return FrameEncodingFormats.G711A;
                    case GStandart.G711U: return FrameEncodingFormats.G711U;
                    case GStandart.G7221: return FrameEncodingFormats.G7221;
                    case GStandart.G726: return FrameEncodingFormats.G726;
                    case GStandart.G729A: return FrameEncodingFormats.G729A;
                    default: return FrameEncodingFormats.GSMAMR;
                }
            }
        }

        public override bool NeedLock => true;

        public override void Initialize()
        {
            decoder = SpeechDecoderNative.DecoderInit(standart, Format.SamplesRate, 1, Format.BitOrder);
            if (decoder == 0)
                throw new InvalidOperationException("The " + standart + " decoder cannot be created.");
        }

        public bool Decode(UndecodedData source, out object decoded)
        {
            decoded = null;
            byte[] input = source.ToArray();
            GCHandle pin = GCHandle.Alloc(input, GCHandleType.Pinned);
            try
            {
                if (SpeechDecoderNative.DecoderGetframe(decoder, pin.AddrOfPinnedObject(), input.Length, out nint buffer, out int size) != 0)
                    return false;
                var samples = new byte[size];
                if (size > 0)
                    Marshal.Copy(buffer, samples, 0, size);
                decoded = samples;
                return true;
            }
            finally
            {
                pin.Free();
            }
        }

        public override void FreeUnmanaged()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (decoder != 0)
                SpeechDecoderNative.DecoderFinalize(decoder);
            decoder = 0;
        }
    }

    public class G711ADecoder : GStandartDecoder
    {
        public G711ADecoder(GFormat format) : base(GStandart.G711A, format) { }
    }

    public class G711UDecoder : GStandartDecoder
    {
        public G711UDecoder(GFormat format) : base(GStandart.G711U, format) { }
    }

    public class G7221Decoder : GStandartDecoder
    {
        public G7221Decoder(GFormat format) : base(GStandart.G7221, format) { }
    }

    public class G726Decoder : GStandartDecoder
    {
        public G726Decoder(GFormat format) : base(GStandart.G726, format) { }
    }

    public class G729ADecoder : GStandartDecoder
    {
        public G729ADecoder(GFormat format) : base(GStandart.G729A, format) { }
    }

    public class GSMAMRDecoder : GStandartDecoder
    {
        public GSMAMRDecoder(GFormat format) : base(GStandart.GSMAMR, format) { }
    }

    public class IMAFormat
    {
        public IMAFormat(int channels, GBitOrder bitOrder)
        {
            Channels = channels;
            BitOrder = bitOrder;
        }

        public int Channels { get; }
        public GBitOrder BitOrder { get; }

        public static bool IsEqualParameters(IMAFormat a, IMAFormat b)
        {
            return a != null && b != null && a.Channels == b.Channels && a.BitOrder == b.BitOrder;
        }
    }

    /// <summary>IMA ADPCM blocks (4 bits a sample, as IMAEncoder writes them) to 16-bit PCM.</summary>
    public class IMADecoder : SoundDecoder
    {
        private static readonly int[] IndexTable = { -1, -1, -1, -1, 2, 4, 6, 8, -1, -1, -1, -1, 2, 4, 6, 8 };
        private static readonly int[] StepTable = {
            7, 8, 9, 10, 11, 12, 13, 14, 16, 17, 19, 21, 23, 25, 28, 31, 34, 37, 41, 45, 50, 55, 60, 66, 73, 80, 88, 97, 107, 118, 130, 143,
            157, 173, 190, 209, 230, 253, 279, 307, 337, 371, 408, 449, 494, 544, 598, 658, 724, 796, 876, 963, 1060, 1166, 1282, 1411, 1552,
            1707, 1878, 2066, 2272, 2499, 2749, 3024, 3327, 3660, 4026, 4428, 4871, 5358, 5894, 6484, 7132, 7845, 8630, 9493, 10442, 11487,
            12635, 13899, 15289, 16818, 18500, 20350, 22385, 24623, 27086, 29794, 32767 };
        private int predicted;
        private int index;

        public IMADecoder(IMAFormat format)
        {
            Format = format;
        }

        public IMAFormat Format { get; }

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.IMA;

        public override void Initialize()
        {
            predicted = 0;
            index = 0;
        }

        /// <summary>A block: a 4-byte header (first predicted sample, little-endian; step index; a spare byte), then two codes a byte.</summary>
        public bool Decode(UndecodedData source, out object decoded)
        {
            decoded = null;
            byte[] input = source.ToArray();
            if (input.Length < 4)
                return false;
            predicted = (short)(input[0] | input[1] << 8);
            index = Math.Min((int)input[2], StepTable.Length - 1);
            int codes = (input.Length - 4) * 2;
            var samples = new byte[codes * 2];
            for (int i = 0; i < codes; i++)
            {
                int b = input[4 + i / 2];
                bool first = (i & 1) == 0;
                int code = Format.BitOrder == GBitOrder.BigEndian ? (first ? b >> 4 : b & 15) : (first ? b & 15 : b >> 4);
                int step = StepTable[index];
                int diff = step >> 3;
                if ((code & 4) != 0) diff += step;
                if ((code & 2) != 0) diff += step >> 1;
                if ((code & 1) != 0) diff += step >> 2;
                predicted += (code & 8) != 0 ? -diff : diff;
                predicted = Math.Max(short.MinValue, Math.Min(short.MaxValue, predicted));
                index = Math.Max(0, Math.Min(StepTable.Length - 1, index + IndexTable[code]));
                samples[2 * i] = (byte)predicted;
                samples[2 * i + 1] = (byte)(predicted >> 8);
            }
            decoded = samples;
            return true;
        }
    }

    public class MSADPCMFormat
    {
        public MSADPCMFormat(int samplesRate, int channels)
        {
            SamplesRate = samplesRate;
            Channels = channels;
        }

        public int SamplesRate { get; }
        public int Channels { get; }

        public static bool IsEqualParameters(MSADPCMFormat a, MSADPCMFormat b)
        {
            return a != null && b != null && a.SamplesRate == b.SamplesRate && a.Channels == b.Channels;
        }
    }

    /// <summary>Microsoft ADPCM blocks (mono or stereo, standard coefficients) to 16-bit PCM.</summary>
    public class MSADPCMDecoder : SoundDecoder
    {
        private static readonly int[] Adapt = { 230, 230, 230, 230, 307, 409, 512, 614, 768, 614, 512, 409, 307, 230, 230, 230 };
        private static readonly int[] Coef1 = { 256, 512, 0, 192, 240, 460, 392 };
        private static readonly int[] Coef2 = { 0, -256, 0, 64, 0, -208, -232 };

        public MSADPCMDecoder(MSADPCMFormat format)
        {
            Format = format;
        }

        public MSADPCMFormat Format { get; }

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MSADPCM;

        public override void Initialize()
        {
        }

        public bool Decode(int samplesRate, int channels, UndecodedData source, out object decoded)
        {
            decoded = null;
            byte[] b = source.ToArray();
            channels = Math.Max(1, Math.Min(2, channels));
            int header = 7 * channels;
            if (b.Length < header)
                return false;
            var predictor = new int[channels];
            var delta = new int[channels];
            var s1 = new int[channels];
            var s2 = new int[channels];
            int p = 0;
            for (int c = 0; c < channels; c++) predictor[c] = Math.Min((int)b[p++], 6);
            for (int c = 0; c < channels; c++, p += 2) delta[c] = (short)(b[p] | b[p + 1] << 8);
            for (int c = 0; c < channels; c++, p += 2) s1[c] = (short)(b[p] | b[p + 1] << 8);
            for (int c = 0; c < channels; c++, p += 2) s2[c] = (short)(b[p] | b[p + 1] << 8);
            var output = new System.IO.MemoryStream();
            Action<int> write = v => { output.WriteByte((byte)v); output.WriteByte((byte)(v >> 8)); };
            for (int c = 0; c < channels; c++) write(s2[c]);
            for (int c = 0; c < channels; c++) write(s1[c]);
            for (int n = 0; p < b.Length; n++)
            {
                int c = channels == 2 ? n & 1 : 0;
                int nibble = (n & 1) == 0 ? b[p] >> 4 : b[p++] & 15;
                int signed = nibble >= 8 ? nibble - 16 : nibble;
                int pred = (s1[c] * Coef1[predictor[c]] + s2[c] * Coef2[predictor[c]]) / 256 + signed * delta[c];
                pred = Math.Max(short.MinValue, Math.Min(short.MaxValue, pred));
                s2[c] = s1[c];
                s1[c] = pred;
                delta[c] = Math.Max(16, Adapt[nibble] * delta[c] / 256);
                write(pred);
            }
            decoded = output.ToArray();
            return true;
        }
    }

    /// <summary>MPEG audio (layer 3): the work is done by the MP3 decoder library (ippMP3Decoder).</summary>
    public class MPEGAudioDecoder : SoundDecoder, IDisposable
    {
        private nint decoder;

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MPEGAudio;

        public override bool NeedLock => true;

        public override void Initialize()
        {
            decoder = Mp3DecoderNative.DecoderInit();
        }

        public bool Decode(UndecodedData source, out object decoded, out int samplesRate, out int bitsPerSample, out int channels)
        {
            decoded = null;
            bitsPerSample = 16;
            byte[] input = source.ToArray();
            GCHandle pin = GCHandle.Alloc(input, GCHandleType.Pinned);
            try
            {
                if (Mp3DecoderNative.DecoderGetframe(decoder, pin.AddrOfPinnedObject(), input.Length, out nint buffer, out int size, out samplesRate, out channels, out int count) != 0)
                    return false;
                var samples = new byte[size];
                if (size > 0)
                    Marshal.Copy(buffer, samples, 0, size);
                decoded = samples;
                return true;
            }
            finally
            {
                pin.Free();
            }
        }

        public override void FreeUnmanaged() => Dispose();

        public void Dispose()
        {
            if (decoder != 0)
                Mp3DecoderNative.DecoderFinalize(decoder);
            decoder = 0;
        }
    }

    /// <summary>The AAC stream parameters, as the AAC decoder library takes them.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AACFormat
    {
        public AACProfile profile;
        public int bitrate;
        public int bitspersample;
        public int samplerate;
        public int channels;

        public AACFormat()
        {
        }

        public AACFormat(AACProfile profile, int bitrate, int bitsPerSample, int sampleRate, int channels)
        {
            this.profile = profile;
            this.bitrate = bitrate;
            bitspersample = bitsPerSample;
            samplerate = sampleRate;
            this.channels = channels;
        }

        public static bool IsEqualParameters(AACFormat a, AACFormat b)
        {
            return a != null && b != null && a.profile == b.profile && a.bitrate == b.bitrate && a.bitspersample == b.bitspersample
                   && a.samplerate == b.samplerate && a.channels == b.channels;
        }
    }

    /// <summary>The RTP AAC (RFC 3640) header field sizes from the SDP.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AACSDPFields
    {
        public int sizeLength;
        public int indexLength;
        public int indexDeltaLength;
    }

    /// <summary>AAC: the work is done by the AAC decoder library (ippAACDecoder).</summary>
    public class AACDecoder : SoundDecoder, IDisposable
    {
        private static readonly int[] Rates = { 96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000, 7350 };
        private nint decoder;

        public AACDecoder(AACFormat format)
        {
            Format = format;
        }

        public AACFormat Format { get; }

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.AAC;

        public override bool NeedLock => true;

        public override void Initialize()
        {
            decoder = AacDecoderNative.DecoderInit(Format);
        }

        /// <summary>Reads the AudioSpecificConfig (object type, rate index, channels) into the format; 16 bits a sample.</summary>
        public static void ConfigToAACFormat(AACFormat format, int config)
        {
            format.profile = (AACProfile)((config >> 11) & 31);
            int rate = (config >> 7) & 15;
            format.samplerate = rate < Rates.Length ? Rates[rate] : 0;
            format.channels = (config >> 3) & 15;
            format.bitspersample = 16;
        }

        /// <summary>The access units of an RTP AAC payload (RFC 3640: AU-headers-length, AU headers, then the units).</summary>
        public static bool ParseRTPFrame(Gardalor.Common.IPixelBuffer payload, out UndecodedData data, AACSDPFields fields)
        {
            data = null;
            byte[] b = payload?.GetPixels();
            int headerBits = fields.sizeLength + fields.indexLength;
            if (b == null || b.Length < 2 || headerBits <= 0)
                return false;
            int headersBits = b[0] << 8 | b[1];
            int start = 2 + (headersBits + 7) / 8;
            if (start > b.Length)
                return false;
            int total = 0;
            for (int bit = 0; bit + headerBits <= headersBits; bit += headerBits)
            {
                int size = 0;
                for (int i = 0; i < fields.sizeLength; i++)
                    size = size << 1 | (b[2 + (bit + i) / 8] >> (7 - (bit + i) % 8) & 1);
                total += size;
            }
            if (start + total > b.Length)
                return false;
            var units = new byte[total];
            Buffer.BlockCopy(b, start, units, 0, total);
            data = new UndecodedData(units);
            return true;
        }

        public bool Decode(UndecodedData source, out object decoded)
        {
            decoded = null;
            byte[] input = source.ToArray();
            GCHandle pin = GCHandle.Alloc(input, GCHandleType.Pinned);
            try
            {
                if (AacDecoderNative.DecoderGetframe(decoder, pin.AddrOfPinnedObject(), input.Length, out nint buffer, out int size) != 0)
                    return false;
                var samples = new byte[size];
                if (size > 0)
                    Marshal.Copy(buffer, samples, 0, size);
                decoded = samples;
                return true;
            }
            finally
            {
                pin.Free();
            }
        }

        public override void FreeUnmanaged() => Dispose();

        public void Dispose()
        {
            if (decoder != 0)
                AacDecoderNative.DecoderFinalize(decoder);
            decoder = 0;
        }
    }
}
