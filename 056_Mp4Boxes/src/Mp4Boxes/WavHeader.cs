using System;
using System.IO;
using System.Text;
using Basic.Parsing.ContentLevel.Wav;
using Mp4Boxes;

namespace Mp4Boxes
{
    /// <summary>
    /// Reads the fixed 44-byte canonical WAV header: RIFF, WAVE, fmt and data. It assumes the fmt
    /// chunk is 16 bytes and comes straight before data.
    /// </summary>
    public class WavHeader
    {
        #region Constants

        /// <summary>
        /// The field lengths add up to this: 12 for RIFF, 24 for fmt, 8 for data, 44 in all.
        /// </summary>
        private const int HEADER_LEN = 44;
        private const int CHUNK_FIELD_LEN = 4;
        private const int CHUNK_SIZE_LEN = 4;
        private const int SUBCHUNK1_SIZE_LEN = 4;
        private const int AUDIO_FORMAT_LEN = 2;
        private const int NUM_CHANNELS_LEN = 2;
        private const int SAMPLE_RATE_LEN = 4;
        private const int BYTE_RATE_LEN = 4;
        private const int BLOCK_ALIGN_LEN = 2;
        private const int BITSPERSAMPLE_SIZE_LEN = 2;

        #endregion

        #region Variables
        /// <summary>
        /// Содержит значение "RIFF"
        /// </summary>
        public string ChunkId { get; private set; }

        /// <summary>
        /// 36+SubChunk2Size, or more precisely: 4 + (8 + SubChunk1Size) + (8 + SubChunk2Size)
        /// </summary>
        public UInt32 ChunkSize { get; private set; }

        /// <summary>
        /// Содержит значение "WAVE"
        /// </summary>
        public String Format { get; private set; }

        /// <summary>
        /// Содержит значение "fmt "
        /// </summary>
        public String Subchunk1Id { get; private set; }

        /// <summary>
        /// 16 for PCM.  This is the size of the rest of the Subchunk which follows this number.
        /// </summary>
        public UInt32 Subchunk1Size { get; private set; }

        /// <summary>
        /// PCM = 1 (i.e. Linear quantization) Values other than 1 indicate some form of compression.
        /// </summary>
        public UInt16 AudioFormat { get; private set; }

        /// <summary>
        /// Mono = 1, Stereo = 2, etc.
        /// </summary>
        public UInt16 NumChannels { get; private set; }

        /// <summary>
        /// 8000, 44100, etc.
        /// </summary>
        public UInt32 SampleRate { get; private set; }

        /// <summary>
        /// (Sample Rate * BitsPerSample * Channels) / 8
        /// </summary>
        public UInt32 ByteRate { get; private set; }

        /// <summary>
        /// (BitsPerSample * Channels) / 8.1 - 8 bit mono2 - 8 bit stereo/16 bit mono4 - 16 bit stereo
        /// </summary>
        public UInt16 BlockAlign { get; private set; }

        /// <summary>
        /// 8 bits = 8, 16 bits = 16, etc.
        /// </summary>
        public UInt16 BitsPerSample { get; private set; }

        /// <summary>
        /// Содержит значение "data"
        /// </summary>
        public String Subchunk2Id { get; private set; }

        /// <summary>
        /// NumSamples * NumChannels * BitsPerSample/8
        /// </summary>
        public UInt32 Subchunk2Size { get; private set; }
        #endregion

        public void Parse(byte[] headerSource)
        {
            // A null array throws NullReferenceException here, not WAVFormatException.
            if (headerSource.Length < 44) throw new WAVFormatException
            ("The length of the source data for creating a WAV header is less than the length of the WAV header {515BAC0C-B5BF-4EC6-8F5C-74BD1703ABBA}");

            LittleEndianReader reader = new LittleEndianReader();
            int curByte = 0;

            // Chunk Id
            ChunkId = Encoding.ASCII.GetString(headerSource, curByte, CHUNK_FIELD_LEN);
            curByte += CHUNK_FIELD_LEN;
            // Only RIFF and WAVE are checked. The subchunk ids and sizes are read without any
            // check.
            if (!ChunkId.Equals("RIFF", StringComparison.CurrentCultureIgnoreCase))
                throw new WAVFormatException
                    (string.Format("Invalid Chunkid header field: {0}   D1B1FA0A-4E42-4296-B923-19F600E269C3", ChunkId));

            ChunkSize = reader.ReadUInt32(headerSource, curByte);
            curByte += CHUNK_SIZE_LEN;

            // Format
            Format = Encoding.ASCII.GetString(headerSource, curByte, CHUNK_FIELD_LEN);
            curByte += CHUNK_FIELD_LEN;
            if (!Format.Equals("WAVE", StringComparison.CurrentCultureIgnoreCase))
                throw new WAVFormatException
                    (string.Format("Invalid Format header field: {0}   3993B203-0973-4637-B80C-79002977EDDF", Format));


            // Sub Chunk1ID
            Subchunk1Id = Encoding.ASCII.GetString(headerSource, curByte, CHUNK_FIELD_LEN);
            curByte += CHUNK_FIELD_LEN;

            // Subchunk1Size is read but not used for positioning, so a value other than 16 would
            // misplace the data fields.
            Subchunk1Size = reader.ReadUInt32(headerSource, curByte);
            curByte += SUBCHUNK1_SIZE_LEN;

            AudioFormat = reader.ReadUInt16(headerSource, curByte);
            curByte += AUDIO_FORMAT_LEN;

            NumChannels = reader.ReadUInt16(headerSource, curByte);
            curByte += NUM_CHANNELS_LEN;

            SampleRate = reader.ReadUInt32(headerSource, curByte);
            curByte += SAMPLE_RATE_LEN;

            ByteRate = reader.ReadUInt32(headerSource, curByte);
            curByte += BYTE_RATE_LEN;

            BlockAlign = reader.ReadUInt16(headerSource, curByte);
            curByte += BLOCK_ALIGN_LEN;

            BitsPerSample = reader.ReadUInt16(headerSource, curByte);
            curByte += BITSPERSAMPLE_SIZE_LEN;


            Subchunk2Id = Encoding.ASCII.GetString(headerSource, curByte, CHUNK_FIELD_LEN);
            curByte += CHUNK_FIELD_LEN;

            Subchunk2Size = reader.ReadUInt32(headerSource, curByte);
        }

        /// <summary>
        /// Reads exactly 44 bytes from the stream and parses them.
        /// </summary>
        public void ReadHeader(Stream str)
        {
            var buf = new byte[HEADER_LEN];
            StreamExtensions.ReadExactly(str, buf, 0, HEADER_LEN);

            Parse(buf);
        }
    }
}
