/*
 * Reads and writes one binary frame laid out as a four-byte start marker, a 32-bit header length,
 * a UTF-8 JSON header, a 32-bit data length and then the raw data bytes. The byte-array
 * constructor reads these fields in exactly the order ToBytes writes them, so the two must change
 * together. The static IsCorrectStartMarker lets callers check a buffer's marker without parsing
 * the whole frame.
 */
using System;
using System.IO;
using System.Text;
using Logging;
using ServerCore;

namespace Gardalor.CloudProviding
{
    [Serializable]
    public class BinaryFrame : IFrame
    {
        /// <summary>
        /// The constructor compares against this array and ToBytes writes it, but
        /// IsCorrectStartMarker checks the literal value 3 on its own, so a change here must be
        /// repeated there.
        /// </summary>
        private readonly byte[] _binaryFrameStartMarker = {0x3, 0x3, 0x3, 0x3};

        public BinaryFrame(BinaryFrameHeader binaryFrameHeader, byte[] binaryFrameData)
        {
            BinaryFrameHeader = binaryFrameHeader;
            BinaryFrameData = binaryFrameData;
        }

        public BinaryFrameHeader BinaryFrameHeader { get; }

        public byte[] BinaryFrameData { get; }

        /// <summary>
        /// Throws IOException on a wrong marker. A buffer shorter than four bytes makes ReadBytes
        /// return fewer bytes, so the marker loop throws IndexOutOfRangeException. A missing length
        /// field makes ReadInt32 throw EndOfStreamException.
        /// </summary>
        public BinaryFrame(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes, 0, bytes.Length))
            {
                ms.Position = 0;

                using (var br = new BinaryReader(ms))
                {
                    var markerBytes = br.ReadBytes(_binaryFrameStartMarker.Length);
                    for (var i = 0; i < _binaryFrameStartMarker.Length; i++)
                    {
                        if (_binaryFrameStartMarker[i] != markerBytes[i])
                        {
                            throw new IOException("BinaryFrame->Incorrect start marker");
                        }
                    }

                    var headerLength = br.ReadInt32();
                    // If the buffer ends before headerLength bytes, ReadBytes returns only what
                    // remains, and the JSON parser gets truncated text.
                    var headerMessageBytes = br.ReadBytes(headerLength);
                    var headerMessage = Encoding.UTF8.GetString(headerMessageBytes);
                    BinaryFrameHeader = JsonHelper.FromJsonTo<BinaryFrameHeader>(headerMessage);

                    var dataLength = br.ReadInt32();
                    // A short buffer here silently yields fewer than dataLength bytes.
                    BinaryFrameData = br.ReadBytes(dataLength);
                }
            }
        }

        /// <summary>
        /// Only the first four bytes are examined, and anything shorter than four bytes returns
        /// false.
        /// </summary>
        public static bool IsCorrectStartMarker(byte[] bytes)
        {
            if (bytes.Length < 4)
            {
                return false;
            }

            for (var i = 0; i < 4; i++)
            {
                if (3 != bytes[i])
                {
                    return false;
                }
            }

            return true;
        }

        public byte[] ToBytes()
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    var headerJson = JsonHelper.ToJson(BinaryFrameHeader);
                    var headerBytes = Encoding.UTF8.GetBytes(headerJson);

                    // The field order must match the parsing constructor: marker, header length,
                    // header, data length, data.
                    bw.Write(_binaryFrameStartMarker, 0, _binaryFrameStartMarker.Length);

                    bw.Write(headerBytes.Length);
                    bw.Write(headerBytes, 0, headerBytes.Length);

                    bw.Write(BinaryFrameData.Length);
                    bw.Write(BinaryFrameData, 0, BinaryFrameData.Length);
                }

                // This runs after the writer's disposal has closed the stream, which works because
                // MemoryStream.ToArray still returns the buffer after the stream is closed.
                return ms.ToArray();
            }
        }
    }
}
