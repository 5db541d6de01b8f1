/*
 * Decrypts a model stream with AES, using a 16-byte key and IV derived from built-in strings by
 * chained SHA-256 hashing. The stream opens with a 4-byte length read straight from the input,
 * followed by ciphertext read through a CryptoStream, and the decrypted buffer is cut to that
 * length. ModelFileLoader gives an instance to its ClassifierLoader as the byte reader.
 */
namespace NeuralInference
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    internal class ModelDecryptor2 : IStreamByteReader
    {
        /// <summary>
        /// FirstIterations and SecondIterations are the shift values HashToPrintable adds for key
        /// and IV derivation, not loop counts.
        /// </summary>
        internal static int FirstIterations = 55;
        internal static int SecondIterations = 50;
        internal static int KeySize = 16;
        private static int KeyOffset = 10;
        private static int IvOffset = 8;

        public byte[] ReadBytes(Stream input)
        {
            var sha = SHA256.Create();

            // Key and IV come from separate string pairs hashed with one SHA256 instance;
            // KeyOffset 10 takes hash bytes 10 to 25 as the key and IvOffset 8 takes bytes 8 to 23
            // as the IV, both inside the 32-byte hash.
            var key = DeriveKey(sha);
            var iv = DeriveIv(sha);

            var aesKey = new byte[KeySize];
            for (int i = 0; i < KeySize; i++)
            {
                aesKey[i] = key[i + KeyOffset];
            }

            var aesIv = new byte[KeySize];
            for (int i = 0; i < KeySize; i++)
            {
                aesIv[i] = iv[i + IvOffset];
            }
            
            var aes = new AesCryptoServiceProvider
            {
                Key = aesKey,
                IV = aesIv
            };
            
            var output = new MemoryStream();
            byte[] buffer = new byte[input.Length];

            byte[] lengthBytes = new byte[4];

            using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                // The length prefix is read from the raw input before anything is read through
                // cryptoStream, so those 4 bytes are not decrypted and the ciphertext starts right
                // after them.
                input.Read(lengthBytes, 0, 4);
                cryptoStream.Read(buffer, 0, (int)input.Length);
            }

            // The prefix, read with BitConverter in machine byte order, gives how many decrypted
            // bytes to keep; the rest of buffer is dropped.
            int length = BitConverter.ToInt32(lengthBytes, 0);

            output.Write(buffer, 0, length);

            return output.ToArray();
        }

        private static byte[] DeriveKey(HashAlgorithm hash)
        {
            var first = "<KEY_SECRET_1>";
            var second = "<KEY_SECRET_2>";

            return Combine(first, second, hash, FirstIterations);
        }

        private static byte[] DeriveIv(HashAlgorithm hash)
        {
            var first = "<IV_SECRET_1>";
            var second = "<IV_SECRET_2>";

            return Combine(first, second, hash, SecondIterations);
        }

        /// <summary>
        /// Hashes the second string and the first string separately, adds the two results byte by
        /// byte, then hashes that sum again, each hash passing through HashToPrintable.
        /// </summary>
        private static byte[] Combine(string first, string second, HashAlgorithm hash, int shift)
        {
            byte[] firstHash = HashToPrintable(System.Text.Encoding.ASCII.GetBytes(first), hash, shift);
            return HashToPrintable(AddBytes(HashToPrintable(System.Text.Encoding.ASCII.GetBytes(second), hash, shift), firstHash), hash, shift);
        }

        private static byte[] HashToPrintable(byte[] data, HashAlgorithm hash, int shift)
        {
            var dataStream = new MemoryStream(data);
            byte[] result = hash.ComputeHash(dataStream);

            for (int i = 0; i < result.Length; i++)
            {
                // Maps each hash byte into 48 to 124: 200 becomes 75 and stays, while 130 becomes
                // 5 and, with shift 55, ends at 60.
                result[i] = (byte)(result[i] % 125);
                if (result[i] < 48)
                {
                    result[i] += (byte)shift;
                }
            }

            return result;
        }

        private static byte[] AddBytes(byte[] target, byte[] addend)
        {
            // Adds in place into target and returns it; addend must be at least as long as target,
            // and with HashToPrintable inputs each sum is at most 248.
            for (int i = 0; i < target.Length; i++)
                target[i] = (byte)(target[i] + addend[i]);
            return target;
        }
    }
}
