/*
 * Decrypts model files with AES, using a key and IV derived from fixed strings rather than read
 * from the file. For each, two strings are hashed with SHA-256 through HashToPrintable, the two
 * hashes are added byte by byte, and the sum is hashed the same way again. Sixteen bytes from a
 * fixed offset in each result become the key and the IV. ReadBytes then reads a 4-byte length
 * prefix followed by the encrypted body, and keeps only that many decrypted bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using CommonTools;

namespace NeuralInference
{
	internal class ModelDecryptor : IStreamByteReader
	{
		/// <summary>
		/// KeyOffset and IvOffset are the shifts HashToPrintable adds to low hash bytes when
		/// deriving the key and the IV material.
		/// </summary>
		internal static int KeyOffset = 55;
		internal static int IvOffset = 50;
		internal static int KeySize = 16;
		/// <summary>
		/// keyStart and ivStart are start positions in the 32-byte derived arrays; with KeySize 16,
		/// the key takes bytes 10 to 25 and the IV takes bytes 8 to 23.
		/// </summary>
		private static int keyStart = 10;
		private static int ivStart = 8;

		public byte[] ReadBytes(Stream input)
		{
			SHA256 sha = SHA256.Create();
			byte[] keyParts = DeriveKeyMaterial(sha);
			byte[] ivParts = DeriveIvMaterial(sha);
			var key = new byte[KeySize];
			for (int i = 0; i < KeySize; i++)
			{
				key[i] = keyParts[i + keyStart];
			}
			var iv = new byte[KeySize];
			for (int i2 = 0; i2 < KeySize; i2++)
			{
				iv[i2] = ivParts[i2 + ivStart];
			}
			var provider = new AesCryptoServiceProvider
				{
					Key = key,
					IV = iv
				};
			var memoryStream = new MemoryStream();
			var bytes = new byte[input.Length];
			var lengthBytes = new byte[4];
			using (var stream = new CryptoStream(input, provider.CreateDecryptor(), CryptoStreamMode.Read))
			{
				// These 4 bytes are read from the underlying input, not through the CryptoStream,
				// so the length prefix is stored unencrypted and decryption starts right after it.
				input.Read(lengthBytes, 0, 4);
				stream.Read(bytes, 0, (int)input.Length);
			}
			// The prefix is interpreted in the machine's byte order, as BitConverter does.
			int length = BitConverter.ToInt32(lengthBytes, 0);
			// Only the first length bytes of the decrypted buffer are kept, and the rest of the
			// buffer is dropped.
			memoryStream.Write(bytes, 0, length);
			return memoryStream.ToArray();
		}

		private static byte[] DeriveKeyMaterial(HashAlgorithm hash)
		{
			string text;
			string text2;
			text = "FaceRecKey1";
			text2 = "FaceRecKey2";
			return CombineHashes(text, text2, hash, KeyOffset);
		}

		private static byte[] DeriveIvMaterial(HashAlgorithm hash)
		{
			string text;
			string text2;
			text = "FaceRecIv1";
			text2 = "FaceRecIv2";
			return CombineHashes(text, text2, hash, IvOffset);
		}

		private static byte[] CombineHashes(string first, string second, HashAlgorithm hash, int shift)
		{
			// The hash of the second string comes first, and the sum is hashed once more with the
			// same shift.
			return HashToPrintable(AddBytes(HashToPrintable(System.Text.Encoding.ASCII.GetBytes(second),
				hash, shift), HashToPrintable(System.Text.Encoding.ASCII.GetBytes(first), hash, shift)), hash, shift);
		}

		private static byte[] HashToPrintable(byte[] data, HashAlgorithm hash, int shift)
		{
			var memoryStream = new MemoryStream(data);
			byte[] array = hash.ComputeHash(memoryStream);
			for (int i = 0; i < array.Length; i++)
			{
				// Reducing modulo 125 gives 0 to 124, and values below 48 are raised by shift. For
				// example, with shift 55, a byte of 130 becomes 5 and then 60, while 200 becomes
				// 75 and stays.
				array[i] = (byte)(array[i] % 125);
				if (array[i] < 48)
				{
					array[i] += (byte)shift;
				}
			}
			return array;
		}

		private static byte[] AddBytes(byte[] target, System.Collections.Generic.IReadOnlyList<byte> addend)
		{
			for (int i = 0; i < target.Length; i++)
			{
				// The sum wraps modulo 256, and target is modified in place as well as returned.
				target[i] = (byte)(target[i] + addend[i]);
			}
			return target;
		}
	}
}
