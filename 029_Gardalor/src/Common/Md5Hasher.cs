/*
 * Computes MD5 digests. The static helpers hash with the framework MD5 provider and format the
 * result as upper-case hex; if the provider throws, they fall back to the in-class implementation.
 * In that implementation, SetText and SetBytes copy the input into message and at once recompute
 * state through ComputeDigestState. ComputeDigestState pads the message, then for each 64-byte
 * block loads the shared blockWords buffer and runs the 64-step compression on a running A–D
 * state. GetHashBytes and GetHashString only read the state computed by the last setter call.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Gardalor.Common
{
    public class Md5Hasher
    {
        public enum McMD5InitializerConstant : uint
        {
            A = 1732584193,
            B = 4023233417,
            C = 2562383102,
            D = 271733878,
        }

        /// <summary>
        /// The four running words of the digest, seeded from the enum values on each construction.
        /// </summary>
        protected sealed class Md5State
        {
            public uint StateA;
            public uint StateB;
            public uint StateC;
            public uint StateD;

            public Md5State()
            {
                StateA = (uint)McMD5InitializerConstant.A;
                StateB = (uint)McMD5InitializerConstant.B;
                StateC = (uint)McMD5InitializerConstant.C;
                StateD = (uint)McMD5InitializerConstant.D;
            }

            public override string ToString()
            {
                // Each word is byte-swapped so the hex shows its bytes in the same order ToBytes
                // emits them; word 0x01234567 prints as "67452301". X8 is upper-case, which
                // matches the X2 format of the provider path.
                return BitOps.SwapBytes(StateA).ToString("X8") +
                       BitOps.SwapBytes(StateB).ToString("X8") +
                       BitOps.SwapBytes(StateC).ToString("X8") +
                       BitOps.SwapBytes(StateD).ToString("X8");
            }

            public byte[] ToBytes()
            {
                // Sixteen bytes hold the four 4-byte words in A, B, C, D order.
                var buffer = new byte[16];

                // BitConverter writes each word little-endian, putting each word's least
                // significant byte first as MD5 requires.
                var buffer0 = BitConverter.GetBytes(StateA);
                Buffer.BlockCopy(buffer0, 0, buffer, 0, buffer0.Length);

                var buffer1 = BitConverter.GetBytes(StateB);
                Buffer.BlockCopy(buffer1, 0, buffer, buffer0.Length, buffer1.Length);

                var buffer2 = BitConverter.GetBytes(StateC);
                Buffer.BlockCopy(buffer2, 0, buffer, buffer0.Length + buffer1.Length, buffer2.Length);

                var buffer3 = BitConverter.GetBytes(StateD);
                Buffer.BlockCopy(buffer3, 0, buffer, buffer0.Length + buffer1.Length + buffer2.Length, buffer3.Length);

                return buffer;
            }
        }

        protected sealed class BitOps
        {
            private BitOps()
            {
            }

            public static uint RotateLeft(uint x, ushort c)
            {
                // Callers pass shift counts between 4 and 23, so both shifts stay inside the
                // 32-bit word.
                return (x << c) | (x >> (32 - c));
            }

            public static uint SwapBytes(uint value)
            {
                // Reverses byte order, e.g. 0xAABBCCDD becomes 0xDDCCBBAA.
                return ((value & 0x000000ff) << 24) | ((value & 0xff000000) >> 24) | ((value & 0x0000ff00) << 8) | ((value & 0x00ff0000) >> 8);
            }
        }

        /// <summary>
        /// Raw input bytes, replaced in full by each SetText or SetBytes call.
        /// </summary>
        protected byte[] message;

        /// <summary>
        /// The current 64-byte block as 16 words. LoadBlockWords fills it and the round steps read
        /// it, so it must be loaded before each ProcessBlockRounds call.
        /// </summary>
        protected uint[] blockWords = new uint[16];

        [System.Runtime.CompilerServices.SpecialName]
        public string GetText()
        {
            // Maps each byte to the char with the same code, so text round-trips exactly only if
            // every char was below 256.
            var chars = new char[message.Length];
            for (var i = 0; i < message.Length; ++i)
            {
                chars[i] = (char)message[i];
            }
            return new string(chars);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetText(string value)
        {
            // Keeps only the low 8 bits of each char, so characters above 255 lose their high
            // byte; this differs from the UTF-8 encoding used by HashString.
            message = new byte[value.Length];
            for (var i = 0; i < value.Length; ++i)
            {
                message[i] = (byte)value[i];
            }
            state = ComputeDigestState();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] GetBytes()
        {
            // Returns a copy, so callers cannot change message without the digest being
            // recomputed.
            var buffer = new byte[message.Length];
            for (var i = 0; i < message.Length; ++i)
            {
                buffer[i] = message[i];
            }
            return buffer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetBytes(byte[] value)
        {
            // Copies the input, so later changes to the caller's array do not affect the stored
            // message or its digest.
            message = new byte[value.Length];
            for (var i = 0; i < value.Length; ++i)
            {
                message[i] = value[i];
            }
            state = ComputeDigestState();
        }

        /// <summary>
        /// Digest of the current message; each setter keeps it in step.
        /// </summary>
        protected Md5Hasher.Md5State state;

        public Md5Hasher()
        {
            // Hashing the empty string here ensures message and state are never null; the empty
            // message pads to one 64-byte block.
            SetText("");
        }

        protected Md5Hasher.Md5State ComputeDigestState()
        {
            // A fresh state for every computation, so rehashing does not continue from the
            // previous digest.
            var data = new Md5Hasher.Md5State();

            var bytes = PadMessage();
            // The padded length is always a multiple of 64 bytes, so wordCount / 16 is the block
            // count. A 3-byte message pads to 64 bytes, giving 16 words and one block.
            var wordCount = (uint)((bytes.Length * 8) / 32);
            for (uint chunkOffset = 0; chunkOffset < (wordCount / 16); ++chunkOffset)
            {
                // The block must be loaded before the rounds read blockWords.
                LoadBlockWords(bytes, chunkOffset);
                ProcessBlockRounds(ref data.StateA, ref data.StateB, ref data.StateC, ref data.StateD);
            }

            return data;
        }

        // See: http://en.wikipedia.org/wiki/File:MD5.svg
        protected static readonly uint[] SineConstants =
            new uint[]
            {
                // (uint)McMath.4294967296 * System.Math.abs(sin(n + 1)) - see: http://en.wikipedia.org/wiki/File:MD5.svg
                0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501, 0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be, 0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
                // (uint)McMath.4294967296 * System.Math.abs(sin(n + 1))
                0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa, 0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8, 0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
                // (uint)McMath.4294967296 * System.Math.abs(sin(n + 1))
                0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c, 0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70, 0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05, 0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
                // (uint)McMath.4294967296 * System.Math.abs(sin(n + 1))
                0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1, 0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1, 0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
            };

        protected void RoundOneStep(ref uint destA, uint b, uint c, uint d, uint dataWordOffset, ushort s, uint k)
        {
            // Round one mixes in (b & c) | (~b & d), choosing c or d bit by bit according to b. k
            // is 1-based, hence k - 1. The sums rely on uint addition wrapping modulo 2^32 in the
            // default unchecked context.
            destA = b + Md5Hasher.BitOps.RotateLeft(destA + ((b & c) | ((~b) & d)) + blockWords[dataWordOffset] + SineConstants[k - 1], s);
        }

        protected void RoundTwoStep(ref uint destA, uint b, uint c, uint d, uint dataWordOffset, ushort s, uint k)
        {
            // Round two mixes in (b & d) | (c & ~d), choosing b or c bit by bit according to d.
            destA = b + Md5Hasher.BitOps.RotateLeft(destA + ((b & d) | (c & (~d))) + blockWords[dataWordOffset] + SineConstants[k - 1], s);
        }

        protected void RoundThreeStep(ref uint destA, uint b, uint c, uint d, uint dataWordOffset, ushort s, uint k)
        {
            // Round three mixes in the XOR of b, c and d.
            destA = b + Md5Hasher.BitOps.RotateLeft(destA + (b ^ c ^ d) + blockWords[dataWordOffset] + SineConstants[k - 1], s);
        }

        protected void RoundFourStep(ref uint destA, uint b, uint c, uint d, uint dataWordOffset, ushort s, uint k)
        {
            // Round four mixes in c ^ (b | ~d).
            destA = b + Md5Hasher.BitOps.RotateLeft(destA + (c ^ (b | (~d))) + blockWords[dataWordOffset] + SineConstants[k - 1], s);
        }

        /// <summary>
        /// Runs 64 steps, in which the register being updated rotates through A, D, C, B. Each step
        /// reads values the step before it just wrote, so the order of the calls is fixed.
        /// </summary>
        protected void ProcessBlockRounds(ref uint A, ref uint B, ref uint C, ref uint D)
        {
            // The input values are saved for the feed-forward addition at the end.
            var prevA = A;
            var prevB = B;
            var prevC = C;
            var prevD = D;

            // Arguments are: target register, the other three registers, the index of the block
            // word, the rotate amount, and the 1-based constant index. Round one reads the words
            // in order 0 to 15.
            RoundOneStep(ref A, B, C, D, 0, 7, 1);
            RoundOneStep(ref D, A, B, C, 1, 12, 2);
            RoundOneStep(ref C, D, A, B, 2, 17, 3);
            RoundOneStep(ref B, C, D, A, 3, 22, 4);
            RoundOneStep(ref A, B, C, D, 4, 7, 5);
            RoundOneStep(ref D, A, B, C, 5, 12, 6);
            RoundOneStep(ref C, D, A, B, 6, 17, 7);
            RoundOneStep(ref B, C, D, A, 7, 22, 8);
            RoundOneStep(ref A, B, C, D, 8, 7, 9);
            RoundOneStep(ref D, A, B, C, 9, 12, 10);
            RoundOneStep(ref C, D, A, B, 10, 17, 11);
            RoundOneStep(ref B, C, D, A, 11, 22, 12);
            RoundOneStep(ref A, B, C, D, 12, 7, 13);
            RoundOneStep(ref D, A, B, C, 13, 12, 14);
            RoundOneStep(ref C, D, A, B, 14, 17, 15);
            RoundOneStep(ref B, C, D, A, 15, 22, 16);

            // Round two reads the words in order (1 + 5i) mod 16: 1, 6, 11, 0, 5, ...
            RoundTwoStep(ref A, B, C, D, 1, 5, 17);
            RoundTwoStep(ref D, A, B, C, 6, 9, 18);
            RoundTwoStep(ref C, D, A, B, 11, 14, 19);
            RoundTwoStep(ref B, C, D, A, 0, 20, 20);
            RoundTwoStep(ref A, B, C, D, 5, 5, 21);
            RoundTwoStep(ref D, A, B, C, 10, 9, 22);
            RoundTwoStep(ref C, D, A, B, 15, 14, 23);
            RoundTwoStep(ref B, C, D, A, 4, 20, 24);
            RoundTwoStep(ref A, B, C, D, 9, 5, 25);
            RoundTwoStep(ref D, A, B, C, 14, 9, 26);
            RoundTwoStep(ref C, D, A, B, 3, 14, 27);
            RoundTwoStep(ref B, C, D, A, 8, 20, 28);
            RoundTwoStep(ref A, B, C, D, 13, 5, 29);
            RoundTwoStep(ref D, A, B, C, 2, 9, 30);
            RoundTwoStep(ref C, D, A, B, 7, 14, 31);
            RoundTwoStep(ref B, C, D, A, 12, 20, 32);

            // Round three reads the words in order (5 + 3i) mod 16: 5, 8, 11, 14, 1, ...
            RoundThreeStep(ref A, B, C, D, 5, 4, 33);
            RoundThreeStep(ref D, A, B, C, 8, 11, 34);
            RoundThreeStep(ref C, D, A, B, 11, 16, 35);
            RoundThreeStep(ref B, C, D, A, 14, 23, 36);
            RoundThreeStep(ref A, B, C, D, 1, 4, 37);
            RoundThreeStep(ref D, A, B, C, 4, 11, 38);
            RoundThreeStep(ref C, D, A, B, 7, 16, 39);
            RoundThreeStep(ref B, C, D, A, 10, 23, 40);
            RoundThreeStep(ref A, B, C, D, 13, 4, 41);
            RoundThreeStep(ref D, A, B, C, 0, 11, 42);
            RoundThreeStep(ref C, D, A, B, 3, 16, 43);
            RoundThreeStep(ref B, C, D, A, 6, 23, 44);
            RoundThreeStep(ref A, B, C, D, 9, 4, 45);
            RoundThreeStep(ref D, A, B, C, 12, 11, 46);
            RoundThreeStep(ref C, D, A, B, 15, 16, 47);
            RoundThreeStep(ref B, C, D, A, 2, 23, 48);

            // Round four reads the words in order 7i mod 16: 0, 7, 14, 5, 12, ...
            RoundFourStep(ref A, B, C, D, 0, 6, 49);
            RoundFourStep(ref D, A, B, C, 7, 10, 50);
            RoundFourStep(ref C, D, A, B, 14, 15, 51);
            RoundFourStep(ref B, C, D, A, 5, 21, 52);
            RoundFourStep(ref A, B, C, D, 12, 6, 53);
            RoundFourStep(ref D, A, B, C, 3, 10, 54);
            RoundFourStep(ref C, D, A, B, 10, 15, 55);
            RoundFourStep(ref B, C, D, A, 1, 21, 56);
            RoundFourStep(ref A, B, C, D, 8, 6, 57);
            RoundFourStep(ref D, A, B, C, 15, 10, 58);
            RoundFourStep(ref C, D, A, B, 6, 15, 59);
            RoundFourStep(ref B, C, D, A, 13, 21, 60);
            RoundFourStep(ref A, B, C, D, 4, 6, 61);
            RoundFourStep(ref D, A, B, C, 11, 10, 62);
            RoundFourStep(ref C, D, A, B, 2, 15, 63);
            RoundFourStep(ref B, C, D, A, 9, 21, 64);

            // Adding the saved inputs chains this block's result onto the value left by the
            // previous block.
            A += prevA;
            B += prevB;
            C += prevC;
            D += prevD;
        }

        protected byte[] PadMessage()
        {
            // append padding bits - see en.wikipedia.org/wiki/MD5#Algorithm
            var unpaddedBit = (message.Length * 8) % 512; // amount of bits not yet padded.
            // Gives the number of bits from the end of the message up to 448 mod 512. The outer +
            // 512 and % 512 keep the result non-negative, because C# % can return a negative
            // value. For a 60-byte message: 480 bits, then (448 - 480) % 512 = -32, and adding 512
            // gives 480 bits, i.e. 60 bytes, for 128 bytes in total.
            var paddedBits = (((448 - unpaddedBit) % 512) + 512) % 512;
            // A message that already ends at 448 mod 512 still needs room for the 0x80 byte, so a
            // whole extra 512 bits is added; a 56-byte message grows to 128 bytes.
            if (paddedBits == 0)
                paddedBits = 512;

            // append length as 64 bit integer.
            ulong messageLength = ((ulong)message.Length) * 8;

            // Message plus padding plus the 8-byte length, which always comes to a multiple of 64.
            // The new array is zero-filled, so every padding byte after 0x80 is zero.
            var bytesNeeded = (uint)((uint)message.Length + ((uint)paddedBits / 8) + 8);
            var pBuffer = new byte[bytesNeeded];

            for (var i = 0; i < message.Length; ++i)
            {
                pBuffer[i] = message[i];
            }

            // append padded bits - see: http://www.plasmalink.com/w3615_m2m/html/developerworks/java/jw-md5.html
            pBuffer[message.Length] |= 0x80;

            // append length - see: http://www.plasmalink.com/w3615_m2m/html/developerworks/java/jw-md5.html
            for (var i = 8; i > 0; --i)
            {
                // Writes the bit length little-endian into the last 8 bytes: i = 8 puts the low
                // byte at bytesNeeded - 8. A 3-byte message stores 0x18 (24) at byte 56, and the
                // bytes after it are zero.
                pBuffer[bytesNeeded - i] = (byte)((messageLength >> ((8 - i) * 8)) & (ulong)0xff);
            }

            return pBuffer;
        }

        /// <summary>
        /// sourceOffset arrives as a block index; shifting it left by 6 turns it into a byte offset
        /// (times 64).
        /// </summary>
        protected void LoadBlockWords(byte[] pBuffer, uint sourceOffset)
        {
            // append the entire 512-bit block to the bottom of our d-word (32-bit) array.
            sourceOffset <<= 6;
            // scanOffset runs 0, 4, ..., 60, so the bound 61 still includes the last word. Each
            // word is assembled little-endian from four bytes.
            for (uint scanOffset = 0; scanOffset < 61; scanOffset += 4)
            {
                blockWords[(int)scanOffset >> 2] = ((((uint)pBuffer[sourceOffset + (scanOffset + 3)]) << 24) |
                                                      ((((uint)pBuffer[sourceOffset + (scanOffset + 2)]) << 16) |
                                                        ((((uint)pBuffer[sourceOffset + (scanOffset + 1)]) << 8) |
                                                           ((uint)pBuffer[sourceOffset + (scanOffset)]))));
            }
        }

        public static string HashString(string ansi7Text)
        {
            // Encodes as UTF-8 whatever the parameter name says. A null argument makes GetBytes
            // throw ArgumentNullException.
            return Md5Hasher.HashBytes(System.Text.Encoding.UTF8.GetBytes(ansi7Text));
        }

        public static string HashStringOrEmpty(string text)
        {
            // Null or empty text returns an empty string, not the digest of empty input.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            return Md5Hasher.HashBytes(System.Text.Encoding.UTF8.GetBytes(text));
        }

        public static string HashBytes(byte[] data)
        {
            // Any exception from the provider sends control to the in-class implementation, which
            // returns the same 32-character upper-case hex format.
            try
            {
                var sBuilder = new StringBuilder();

                var md5Csp = new MD5CryptoServiceProvider();
                var hash = md5Csp.ComputeHash(data);

                foreach (var t in hash)
                {
                    sBuilder.Append(t.ToString("X2"));
                }
                return sBuilder.ToString();
            }
            catch (Exception)
            {
                var md5 = new Md5Hasher();
                md5.SetBytes(data);
                return md5.GetHashString();
            }
        }

        public static byte[] HashStringToBytes(string text)
        {
            // The encoding happens outside the try, so a null text throws instead of reaching the
            // fallback.
            var data = System.Text.Encoding.UTF8.GetBytes(text);
            try
            {
                var md5Csp = new MD5CryptoServiceProvider();

                return md5Csp.ComputeHash(data);
            }
            catch (Exception)
            {
                var md5 = new Md5Hasher();
                md5.SetBytes(data);
                return md5.GetHashBytes();
            }
        }

        public static string HashFile(string filePath)
        {
            try
            {
                // Streams the file through the provider. On any exception the fallback opens the
                // file again and reads it all into memory, so a missing file throws a second time
                // from there.
                using (var stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    var sBuilder = new StringBuilder();

                    var md5Csp = new MD5CryptoServiceProvider();
                    var hash = md5Csp.ComputeHash(stream);

                    foreach (var t in hash)
                    {
                        sBuilder.Append(t.ToString("X2"));
                    }
                    return sBuilder.ToString();
                }
            }
            catch (Exception)
            {
                using (var stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    var bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);

                    var md5 = new Md5Hasher();
                    md5.SetBytes(bytes);
                    return md5.GetHashString();
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] GetHashBytes()
        {
            // Reflects the most recent SetText or SetBytes call.
            return state.ToBytes();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetHashString()
        {
            return state.ToString();
        }
    }
}
