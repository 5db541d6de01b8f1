/*
 * Converts a frame plus a camera id to and from a flat byte layout. Serialize writes, in order:
 * the fixed header, a 4-byte length, the stream type, the camera id as 36 ASCII characters,
 * timestamp ticks, one byte per autofill flag, the auth fields, the recognition JSON length and
 * text, the auth score, the image size and the image bytes. Deserialize reads the same order with
 * a running offset. It checks each variable-length field against the array bounds before copying.
 * All numbers use BitConverter's machine byte order.
 */
using System;
using System.IO;
using System.Text;
using System.Buffers.Binary;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.WebSockets.WebSocketsBase
{
    public static class FrameSerializer
    {
        /// <summary>
        /// Fixed 18-byte prefix written before every frame. Deserialize skips past it by its
        /// length.
        /// </summary>
        public static readonly byte[] Header = new byte[]
        {
            0x61, 0x6C, 0x61, 0x72, 0x75, 0x73, 0x46,
            0x72, 0x61, 0x6D, 0x65, 0x20, 0x20, 0x20,
            0x20, 0x20, 0x20, 0x20
        };

        /// <summary>
        /// Сериализация кадра.
        /// </summary>
        /// <param name="rawFrame">Сырой кадр.</param>
        /// <param name="cameraId">Идентификатор камеры.</param>
        /// <returns>Массив байт с сериализованным кадром.</returns>
        public static byte[] Serialize(RawFrameWrapper rawFrame, Guid cameraId)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);

            // The default Guid format is 36 characters, matching the fixed 36-byte camera id that
            // Deserialize reads.
            var cameraIdBytes = Encoding.ASCII.GetBytes(cameraId.ToString());
            // Timestamps are stored as UTC ticks, and Deserialize rebuilds them with
            // DateTimeKind.Utc.
            var timestampBytes = BitConverter.GetBytes(rawFrame.Timestamp.ToUniversalTime().Ticks);

            // One byte per flag, 1 for true and 0 for false. For example, flags true, false give
            // the bytes 01 00.
            var autoofillParamsBytes = new byte[RawFrameWrapper.AutofillParamsCount];
            for (int i = 0; i < RawFrameWrapper.AutofillParamsCount; i++)
                autoofillParamsBytes[i] = (byte)(rawFrame.AutofillParams[i] ? 1 : 0);

            var imageBytes = rawFrame.Data;
            var streamTypeBytes = BitConverter.GetBytes((ushort)rawFrame.StreamType);
            var authResultTypeBytes = BitConverter.GetBytes((ushort)rawFrame.AuthResult);
            // A null request id becomes 36 zero bytes, which Deserialize maps back to null by
            // checking the first byte. A non-null id is written at its own ASCII length, which
            // must be 36 to keep later offsets aligned.
            var authRequestIdBytes = rawFrame.AuthRequestID != null ? Encoding.ASCII.GetBytes(rawFrame.AuthRequestID) : new byte[36];
            var authTiemstampBytes = BitConverter.GetBytes(rawFrame.AuthTimestamp.ToUniversalTime().Ticks);
            var authVerdictBytes = BitConverter.GetBytes((ushort)rawFrame.AuthVerdict);
            // The length is a character count cast to ushort, so a message longer than 65,535
            // characters wraps around.
            var authMessageLength = (ushort)(rawFrame.AuthMessage?.Length ?? 0);
            var authMessageLengthBytes = BitConverter.GetBytes(authMessageLength);
            // The text is padded with NULs to twice its length, so the field is authMessageLength
            // * 2 bytes. For example, "abc" (3 characters) becomes 6 bytes: 3 letters and 3 NULs.
            var authMessageBytes = rawFrame.AuthMessage != null ? Encoding.ASCII.GetBytes(rawFrame.AuthMessage.PadRight(authMessageLength * sizeof(char), '\0')) : null;
            var authScoreBytes = BitConverter.GetBytes(rawFrame.AuthScore ?? 0);

            // Same doubling as the auth message: N characters become 2N bytes, the JSON followed
            // by N NULs.
            var recognitionResultBytes = rawFrame.RecognitionResultJson != null ? Encoding.ASCII.GetBytes(rawFrame.RecognitionResultJson.PadRight(rawFrame.RecognitionResultJson.Length * sizeof(char), '\0')) : null;

            var overheadLength = RawFrameWrapper.AutofillParamsCount + timestampBytes.Length + authTiemstampBytes.Length + authVerdictBytes.Length;
            // The stream type bytes are counted only when its numeric value is at most 2.
            // authMessageLength * 2 covers the padded message.
            var length = (uint)(Header.Length + cameraIdBytes.Length + ((int)rawFrame.StreamType <= 2 ? streamTypeBytes.Length : 0) + authResultTypeBytes.Length +
                        authRequestIdBytes.Length + authMessageLengthBytes.Length + authScoreBytes.Length + (authMessageLength * sizeof(char)));

            // Adds the overhead (flags, both timestamps, verdict), the JSON length field and
            // doubled text only when RecognitionResult is non-null, then the image size field,
            // image bytes and two uint sizes.
            length = (uint)((rawFrame.RecognitionResult != null ? (overheadLength + sizeof(ushort) + (rawFrame.RecognitionResultJson.Length * sizeof(char))) : overheadLength) + length +
                            sizeof(int) + imageBytes.Length + 2 * sizeof(uint));

            // This write order defines the wire format. Deserialize reads fields in exactly this
            // sequence, so reordering either side breaks the other.
            bw.Write(Header);
            bw.Write(length);
            bw.Write(streamTypeBytes);
            bw.Write(cameraIdBytes);
            bw.Write(timestampBytes);
            bw.Write(autoofillParamsBytes);
            bw.Write(authResultTypeBytes);
            bw.Write(authRequestIdBytes);
            bw.Write(authTiemstampBytes);
            bw.Write(authVerdictBytes);
            bw.Write(authMessageLengthBytes);
            bw.Write(authMessageBytes ?? new byte[authMessageLength * sizeof(char)]);

            // The length field holds the character count, not the byte count. Deserialize doubles
            // it to find the 2N-byte text.
            var recognitionResultUshort = (ushort)(rawFrame.RecognitionResultJson?.Length ?? 0);
            var recognitionResultIntBytes = BitConverter.GetBytes(recognitionResultUshort);
            bw.Write(recognitionResultIntBytes);

            // A null JSON writes a length of 0 and no text.
            bw.Write(recognitionResultBytes ?? new byte[recognitionResultUshort * sizeof(char)]);
            bw.Write(authScoreBytes);

            var imageSize = imageBytes.Length;
            bw.Write(BitConverter.GetBytes(imageSize));
            bw.Write(imageBytes);

            return ms.ToArray();
        }

        /// <summary>
        /// Десериализация кадра.
        /// </summary>
        /// <param name="frameBytes">Массив байт с сериализованным кадром.</param>
        /// <returns>Tuple из идентификатора и сырого кадра.</returns>
        public static Tuple<Guid, RawFrameWrapper> Deserialize(byte[] frameBytes)
        {
            // readed is the running offset. Each step reads a field at readed, then advances
            // readed by that field's size.
            var readed = 0;

            var header = new byte[Header.Length];
            Buffer.BlockCopy(frameBytes, readed, header, 0, Header.Length);

            readed += Header.Length;
            var packetLength = BitConverter.ToUInt32(frameBytes, readed);

            readed += sizeof(uint);
            var streamType = BitConverter.ToUInt16(frameBytes, readed);

            readed += sizeof(ushort);
            // The camera id is a fixed 36 ASCII characters. Guid.Parse throws FormatException if
            // they do not form a valid Guid.
            var cameraIdStrBytes = new byte[36];
            Buffer.BlockCopy(frameBytes, readed, cameraIdStrBytes, 0, 36);

            var cameraIdStr = Encoding.ASCII.GetString(cameraIdStrBytes);
            var cameraId = Guid.Parse(cameraIdStr);

            readed += 36;
            var timestampLong = BitConverter.ToInt64(frameBytes, readed);
            var timestamp = new DateTime(timestampLong, DateTimeKind.Utc);

            readed += sizeof(long);
            var autoofillParamsBytes = new byte[RawFrameWrapper.AutofillParamsCount];
            Buffer.BlockCopy(frameBytes, readed, autoofillParamsBytes, 0, RawFrameWrapper.AutofillParamsCount);
            var autoofillParams = new bool[RawFrameWrapper.AutofillParamsCount];
            for (int i = 0; i < RawFrameWrapper.AutofillParamsCount; i++)
                autoofillParams[i] = (autoofillParamsBytes[i] != 0);

            readed += RawFrameWrapper.AutofillParamsCount;
            var authResultType = BitConverter.ToUInt16(frameBytes, readed);
            readed += sizeof(ushort);
            var authRequestIdBytes = new byte[36];
            Buffer.BlockCopy(frameBytes, readed, authRequestIdBytes, 0, 36);
            // A zero first byte marks the 36 zero bytes that Serialize writes for a null id.
            var authRequestId = authRequestIdBytes[0] == 0 ? null : Encoding.ASCII.GetString(authRequestIdBytes);

            readed += 36;
            var authTimestampLong = BitConverter.ToInt64(frameBytes, readed);
            var authTimestamp = new DateTime(authTimestampLong, DateTimeKind.Utc);

            readed += sizeof(long);
            var authVerdict = BitConverter.ToUInt16(frameBytes, readed);

            readed += sizeof(ushort);
            var authMessageLength = BitConverter.ToUInt16(frameBytes, readed);

            readed += sizeof(ushort);
            // Checks that authMessageLength * 2 bytes remain before allocating, so a bad length
            // read from the data throws ArgumentException. For example, a length of 5 needs 10
            // bytes from the current offset.
            EnsureAvailable(frameBytes, readed, authMessageLength * sizeof(char));
            var authMessageBytes = new byte[authMessageLength * sizeof(char)];
            Buffer.BlockCopy(frameBytes, readed, authMessageBytes, 0, authMessageLength * sizeof(char));

            // A leading zero byte stands for a missing message; trailing NUL padding is removed.
            var authMessage = authMessageLength == 0 || authMessageBytes[0] == 0 ? null : Encoding.ASCII.GetString(authMessageBytes).TrimEnd('\0');

            readed += authMessageLength * sizeof(char);
            // Character count of the recognition JSON. The text occupies twice that many bytes.
            var recognitionResultJsonStrBytesLength = BitConverter.ToUInt16(frameBytes, readed);
            readed += sizeof(ushort);

            EnsureAvailable(frameBytes, readed, recognitionResultJsonStrBytesLength * sizeof(char));
            var recognitionResultJsonStrBytes = new byte[recognitionResultJsonStrBytesLength * sizeof(char)];
            Buffer.BlockCopy(frameBytes, readed, recognitionResultJsonStrBytes, 0, recognitionResultJsonStrBytesLength * sizeof(char));

            // Trailing NULs from Serialize's padding are removed. A zero-length field yields an
            // empty string, not null.
            var recognitionResultJsonStr = Encoding.ASCII.GetString(recognitionResultJsonStrBytes).TrimEnd('\0');

            readed += recognitionResultJsonStrBytesLength * sizeof(char);

            var authScoreBytes = new byte[sizeof(double)];
            Buffer.BlockCopy(frameBytes, readed, authScoreBytes, 0, sizeof(double));

            // A stored 0.0 becomes null, and Serialize writes a null score as 0.0. So a real score
            // of exactly zero comes back as null.
            var authScore = BitConverter.ToDouble(authScoreBytes) == 0 ? default(double?) : BitConverter.ToDouble(authScoreBytes);

            readed += sizeof(double);
            var imageSizeBytes = new byte[sizeof(int)];
            Buffer.BlockCopy(frameBytes, readed, imageSizeBytes, 0, sizeof(int));

            readed += sizeof(int);
            var imageSize = BitConverter.ToInt32(imageSizeBytes);
            // A negative image size, or one larger than the remaining data, throws
            // ArgumentException here.
            EnsureAvailable(frameBytes, readed, imageSize);
            var imageBytes = new byte[imageSize];

            Buffer.BlockCopy(frameBytes, readed, imageBytes, 0, imageSize);

            var rawFrame = new RawFrameWrapper
            {
                StreamType = (RawFrameWrapper.StreamTypeE)streamType,
                Timestamp = timestamp,
                AutofillParams = autoofillParams,
                AuthResult = (RawFrameWrapper.AuthResultTypeE)authResultType,
                AuthRequestID = authRequestId,
                AuthTimestamp = authTimestamp,
                AuthVerdict = (RawFrameWrapper.AuthVerdictE)authVerdict,
                AuthMessage = authMessage,
                AuthScore = authScore,
                RecognitionResultJson = recognitionResultJsonStr,
                Data = imageBytes
            };

            return new Tuple<Guid, RawFrameWrapper>(cameraId, rawFrame);
        }

        /// <summary>
        /// Throws ArgumentException unless count bytes are available from offset. Comparing count
        /// with Length - offset avoids the int overflow that offset + count could hit.
        /// </summary>
        private static void EnsureAvailable(byte[] frameBytes, int offset, int count)
        {
            if (count < 0 || offset < 0 || offset > frameBytes.Length || count > frameBytes.Length - offset)
                throw new ArgumentException("Frame data is shorter than the declared field length.", nameof(frameBytes));
        }
    }
}
