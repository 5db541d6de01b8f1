/*
 * Same AES scheme as the hard-hat reader, with different embedded strings, salts 55 and 50, and
 * windows starting at bytes 10 and 8. The four-byte length prefix is read straight from the
 * stream, and the rest is decrypted with one Read call into a buffer as large as the stream.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace NeuralInference
{
    internal class SecondaryModelReader : IStreamByteReader
    {
        /// <summary>
        /// These static fields are read on every ReadBytes call, so changing any of them changes
        /// every key and IV derived afterwards.
        /// </summary>
        internal static int KeySalt = 55;
        internal static int IvSalt = 50;

        internal static int KeyLength = 16;
        private static int keyOffset = 10;
        private static int ivOffset = 8;

        public byte[] ReadBytes(Stream encryptedStream)
        {
            SHA256 sha256 = SHA256.Create();

            byte[] key = DeriveKey(sha256);
            byte[] iv = DeriveIv(sha256);

            byte[] keyBytes = new byte[KeyLength];
            for (int i = 0; i < KeyLength; i++)
            {
                // Bytes 10 to 25 of the derived hash form the key. The IV loop below takes bytes 8
                // to 23.
                keyBytes[i] = key[i + keyOffset];
            }

            byte[] ivBytes = new byte[KeyLength];
            for (int i = 0; i < KeyLength; i++)
            {
                ivBytes[i] = iv[i + ivOffset];
            }

            var cryptoProvider = new AesCryptoServiceProvider
            {
                Key = keyBytes,
                IV = ivBytes
            };

            MemoryStream decryptedStream = new MemoryStream();
            byte[] byteData = new byte[encryptedStream.Length];
            byte[] intData = new byte[4];

            // The CryptoStream reads encryptedStream lazily, so the prefix read directly on the
            // next line stays outside decryption.
            using (var cryptor = new CryptoStream(encryptedStream, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Read))
            {
                encryptedStream.Read(intData, 0, 4);
                // The requested count is the full stream length, including the prefix and padding.
                // Only the first length bytes are kept afterwards.
                cryptor.Read(byteData, 0, (int)encryptedStream.Length);
            }

            // The prefix is decoded in the machine's byte order and bounds how much of byteData is
            // copied out.
            int length = BitConverter.ToInt32(intData, 0);
            decryptedStream.Write(byteData, 0, length);

            return decryptedStream.ToArray();
        }

        private static byte[] DeriveKey(HashAlgorithm hash)
        {
            string[] variable = { "KEY_PART_3_PLACEHOLDER", "KEY_PART_4_PLACEHOLDER" };
            return CombineHashes(variable[0], variable[1], hash, KeySalt);
        }

        private static byte[] DeriveIv(HashAlgorithm hash)
        {
            string[] parts = { "IV_PART_3_PLACEHOLDER", "IV_PART_4_PLACEHOLDER" };
            return CombineHashes(parts[0], parts[1], hash, IvSalt);
        }

        /// <summary>
        /// Hashes the second string, adds the first string's hash byte by byte with wraparound, and
        /// hashes the sum again.
        /// </summary>
        private static byte[] CombineHashes(string first, string second, HashAlgorithm hash, int salt)
        {
            byte[] firstHash = HashToPrintable(System.Text.Encoding.ASCII.GetBytes(first), hash, salt);
            return HashToPrintable(AddBytes(HashToPrintable(System.Text.Encoding.ASCII.GetBytes(second), hash, salt), firstHash), hash, salt);
        }

        private static byte[] HashToPrintable(byte[] data, HashAlgorithm hash, int salt)
        {
            MemoryStream memoryStream = new MemoryStream(data);
            byte[] nextBytes = hash.ComputeHash(memoryStream);
            for (int i = 0; i < nextBytes.Length; i++)
            {
                // Mod 125 keeps bytes in 0..124. With salt 55, byte 130 becomes 5 and then 60, so
                // every output byte lands in 48..124.
                nextBytes[i] = (byte)(nextBytes[i] % 125);
                if (nextBytes[i] < 48)
                {
                    nextBytes[i] += (byte)salt;
                }
            }

            return nextBytes;
        }

        /// <summary>
        /// Writes into target in place. The addend must be at least as long as target.
        /// </summary>
        private static byte[] AddBytes(byte[] target, byte[] addend)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = (byte)(target[i] + addend[i]);
            }

            return target;
        }
    }
}
