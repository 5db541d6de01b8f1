/*
 * Parses audio sample entries and derives the MPEG-4 audio object type from their decoder
 * configuration. UnknownSampleEntry reads five fixed-width fields straight from the stream in its
 * constructor. AudioSampleEntry finds its esds box once, at construction, and caches it.
 * GetAudioObjectType then walks the cached esds box down to the ES descriptor, the decoder config
 * and the decoder-specific bytes, returning Null whenever a link is missing. MpegAudioSampleEntry
 * only fixes the box type to Mp4aType.
 */
using System;
using System.Web;
using Basic.NetCore.Debian;
using Basic.Parsing.ContentLevel.Mp4Parser;

namespace Mp4Boxes
{
    public class UnknownSampleEntry : FullBox
    {
        /// <summary>
        /// Reads the fields in stream order: channel count (16 bits), sample size (16), compression
        /// id (32), sample rate (32), version (32); reordering the reads would shift every later
        /// field.
        /// </summary>
        public UnknownSampleEntry(uint size, BoxStream stream) : base(size, BoxTypes.HmhdType, 0, stream)
        {
            this.SetChannelCount(stream.ReadUInt16());
            this.SetSampleSize(stream.ReadUInt16());
            this.SetCompressionId(stream.ReadUInt32());
            this.SetSampleRate(stream.ReadUInt32());
            this.SetVersion(stream.ReadUInt32());
        }

        public uint GetSampleRate()
        {
            return this.sampleRate;
        }

        public void SetSampleRate(uint value)
        {
            this.sampleRate = value;
        }

        public ushort GetSampleSize()
        {
            return this.sampleSize;
        }

        public void SetSampleSize(ushort value)
        {
            this.sampleSize = value;
        }

        public uint GetCompressionId()
        {
            return this.compressionId;
        }

        public void SetCompressionId(uint value)
        {
            this.compressionId = value;
        }

        public ushort GetChannelCount()
        {
            return this.channelCount;
        }

        public void SetChannelCount(ushort value)
        {
            this.channelCount = value;
        }

        public uint GetVersion()
        {
            return this.version;
        }

        public void SetVersion(uint value)
        {
            this.version = value;
        }

        private uint sampleRate;
        private ushort sampleSize;
        private uint compressionId;
        private ushort channelCount;
        private uint version;
    }

    public class AudioSampleEntry : SampleDescriptionAtom
    {
        public AudioSampleEntry(uint size, uint type, BoxStream stream, BoxParser parent) : base(size, type, stream, parent)
        {
            // A direct esds child is tried first; GetChild may leave the field null.
            SetEsdsBox(GetChild<EsdsBox>(BoxTypes.EsdsType));
            // When there is no direct esds child and Version() is above zero, the nested path
            // wave/esds is searched instead.
            if (GetEsdsBox() == null && Version() > 0)
            {
                SetEsdsBox(FindChild<EsdsBox>("wave/esds"));
            }
        }

        public EsdsBox GetEsdsBox()
        {
            return esdsBox;
        }

        private void SetEsdsBox(EsdsBox value)
        {
            esdsBox = value;
        }

        /// <summary>
        /// Returns Null when there is no esds, no ES descriptor, no decoder config, an object type
        /// other than MPEG4_AUDIO, or empty decoder-specific data.
        /// </summary>
        public Mp4Mpeg4AudioObjectType GetAudioObjectType()
        {
            EsDescriptor esDescriptor = GetEsdsBox()?.GetEsDescriptor();
            if (esDescriptor == null)
            {
                return Mp4Mpeg4AudioObjectType.Null;
            }

            DecoderConfigDescriptor decoderConfig = esDescriptor.GetDecoderConfig();
            if (decoderConfig == null || decoderConfig.GetObjectType() != Mp4ObjectTypeIndication.MPEG4_AUDIO)
            {
                return Mp4Mpeg4AudioObjectType.Null;
            }

            DecoderSpecificInfo specificInfo = decoderConfig.GetDecoderSpecificInfo();
            byte[] config = specificInfo?.GetData();
            if (config == null || config.Length < 1)
            {
                return Mp4Mpeg4AudioObjectType.Null;
            }

            // The top five bits of the first byte hold the object type, so 0x12 (0001 0010)
            // shifted right by 3 gives 2.
            byte objectType = (byte)(config[0] >> 3);
            // Value 31 is an escape: the real type is six more bits plus 32, spread over the low 3
            // bits of byte 0 and the top 3 bits of byte 1.
            if (objectType == 31)
            {
                if (config.Length < 2)
                {
                    return Mp4Mpeg4AudioObjectType.Null;
                }

                // Example: 0xF9 then 0x40 gives (1 << 3) | (0x40 >> 5) = 8 | 2 = 10, then 32 + 10
                // = 42.
                objectType = (byte)(32 + (((config[0] & 0x07) << 3) | ((config[1] & 0xE0) >> 5)));
            }

            return (Mp4Mpeg4AudioObjectType)objectType;
        }

        private EsdsBox esdsBox;
    }

    public class MpegAudioSampleEntry : AudioSampleEntry
    {
        public MpegAudioSampleEntry(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.Mp4aType, stream, parent)
        {
        }
    }
}
