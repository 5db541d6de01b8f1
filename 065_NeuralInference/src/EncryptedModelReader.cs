/*
 * Turns an encrypted model stream into plain bytes with AES. The key and IV are each derived from
 * two embedded strings through repeated SHA-256 steps in CombineHashes, and a 16-byte window is
 * cut from each 32-byte result. The stream begins with a four-byte length read unencrypted;
 * everything after it is decrypted, and the output is trimmed to that length.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace NeuralInference
{
    internal class EncryptedModelReader : IStreamByteReader
    {
        private static int keySalt = 49;
        private static int ivSalt = 51;

        private static int keyLength = 16;

        public byte[] ReadBytes(Stream encryptedStream)
        {
            SHA256 sha256 = SHA256.Create();

            byte[] key = DeriveKey(sha256);
            byte[] iv = DeriveIv(sha256);

            byte[] keyBytes = new byte[keyLength];
            for (int i = 0; i < keyLength; i++)
            {
                // Bytes 7 to 22 of the derived hash become the 16-byte AES-128 key. The IV below
                // takes bytes 5 to 20 of its own hash.
                keyBytes[i] = key[i + 7];
            }

            byte[] ivBytes = new byte[keyLength];
            for (int i = 0; i < keyLength; i++)
            {
                ivBytes[i] = iv[i + 5];
            }

            var cryptoProvider = new AesCryptoServiceProvider
            {
                Key = keyBytes,
                IV = ivBytes
            };

            MemoryStream decryptedStream = new MemoryStream();
            // The buffer is sized to the whole encrypted stream, which is larger than the
            // plaintext, so the stream must report Length. The surplus is dropped by the
            // length-bounded write.
            byte[] byteData = new byte[encryptedStream.Length];
            byte[] intData = new byte[4];

            // In read mode, the CryptoStream only pulls from encryptedStream when it is read. The
            // four prefix bytes taken directly below are therefore skipped by decryption.
            using (var cryptor = new CryptoStream(encryptedStream, cryptoProvider.CreateDecryptor(), CryptoStreamMode.Read))
            {
                int offset = 0;
                int read;
                // Loops until all four prefix bytes arrive or the stream ends.
                while (offset < 4 && (read = encryptedStream.Read(intData, offset, 4 - offset)) > 0)
                {
                    offset += read;
                }

                offset = 0;
                // CryptoStream may return fewer bytes than asked, so reading continues until it
                // returns 0.
                while ((read = cryptor.Read(byteData, offset, byteData.Length - offset)) > 0)
                {
                    offset += read;
                }
            }

            // BitConverter reads the prefix in the machine's byte order.
            int length = BitConverter.ToInt32(intData, 0);
            decryptedStream.Write(byteData, 0, length);

            return decryptedStream.ToArray();
        }

        private static byte[] DeriveKey(HashAlgorithm hash)
        {
            string[] variable = { "KEY_PART_1_PLACEHOLDER", "KEY_PART_2_PLACEHOLDER" };
            return CombineHashes(variable[0], variable[1], hash, keySalt);
        }

        private static byte[] DeriveIv(HashAlgorithm hash)
        {
            string[] parts = { "IV_PART_1_PLACEHOLDER", "IV_PART_2_PLACEHOLDER" };
            return CombineHashes(parts[0], parts[1], hash, ivSalt);
        }

        /// <summary>
        /// Hashes the second string, adds the first string's hash to it byte by byte, then hashes
        /// that sum. The same HashAlgorithm instance serves all three ComputeHash calls.
        /// </summary>
        private static byte[] CombineHashes(string first, string second, HashAlgorithm hash, int salt)
        {
            byte[] firstHash = HashToPrintable(System.Text.Encoding.ASCII.GetBytes(first), hash, salt);
            return HashToPrintable(AddBytes(HashToPrintable(System.Text.Encoding.ASCII.GetBytes(second), hash, salt), firstHash), hash, salt);
        }

        /// <summary>
        /// Each hash byte is reduced mod 125 to 0..124, and values below 48 get the salt added.
        /// With salt 49, byte 200 becomes 75 and stays, while byte 130 becomes 5 and then 54. For
        /// salts 49 and 51, every output byte lands in 48..124.
        /// </summary>
        private static byte[] HashToPrintable(byte[] data, HashAlgorithm hash, int salt)
        {
            MemoryStream memoryStream = new MemoryStream(data);
            byte[] nextBytes = hash.ComputeHash(memoryStream);
            for (int i = 0; i < nextBytes.Length; i++)
            {
                nextBytes[i] = (byte)(nextBytes[i] % 125);
                if (nextBytes[i] < 48)
                {
                    nextBytes[i] += (byte)salt;
                }
            }

            return nextBytes;
        }

        private static byte[] AddBytes(byte[] target, byte[] addend)
        {
            // Modifies target in place with wraparound: 200 + 100 gives 44. The addend must be at
            // least as long as target.
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = (byte)(target[i] + addend[i]);
            }

            return target;
        }
    }
}
