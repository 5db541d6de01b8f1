/*
 * Decrypts model weight files for ModelBytesLoader. ModelKeyDeriver derives an AES key and IV from
 * fixed strings by hashing them with SHA-256 and reshaping the hash bytes. It then reads a plain
 * 4-byte length prefix, decrypts the rest of the stream and returns exactly that many bytes.
 * ModelBytesLoader keeps one static deriver and ClassifierLoader, which RegionScorer uses to read
 * its weights.
 */
using System.IO;
using System.Security.Cryptography;

namespace NeuralInference
{
    /// <summary>
    /// Класс расшифровки файла весов
    /// </summary>
    internal sealed class ModelKeyDeriver : IStreamByteReader
    {
        /// <summary>
        /// stream must be seekable, since Length is read, and positioned at the 4-byte length
        /// prefix that precedes the ciphertext.
        /// </summary>
        public byte[] ReadBytes(Stream stream)
        {
            // One SHA256 instance is reused for every hash in both derivations.
            SHA256 hash = SHA256.Create();

            byte[] keySource = DeriveKeySource(hash);
            byte[] ivSource = DeriveIvSource(hash);

            // Key and IV are 16 bytes each, giving AES-128; the key takes bytes 7 to 22 and the IV
            // bytes 5 to 20 of their 32-byte sources.
            byte[] key = new byte[blockSize];

            for (int i = 0; i < blockSize; i++)
            {
                key[i] = keySource[i + 7];
            }

            byte[] iv = new byte[blockSize];

            for (int j = 0; j < blockSize; j++)
            {
                iv[j] = ivSource[j + 5];
            }

            AesCryptoServiceProvider aes = new AesCryptoServiceProvider { Key = key, IV = iv };

            MemoryStream output = new MemoryStream();

            byte[] decrypted = new byte[stream.Length];

            byte[] lengthBytes = new byte[4];

            using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                // The length prefix is read from the raw stream before the CryptoStream pulls any
                // data, so decryption starts right after those 4 bytes; reading it later would
                // shift the ciphertext.
                stream.Read(lengthBytes, 0, 4);
                cryptoStream.Read(decrypted, 0, (int)stream.Length);
            }

            // BitConverter uses the machine's byte order; on a little-endian machine the prefix 00
            // 10 00 00 gives 4096, so only 4096 decrypted bytes are kept and the rest of the
            // buffer is dropped.
            int length = System.BitConverter.ToInt32(lengthBytes, 0);
            output.Write(decrypted, 0, length);

            return output.ToArray();
        }

        /// <summary>
        /// These shifts are added to clamped hash bytes below 48 in HashAndClamp, so the key and IV
        /// sources differ even for equal inputs.
        /// </summary>
        static int keyShift = 49;
        static int ivShift = 51;

        static byte[] DeriveKeySource(HashAlgorithm hashAlgorithm)
        {
            var password = "<key-password>";
            var salt = "<key-salt>";
            return DeriveBytes(password, salt, hashAlgorithm, keyShift);
        }

        static byte[] DeriveIvSource(HashAlgorithm hashAlgorithm)
        {
            var password = "<iv-password>";
            var salt = "<iv-salt>";
            return DeriveBytes(password, salt, hashAlgorithm, ivShift);
        }

        /// <summary>
        /// Hashes the password, separately hashes the salt, adds the two byte by byte and hashes
        /// that sum, clamping each hash; the result is 32 bytes.
        /// </summary>
        private static byte[] DeriveBytes(string password, string salt, HashAlgorithm hashAlgorithm, int shift)
        {
            byte[] passwordHash = HashAndClamp(System.Text.Encoding.ASCII.GetBytes(password), hashAlgorithm, shift);
            byte[] result = HashAndClamp(AddBytes(HashAndClamp(System.Text.Encoding.ASCII.GetBytes(salt), hashAlgorithm, shift), passwordHash), hashAlgorithm, shift);
            return result;
        }

        private static byte[] HashAndClamp(byte[] data, HashAlgorithm hashAlgorithm, int shift)
        {
            MemoryStream dataStream = new MemoryStream(data);
            byte[] result = hashAlgorithm.ComputeHash(dataStream);
            for (int i = 0; i < result.Length; i++)
            {
                // Each byte is reduced into 0..124, and values under 48 are raised by shift. With
                // shift 49, 200 becomes 75 and stays, while 130 becomes 5 and then 54. Every
                // result lies in 48..124 for both shifts used.
                result[i] = (byte)(result[i] % 125);
                if (result[i] < 48)
                {
                    result[i] += (byte)shift;
                }
            }
            return result;
        }

        /// <summary>
        /// Changes target in place and returns it; addend must be at least as long as target, which
        /// holds for two 32-byte hashes, and the byte cast wraps each sum modulo 256.
        /// </summary>
        static byte[] AddBytes(byte[] target, byte[] addend)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = (byte)(target[i] + addend[i]);
            }

            return target;
        }

        static int blockSize = 16;
    }

    /// <summary>
    /// Класс чтения весов
    /// </summary>
    public static class ModelBytesLoader
    {
        /// <summary>
        /// Combines the folder and file name and lets the static ClassifierLoader, wired to
        /// ModelKeyDeriver, read and decrypt the file.
        /// </summary>
        public static byte[] ReadModelBytes(string directory, string fileName)
        {
            var path = Path.Combine(directory, fileName);
            return loader.LoadClassifier(path);
        }

        private static readonly ModelKeyDeriver keyDeriver = new ModelKeyDeriver();

        private static readonly ClassifierLoader loader = new ClassifierLoader(keyDeriver, 3);
    }

}
