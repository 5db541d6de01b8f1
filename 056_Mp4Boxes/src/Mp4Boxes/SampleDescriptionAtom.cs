/*
 * Reads and writes a sample description whose layout depends on its version. After the base fields
 * comes a common 20-byte block. Version 1 adds 16 bytes, and version 2 adds 36 bytes plus
 * StructSize − 72 bytes of extra data. ReadBody picks the layout from the version it has just read
 * and zeroes the fields that version does not carry. WriteBody emits the same layout, and GetSize
 * must agree with both. ChannelCount and SampleRate return the version 2 fields when the version
 * is 2.
 */
using Basic.Exceptions;
using System;

namespace Mp4Boxes
{
    public class SampleDescriptionAtom : SampleEntryBase
    {
        /// <summary>
        /// The 16-bit count from the common block; version 2 also carries v2ChannelCount.
        /// </summary>
        private ushort channelCount;

        /// <summary>
        /// The 32-bit rate from the common block; version 2 entries keep their rate in v2SampleRate
        /// instead.
        /// </summary>
        private uint sampleRate;

        private ushort sampleSize;

        private ushort compressionId;

        private ushort revision;

        private uint samplesPerPacket;

        private uint bytesPerPacket;

        private uint bytesPerFrame;

        private uint bytesPerSample;

        private uint reservedA;

        private uint reservedB;

        private uint v2ChannelCount;

        /// <summary>
        /// Null unless a version 2 StructSize above 72 was read.
        /// </summary>
        private byte[] extraData;

        private uint v2BytesPerFrame;
        private uint v2FramesPerPacket;
        private uint v2SampleBits;
        private double v2SampleRate;

        private uint structSize;

        private uint extraFlags;

        private ushort version;

        private ushort packetSize;

        /// <summary>
        /// The length from the header, kept only so that ReadBody can bound StructSize.
        /// </summary>
        private uint boxLength;

        /// <summary>
        /// Constructor
        /// </summary>
        public SampleDescriptionAtom(uint message_length, uint message_type, BoxStream b, BoxParser factory)
            : base(message_length, message_type)
        {
            // This is set before ReadBody because the version 2 branch checks StructSize against
            // it.
            boxLength = message_length;
            ReadBody(b);

            // The children fill what remains of the box; for example, a length of 100 with
            // GetSize() returning 60 leaves 32 bytes.
            uint n = GetSize();
            ReadChildren(b, factory, message_length - 8 - n);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SampleDescriptionAtom(uint length, uint camera_id, ushort imageWidth, ushort imageHeight)
            : base(8, length)
        {
            // The version is set first because SetSampleRate stores into different fields for
            // version 2. With version 0, camera_id goes to sampleRate.
            SetVersion(0);

            SetRevision(0);
            SetExtraFlags(0);
            // Image height and width are stored in the channel count and packet size fields, so
            // they come back through ChannelCount() and PacketSize().
            SetChannelCount(imageHeight);
            SetPacketSize(imageWidth);
            SetSampleSize(0);
            SetCompressionId(0);


            SetSampleRate(camera_id);
            SetBytesPerSample(0);
            SetBytesPerPacket(0);
            SetSamplesPerPacket(0);
            SetBytesPerFrame(0);


            SetStructSize(0);
            SetV2SampleRate(0);
            SetV2ChannelCount(0);
            SetV2SampleBits(0);
            SetReservedA(0);
            SetV2BytesPerFrame(0);
            SetReservedB(0);
            SetV2FramesPerPacket(0);

            // Adds the 20-byte common block to the size the constructor was given.
            SetSize(((Atom)this).GetSize() + 20);
        }

        public override uint GetSize()
        {
            // Example: base 16 gives 36 for version 0, 52 for version 1, and 16 + 20 + 36 + 10 =
            // 82 for version 2 with 10 bytes of extra data.
            uint n = base.GetSize() + 20u; // 20 bytes
            switch (Version())
            {
                case 1:
                    return n + 16u; // Version 1
                case 2:
                    n += (uint)(36 + (ExtraData() == null ? 0 : (ExtraData().Length)));
                    break;
            }
            return n;
        }

        /// <summary>
        /// Reads the fixed fields and, for version 2, the variable-length extra data from the buffer
        /// </summary>
        public override void ReadBody(BoxStream a)
        {
            // The field order here must match WriteBody exactly, or written boxes will not read
            // back.
            base.ReadBody(a);

            SetVersion(a.ReadUInt16());   // version
            SetRevision(a.ReadUInt16());
            SetExtraFlags(a.ReadUInt32());

            SetChannelCount(a.ReadUInt16());
            SetPacketSize(a.ReadUInt16());
            SetSampleSize(a.ReadUInt16());
            SetCompressionId(a.ReadUInt16());

            // This writes the field directly because SetSampleRate would send the value to
            // V2SampleRate once the version is 2.
            sampleRate = a.ReadUInt32();

            if (Version() == 1)
            {
                SetBytesPerSample(a.ReadUInt32());
                SetBytesPerPacket(a.ReadUInt32());
                SetSamplesPerPacket(a.ReadUInt32());
                SetBytesPerFrame(a.ReadUInt32());
            }
            else if (Version() == 2)
            {
                SetStructSize(a.ReadUInt32());

                // The version 2 rate is a double, so it takes 8 of the 36 version 2 bytes.
                SetV2SampleRate(a.ReadDouble());
                SetV2ChannelCount(a.ReadUInt32());
                SetV2SampleBits(a.ReadUInt32());
                SetReservedA(a.ReadUInt32());
                SetV2BytesPerFrame(a.ReadUInt32());
                SetReservedB(a.ReadUInt32());
                SetV2FramesPerPacket(a.ReadUInt32());

                // с учетом того что 72 байта уже захвачены - надо проверить
                // равенство расчетов длины всех следующих за этим параметров
                if (StructSize() > 72) // Параметры переменной длинны
                {
                    // A zero box length skips this bound.
                    if (boxLength != 0 && StructSize() > boxLength)
                    {
                        throw new DataSizeOutOfRangeException("Sound description structure size (" + StructSize().ToString() + ") exceeds the box length (" + boxLength.ToString() + ").");
                    }

                    // StructSize counts the first 72 bytes already read; for example, a StructSize
                    // of 84 reads 12 bytes of extra data.
                    uint length = StructSize() - 72;
                    SetExtraData(new byte[length]);
                    a.ReadBytes(ExtraData(), (int)length);
                }

                // Version 2 clears the version 1 fields, so nothing from an earlier read remains.
                SetBytesPerFrame(0);
                SetSamplesPerPacket(0);
                SetBytesPerPacket(0);
                SetBytesPerSample(0);
            }
            else
            {
                // Any other version carries only the common block, so every optional field is
                // reset to zero.
                SetBytesPerSample(0);
                SetBytesPerPacket(0);
                SetSamplesPerPacket(0);
                SetBytesPerFrame(0);


                SetStructSize(0);
                SetV2SampleRate(0);
                SetV2ChannelCount(0);
                SetV2SampleBits(0);
                SetReservedA(0);
                SetV2BytesPerFrame(0);
                SetReservedB(0);
                SetV2FramesPerPacket(0);
            }
        }

        /// <summary>
        /// Writes the fields to the output buffer
        /// </summary>
        protected override void WriteBody(BoxStream a)
        {
            base.WriteBody(a);

            // The version is written first, and the readers use it to choose the layout that
            // follows.
            a.WriteUInt16(Version()); // version
            a.WriteUInt16(Revision());
            a.WriteUInt32(ExtraFlags());
            // The raw 16-bit field is written, not ChannelCount(), so a version 2 entry keeps its
            // own v2 count separately.
            a.WriteUInt16(channelCount);
            a.WriteUInt16(PacketSize());
            a.WriteUInt16(SampleSize());
            a.WriteUInt16(CompressionId());
            a.WriteUInt32(sampleRate);

            if (Version() == 1)
            {
                a.WriteUInt32(BytesPerSample());
                a.WriteUInt32(BytesPerPacket());
                a.WriteUInt32(SamplesPerPacket());
                a.WriteUInt32(BytesPerFrame());
            }
            else if (Version() == 2)
            {
                // StructSize is written as stored, not recomputed from the length of ExtraData.
                a.WriteUInt32(StructSize());
                a.WriteDouble(V2SampleRate());
                a.WriteUInt32(V2ChannelCount());
                a.WriteUInt32(V2SampleBits());
                a.WriteUInt32(ReservedA());

                a.WriteUInt32(V2BytesPerFrame());
                a.WriteUInt32(ReservedB());
                a.WriteUInt32(V2FramesPerPacket());

                // A null extra-data array writes nothing, which matches GetSize counting 0 for it.
                if (ExtraData() != null)
                {
                    a.WriteBytes(ExtraData(), ExtraData().Length);
                }
            }
        }

        /// <summary>
        /// Channel count; taken from the version 2 fields for version 2
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public ushort ChannelCount()
        {

            if (Version() == 2)
            {
                // The 32-bit v2 count is truncated to 16 bits; for example, 65537 becomes 1.
                return (ushort)(V2ChannelCount());
            }

            return channelCount;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetChannelCount(ushort a)
        {
            channelCount = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ushort SampleSize()
        {
            return sampleSize;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetSampleSize(ushort a)
        {
            sampleSize = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ushort CompressionId()
        {
            return compressionId;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetCompressionId(ushort a)
        {
            compressionId = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ushort Revision()
        {
            return revision;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetRevision(ushort a)
        {
            revision = a;
        }


        [System.Runtime.CompilerServices.SpecialName]
        public uint SamplesPerPacket()
        {
            return samplesPerPacket;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetSamplesPerPacket(uint a)
        {
            samplesPerPacket = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint BytesPerPacket()
        {
            return bytesPerPacket;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetBytesPerPacket(uint a)
        {
            bytesPerPacket = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint BytesPerFrame()
        {
            return bytesPerFrame;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetBytesPerFrame(uint a)
        {
            bytesPerFrame = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint BytesPerSample()
        {
            return bytesPerSample;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetBytesPerSample(uint a)
        {
            bytesPerSample = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint ReservedA()
        {
            return reservedA;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetReservedA(uint a)
        {
            reservedA = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint ReservedB()
        {
            return reservedB;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetReservedB(uint a)
        {
            reservedB = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint V2ChannelCount()
        {
            return v2ChannelCount;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetV2ChannelCount(uint a)
        {
            v2ChannelCount = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] ExtraData()
        {
            return extraData;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetExtraData(byte[] a)
        {
            extraData = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint V2BytesPerFrame()
        {
            return v2BytesPerFrame;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetV2BytesPerFrame(uint a)
        {
            v2BytesPerFrame = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint V2FramesPerPacket()
        {
            return v2FramesPerPacket;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetV2FramesPerPacket(uint a)
        {
            v2FramesPerPacket = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint V2SampleBits()
        {
            return v2SampleBits;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetV2SampleBits(uint a)
        {
            v2SampleBits = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public double V2SampleRate()
        {
            return v2SampleRate;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetV2SampleRate(double a)
        {
            v2SampleRate = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint StructSize()
        {
            return structSize;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetStructSize(uint a)
        {
            structSize = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public uint ExtraFlags()
        {
            return extraFlags;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetExtraFlags(uint a)
        {
            extraFlags = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ushort Version()
        {
            return version;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetVersion(ushort a)
        {
            version = a;
        }

        /// <summary>
        /// Sample rate; taken from the version 2 fields for version 2
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public uint SampleRate()
        {
            if (Version() == 2)
            {
                // The double is truncated toward zero; for example, 22050.5 gives 22050.
                return (uint)(V2SampleRate());
            }

            return sampleRate;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetSampleRate(uint a)
        {
            // The version must already be set, because it decides which field receives the value.
            if (Version() == 2)
            {
                SetV2SampleRate(a);
                return;
            }

            sampleRate = a;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ushort PacketSize()
        {
            return packetSize;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetPacketSize(ushort a)
        {
            packetSize = a;
        }
    }
}
