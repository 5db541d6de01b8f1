// Static helpers the driver kit calls but that were not shipped with it.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Gardalor;
using Gardalor.IpDevices;

namespace Basic
{
    public static class StringTransformExtensions
    {
        /// <summary>The text the host gives for a text key.</summary>
        public static string Transform(this string key)
        {
            return Mp4Boxes.StringTransformerProvider.Transform(key);
        }
    }
}

namespace Mp4Boxes
{
    /// <summary>Four-character box codes and MP4 time values.</summary>
    public static class FourCc
    {
        private static readonly DateTime Mp4Epoch = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static uint FromChars(char a, char b, char c, char d)
        {
            return ((uint)(byte)a << 24) | ((uint)(byte)b << 16) | ((uint)(byte)c << 8) | (byte)d;
        }

        public static uint MakeIntCode(char a, char b, char c, char d)
        {
            return FromChars(a, b, c, d);
        }

        public static string ToName(uint code)
        {
            return new string(new[] { (char)(code >> 24), (char)((code >> 16) & 0xFF), (char)((code >> 8) & 0xFF), (char)(code & 0xFF) });
        }

        public static ulong Rescale(ulong value, ulong fromScale, ulong toScale)
        {
            return fromScale == 0 ? 0 : (ulong)((decimal)value * toScale / fromScale);
        }

        /// <summary>Seconds since 1904-01-01 UTC, the MP4 time origin.</summary>
        public static ulong ToTimestamp(DateTime time)
        {
            double seconds = (time.ToUniversalTime() - Mp4Epoch).TotalSeconds;
            return seconds <= 0 ? 0 : (ulong)seconds;
        }

        public static ulong ToMp4Time(DateTime time)
        {
            return ToTimestamp(time);
        }

        public static uint ReadBigEndianUInt32(byte[] buffer, int offset)
        {
            return ((uint)buffer[offset] << 24) | ((uint)buffer[offset + 1] << 16) | ((uint)buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }

    /// <summary>Values of HTTP and RTSP Authorization headers (Basic, and Digest with MD5).</summary>
    public static class AuthHeaderBuilder
    {
        /// <summary>base64("user:password").</summary>
        public static string BuildBasic(string user, string password)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes((user ?? string.Empty) + ":" + (password ?? string.Empty)));
        }

        public static string Encode(string user, string password) => BuildBasic(user, password);

        public static string GetHeaderValue(string user, string password) => BuildBasic(user, password);

        /// <summary>Digest parameters without qop (RFC 2617): response = MD5(HA1:nonce:HA2).</summary>
        public static string BuildDigest(string user, string password, string realm, string nonce, string method, string uri, string opaque)
        {
            string response = Md5(Md5(user + ":" + realm + ":" + password) + ":" + nonce + ":" + Md5(method + ":" + uri));
            return Parameters(user, realm, nonce, uri, response, opaque);
        }

        /// <summary>Digest parameters with qop: response = MD5(HA1:nonce:nc:cnonce:qop:HA2).</summary>
        public static string BuildDigestWithQop(string user, string password, string realm, string nonce, int nonceCount, string cnonce, string qop, string method, string uri, string opaque)
        {
            string qopValue = qop != null && qop.IndexOf("auth", StringComparison.OrdinalIgnoreCase) >= 0 ? "auth" : qop;
            string nc = nonceCount.ToString("x8", CultureInfo.InvariantCulture);
            string response = Md5(Md5(user + ":" + realm + ":" + password) + ":" + nonce + ":" + nc + ":" + cnonce + ":" + qopValue + ":" + Md5(method + ":" + uri));
            return Parameters(user, realm, nonce, uri, response, opaque) + ", qop=" + qopValue + ", nc=" + nc + ", cnonce=\"" + cnonce + "\"";
        }

        public static string znlPhoCvHvp(string user, string password, string realm, string nonce, int nonceCount, string cnonce, string qop, string method, string uri, string opaque) => BuildDigestWithQop(user, password, realm, nonce, nonceCount, cnonce, qop, method, uri, opaque);

        private static string Parameters(string user, string realm, string nonce, string uri, string response, string opaque)
        {
            string value = "username=\"" + user + "\", realm=\"" + realm + "\", nonce=\"" + nonce + "\", uri=\"" + uri + "\", response=\"" + response + "\"";
            return string.IsNullOrEmpty(opaque) ? value : value + ", opaque=\"" + opaque + "\"";
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                }

                return sb.ToString();
            }
        }
    }

    /// <summary>String tests and number parsing the protocol code uses.</summary>
    public static class ChunkSizeParser
    {
        public static bool ContainsIgnoreCase(string text, string part)
        {
            return text != null && part != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static bool Matches(string a, string b)
        {
            return EqualsIgnoreCase(a, b);
        }

        public static int ParseInt(string text, int defaultValue)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }
    }

    public static class StringHelper
    {
        public static bool Contains(string text, string part) => ChunkSizeParser.ContainsIgnoreCase(text, part);

        public static bool EqualsIgnoreCase(string a, string b) => ChunkSizeParser.EqualsIgnoreCase(a, b);
    }

    public static class Base64Helper
    {
        public static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>The bytes of a base64 text; empty for an empty text.</summary>
        public static byte[] Decode(string text)
        {
            return string.IsNullOrEmpty(text) ? new byte[0] : Convert.FromBase64String(text.Trim());
        }
    }

    /// <summary>Copies between byte windows.</summary>
    public static class BufferOps
    {
        /// <summary>All of source into target at offset (relative to target's window).</summary>
        public static void CopyToBuffer(ByteBuffer target, ByteBuffer source, int offset)
        {
            Buffer.BlockCopy(source.GetArray(), source.GetOffset(), target.GetArray(), target.GetOffset() + offset, source.GetCount());
        }

        public static void CopyBuffer(ByteBuffer target, ByteBuffer source, int offset) => CopyToBuffer(target, source, offset);

        public static void CopySegment(ByteBuffer target, ByteBuffer source, int offset) => CopyToBuffer(target, source, offset);

        /// <summary>count bytes of source from sourceOffset into target at offset.</summary>
        public static void CopyRange(ByteBuffer target, ByteBuffer source, int offset, int sourceOffset, int count)
        {
            Buffer.BlockCopy(source.GetArray(), source.GetOffset() + sourceOffset, target.GetArray(), target.GetOffset() + offset, count);
        }

        public static void CopyBytes(ByteBuffer target, byte[] source, int offset)
        {
            Buffer.BlockCopy(source, 0, target.GetArray(), target.GetOffset() + offset, source.Length);
        }

        public static void CopyBytes(ByteBuffer target, ByteBuffer source, int offset) => CopyToBuffer(target, source, offset);
    }

    /// <summary>
    /// The channel's stream kinds: four video streams (main, alternative, second and third
    /// alternative) with a sound stream each, and the other kinds (output sound, motion, I/O, archive).
    /// </summary>
    public static class StreamTypeHelper
    {
        public static bool IsVideoData(ChannelStreamTypes type)
        {
            return type == ChannelStreamTypes.MainVideo || type == ChannelStreamTypes.AlternativeVideo ||
                   type == ChannelStreamTypes.SecondAlternativeVideo || type == ChannelStreamTypes.ThirdAlternativeVideo;
        }

        public static bool IsVideoStream(ChannelStreamTypes flags)
        {
            return (flags & (ChannelStreamTypes.MainVideo | ChannelStreamTypes.AlternativeVideo | ChannelStreamTypes.SecondAlternativeVideo | ChannelStreamTypes.ThirdAlternativeVideo)) != 0;
        }

        public static bool AcceptsVideoOrJpegPictureStreamType(ChannelStreamTypes type)
        {
            return IsVideoData(type);
        }

        /// <summary>The camera stream a channel stream comes from; null for kinds that are no camera stream.</summary>
        public static StreamTypes? GetStreamType(ChannelStreamTypes type)
        {
            switch (type)
            {
                case ChannelStreamTypes.MainVideo:
                case ChannelStreamTypes.MainSound:
                    return StreamTypes.Main;
                case ChannelStreamTypes.AlternativeVideo:
                case ChannelStreamTypes.AlternativeSound:
                    return StreamTypes.Alternative;
                case ChannelStreamTypes.SecondAlternativeVideo:
                case ChannelStreamTypes.SecondAlternativeSound:
                    return StreamTypes.SecondAlternative;
                case ChannelStreamTypes.ThirdAlternativeVideo:
                case ChannelStreamTypes.ThirdAlternativeSound:
                    return StreamTypes.ThirdAlternative;
                default:
                    return null;
            }
        }

        public static StreamTypes ToStreamType(ChannelStreamTypes type)
        {
            return GetStreamType(type) ?? StreamTypes.Main;
        }

        /// <summary>The lower-quality video stream paired with a video stream (itself when it has none).</summary>
        public static ChannelStreamTypes LowQuality(ChannelStreamTypes type)
        {
            switch (type)
            {
                case ChannelStreamTypes.MainVideo:
                    return ChannelStreamTypes.AlternativeVideo;
                case ChannelStreamTypes.SecondAlternativeVideo:
                    return ChannelStreamTypes.ThirdAlternativeVideo;
                default:
                    return type;
            }
        }
    }
}
