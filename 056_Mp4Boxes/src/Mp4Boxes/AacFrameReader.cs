/*
 * Turns a packet of AAC audio, prefixed by a bit-counted header section giving each frame's size
 * and index, into a list of RawAACFrame objects. ApplyConfiguration must run first: it decodes the
 * hex audio-specific config into audioConfig and sets the three header field widths that
 * ParseFrames depends on. ParseFrames reads every header with the shared bitReader, orders frames
 * by index, strips an ADTS header found at a frame's start, and tags each frame with the current
 * audioConfig. Because ADTS headers overwrite audioConfig, their values carry over into later
 * frames and later calls.
 */
using System;
using System.Collections.Generic;
using Gardalor.Frames.Sound;

namespace Mp4Boxes
{
    public class AacFrameReader
    {
        private readonly ArchiveReadContext.BufferPool bufferPool;

        public AacFrameReader(ArchiveReadContext.BufferPool bufferPool)
        {
            this.bufferPool = bufferPool;
        }

        /// <summary>
        /// The widths of the size, first-index and later-index header fields are taken from the
        /// config's SampleRate, Channels and Bitrate values. Until this runs, all three are zero
        /// and ParseFrames returns no frames.
        /// </summary>
        public void ApplyConfiguration(AacAudioConfig config)
        {
            this.audioConfig = ParseAudioSpecificConfig(config.ConfigString, this.bitReader);
            this.audioConfig.FrameLength = config.FrameLength;
            this.sizeLength = config.SampleRate;
            this.indexLength = config.Channels;
            this.indexDeltaLength = config.Bitrate;
        }

        /// <summary>
        /// Expects the span to start with a big-endian 16-bit count of header bits, then the
        /// headers padded to whole bytes, then the frame payloads back to back. Returns an empty
        /// list when the span is too short for that layout or declares no frames.
        /// </summary>
        public List<RawAACFrame> ParseFrames(byte[] data, int offset, int length)
        {
            List<RawAACFrame> frames = new List<RawAACFrame>();

            if (length <= 2)
            {
                return frames;
            }

            // Example: bytes 0x00 0x20 give headersLength 32 bits and headersBytes 4, so payloads
            // begin at offset + 6.
            int headersLength = (data[offset] << 8) | data[offset + 1];
            int headersBytes = (headersLength + 7) / 8;
            int dataStart = offset + 2 + headersBytes;
            int dataEnd = offset + length;

            if (headersBytes > length - 2)
            {
                return frames;
            }

            int frameCount = 0;
            // The first header takes sizeLength + indexLength bits and each later one takes
            // sizeLength + indexDeltaLength. With widths 13, 3, 3 and 32 header bits,
            // remainingBits is 16 and frameCount is 1 + 16 / 16 = 2. Leftover bits too few for a
            // whole header are dropped by the integer division.
            int remainingBits = headersLength - (this.sizeLength + this.indexLength);

            if (remainingBits >= 0 && (this.sizeLength + this.indexLength) > 0)
            {
                frameCount = 1 + (remainingBits / (this.sizeLength + this.indexDeltaLength));
            }

            if (frameCount <= 0)
            {
                return frames;
            }

            // Header reading starts just past the two length bytes, reading the size field and
            // then the index field for each frame.
            bitReader.Buffer = data;
            bitReader.ByteOffset = offset + 2;
            bitReader.BufferLength = length;
            bitReader.BitPosition = 0;
            FrameLocation[] locations = new FrameLocation[frameCount];
            int i = 0;

            for (; i < frameCount; i++)
            {
                locations[i].Length = bitReader.ReadBits(this.sizeLength);

                // With a zero field width the index stays zero for the first frame and counts up
                // by one afterwards.
                int indexWidth = i == 0 ? this.indexLength : this.indexDeltaLength;
                if (indexWidth != 0)
                {
                    locations[i].Index = bitReader.ReadBits(indexWidth);
                }

                // Offsets follow header order: the first payload starts right after the padded
                // header bytes and each later one starts where the previous one ends. They are set
                // before sorting, so every location keeps its own offset.
                if (i == 0)
                {
                    locations[i].Offset = offset + 2 + headersBytes;
                }
                else
                {
                    int previous = i - 1;
                    locations[i].Offset = locations[previous].Offset + locations[previous].Length;
                    // Later indexes are deltas: a previous index of 4 and a delta of 0 give index
                    // 5.
                    locations[i].Index += locations[previous].Index + 1;
                }
            }

            if (frameCount > 1)
            {
                // Output order follows index, not position in the packet.
                Array.Sort(locations, (x, y) => x.Index - y.Index);
            }

            i = 0;

            for (; i < frameCount; i++)
            {
                int frameLength = locations[i].Length;
                int frameOffset = locations[i].Offset;
                int headerLength = 0;

                // A frame whose declared span falls outside the payload region is skipped and the
                // rest of the packet is still used. The long cast keeps a large length from
                // wrapping around and passing the dataEnd test.
                if (frameLength < 0 || frameOffset < dataStart || (long)frameOffset + frameLength > dataEnd)
                {
                    continue;
                }

                // At least 7 bytes must be present before the ADTS sync bytes are checked. A
                // header that turns out longer than the frame drops that frame.
                if (frameLength >= 7 && IsAdtsHeader(data, frameOffset))
                {
                    ReadAdtsHeader(data, frameOffset, out headerLength);

                    if (headerLength > frameLength)
                    {
                        continue;
                    }
                }

                // The payload passed to bufferPool.Copy excludes any ADTS header. Profile, rate
                // and channel count come from the most recent ADTS header, or from the applied
                // config if none has been seen.
                frames.Add(new RawAACFrame(bufferPool.Copy(data, frameOffset + headerLength, frameLength - headerLength),
                    this.audioConfig.Profile, this.audioConfig.SampleRate,
                    this.audioConfig.BitsPerSample, this.audioConfig.ChannelCount,
                    this.audioConfig.FrameLength));
            }

            return frames;
        }

        private bool IsAdtsHeader(byte[] data, int offset)
        {
            // Example: bytes 0xFF 0xF1 match, because the second byte's high nibble is 0xF and its
            // two layer bits are zero.
            return (data[offset] == 0xFF) && ((data[offset + 1] & 0xF0) == 0xF0) && (((data[offset + 1] & 0x6) >> 1) == 0);
        }

        /// <summary>
        /// This reuses the shared bitReader, which works only because ParseFrames finishes reading
        /// every frame header before its second loop. Besides returning the header size, it
        /// overwrites the profile, sample rate and channel count in audioConfig.
        /// </summary>
        private void ReadAdtsHeader(byte[] data, int offset, out int headerLength)
        {
            bitReader.Buffer = data;
            bitReader.ByteOffset = offset;
            bitReader.BufferLength = 7;
            bitReader.BitPosition = 0;
            bitReader.ReadBits(12); //syncword
            bitReader.ReadBits(1);
            bitReader.ReadBits(2); //layer
            int protectionAbsent = bitReader.ReadBits(1); //crc check
            // With no CRC the header is 7 bytes; a CRC adds 2 more.
            headerLength = protectionAbsent == 1 ? 7 : 9;
            int profile = bitReader.ReadBits(2) + 1;
            this.audioConfig.Profile = (AACProfile)profile;
            int index = bitReader.ReadBits(4);
            // Sample-rate indexes 13 to 15 map to 0 in SampleRates.
            this.audioConfig.SampleRate = SampleRates[index];
            bitReader.ReadBits(1);
            index = bitReader.ReadBits(3);
            this.audioConfig.ChannelCount = ChannelCounts[index];
        }

        internal struct AudioConfig
        {
            public AACProfile Profile;
            public int BitsPerSample;
            public int SampleRate;
            public int ChannelCount;
            public int FrameLength;
        }

        /// <summary>
        /// BitsPerSample is fixed at 16. FrameLength is left at zero for the caller to set, as
        /// ApplyConfiguration does. Profile is the object type read last, after any extension
        /// re-read.
        /// </summary>
        internal static AudioConfig ParseAudioSpecificConfig(string config, BitReader reader)
        {
            byte[] bytes = HexToBytes(config);
            reader.Buffer = bytes;
            reader.ByteOffset = 0;
            reader.BufferLength = bytes.Length;
            reader.BitPosition = 0;
            AudioSpecificConfig specificConfig = ReadAudioSpecificConfig(reader);

            return new AudioConfig()
            {
                ChannelCount = GetChannelCount(specificConfig),
                SampleRate = GetSampleRate(specificConfig),
                Profile = (AACProfile)specificConfig.AudioObjectType,
                BitsPerSample = 16,
            };
        }

        /// <summary>
        /// Each byte takes two characters, so an odd trailing character is ignored. A pair that is
        /// not hex makes Convert.ToByte throw FormatException.
        /// </summary>
        private static byte[] HexToBytes(string hex)
        {
            int count = hex.Length / 2;
            byte[] bytes = new byte[count];

            for (int i = 0; i < count; i++)
            {
                string pair = hex.Substring(i * 2, 2);
                bytes[i] = Convert.ToByte(pair, 16);
            }

            return bytes;
        }

        /// <summary>
        /// Indexed by the 4-bit channel config, or the 3-bit field in ADTS. Value 7 means 8
        /// channels, and 8 to 15 map to 0.
        /// </summary>
        private static readonly int[] ChannelCounts = new int[] {0, 1, 2, 3, 4, 5, 6, 8, 0, 0, 0, 0, 0, 0, 0, 0};

        private static readonly int[] SampleRates = new int[]
            {96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000, 7350, 0, 0, 0};

        private static int ReadAudioObjectType(BitReader reader)
        {
            int objectType = reader.ReadBits(5);

            // Escape value 31 means the real type follows as 6 bits plus 32.
            if (objectType == 31)
            {
                objectType = reader.ReadBits(6);
                objectType += 32;
            }

            return objectType;
        }

        private struct ElementData
        {
            public int SectionIndex;

            public int HasExtension;

            public int ExtensionValue;

            public int SpectrumIndex;

            public WindowInfo WindowInfo;
        }

        private struct WindowInfo
        {
            public int StepCount;

            public int Mode;

            public int Scale;
        }

        /// <summary>
        /// The three window fields are read only when the channel config is 0; otherwise they stay
        /// zero.
        /// </summary>
        private static ElementData ReadElementData(BitReader reader, int channelConfig)
        {
            ElementData element = new ElementData()
            {
                SectionIndex = reader.ReadBit(),
                HasExtension = reader.ReadBit()
            };

            if (element.HasExtension != 0)
            {
                element.ExtensionValue = reader.ReadBits(14);
            }

            element.SpectrumIndex = reader.ReadBit();

            if (channelConfig == 0)
            {
                element.WindowInfo.StepCount = reader.ReadBits(4);
                element.WindowInfo.Mode = reader.ReadBits(2);
                element.WindowInfo.Scale = reader.ReadBits(4);
            }

            return element;
        }

        private struct AudioSpecificConfig
        {
            public int ExtensionType;

            public int ExtensionFlag;

            public int AudioObjectType;

            public int SampleRateIndex;

            public int SampleRateValue;

            public int ChannelConfig;

            public int ExtensionObjectType;

            public int ExtensionSampleRateIndex;

            public int ExtensionSampleRate;

            public ElementData Element;
        }

        /// <summary>
        /// Reads the object type, the 4-bit sample rate index and the 4-bit channel config, in that
        /// order. ExtensionType and ExtensionFlag start at -1, so a value of 1 shows the extension
        /// branch ran.
        /// </summary>
        private static AudioSpecificConfig ReadAudioSpecificConfig(BitReader reader)
        {
            AudioSpecificConfig config = new AudioSpecificConfig()
            {
                ChannelConfig = 0,
                SampleRateValue = 0,
                AudioObjectType = ReadAudioObjectType(reader),
                SampleRateIndex = reader.ReadBits(4)
            };

            // Index 15 means the rate follows as an explicit 24-bit value.
            if (15 == config.SampleRateIndex)
            {
                config.SampleRateValue = reader.ReadBits(24);
            }

            config.ChannelConfig = reader.ReadBits(4);
            config.ExtensionType = -1;
            config.ExtensionFlag = -1;
            config.ExtensionObjectType = 0;
            config.ExtensionSampleRate = 0;
            config.ExtensionSampleRateIndex = 0;

            // Object types 5 and 29 are followed by an extension sample rate and then the
            // underlying object type, which replaces AudioObjectType. Type 29 also sets
            // ExtensionFlag.
            if (config.AudioObjectType == 5 || config.AudioObjectType == 29)
            {
                config.ExtensionObjectType = 5;
                config.ExtensionType = 1;

                if (config.AudioObjectType == 29)
                {
                    config.ExtensionFlag = 1;
                }

                config.ExtensionSampleRateIndex = reader.ReadBits(4);

                if (config.ExtensionSampleRateIndex == 15)
                {
                    config.ExtensionSampleRate = reader.ReadBits(24);
                }

                config.AudioObjectType = ReadAudioObjectType(reader);
            }

            // Element fields are read only for these object types; for any other type Element
            // keeps its default values.
            switch (config.AudioObjectType)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
                case 7:
                case 22:
                    config.Element = ReadElementData(reader, config.ChannelConfig);
                    break;
            }

            return config;
        }

        /// <summary>
        /// Configs 1 to 6 give that many channels. Config 0 and configs 8 to 15 give 0.
        /// </summary>
        private static int GetChannelCount(AudioSpecificConfig config)
        {
            int channels;

            switch (config.ChannelConfig)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    channels = config.ChannelConfig;
                    break;
                case 7:
                    channels = 8;
                    break;
                default:
                    channels = 0;
                    break;
            }

            return channels;
        }

        /// <summary>
        /// Example: index 3 gives 48000, while index 15 returns the explicit 24-bit value.
        /// </summary>
        private static int GetSampleRate(AudioSpecificConfig config)
        {
            int sampleRate = config.SampleRateValue;
            int index = config.SampleRateIndex;

            if (15 != index)
            {
                return SampleRates[index];
            }
            else
            {
                return sampleRate;
            }
        }

        private struct FrameLocation
        {
            public int Length;

            public int Index;

            public int Offset;
        }

        /// <summary>
        /// A single reader is shared by ApplyConfiguration, ParseFrames and ReadAdtsHeader.
        /// Concurrent calls on one instance would interleave its buffer and position.
        /// </summary>
        private readonly BitReader bitReader = new BitReader(new PassThroughContext());
        private int sizeLength;
        private int indexLength;
        private int indexDeltaLength;
        private AudioConfig audioConfig;
    }
}
