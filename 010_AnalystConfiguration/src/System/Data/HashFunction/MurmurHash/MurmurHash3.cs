// Stand-in for the System.Data.HashFunction.MurmurHash package (not available here): the members
// CommonConfigHashingExtension calls, computing MurmurHash3 (x86 32-bit, x64 128-bit) as published.
using System;
using System.Text;

namespace System.Data.HashFunction
{
    public interface IHashValue
    {
        byte[] Hash { get; }
        string AsHexString();
    }

    internal class HashValue : IHashValue
    {
        public HashValue(byte[] hash)
        {
            Hash = hash;
        }

        public byte[] Hash { get; }

        public string AsHexString()
        {
            var sb = new StringBuilder(Hash.Length * 2);
            foreach (var b in Hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}

namespace System.Data.HashFunction.MurmurHash
{
    [Serializable]

    public class MurmurHash3Config
    {
        public int HashSizeInBits { get; set; } = 32;
        public uint Seed { get; set; }
    }

    public interface IMurmurHash3
    {
        IHashValue ComputeHash(byte[] data);
    }

    [Serializable]

    public class MurmurHash3Factory
    {
        public static MurmurHash3Factory Instance { get; } = new MurmurHash3Factory();

        public IMurmurHash3 Create(MurmurHash3Config config)
        {
            if (config.HashSizeInBits != 32 && config.HashSizeInBits != 128)
                throw new ArgumentOutOfRangeException(nameof(config), "HashSizeInBits must be 32 or 128");
            return new MurmurHash3(config);
        }
    }

    internal class MurmurHash3 : IMurmurHash3
    {
        private readonly MurmurHash3Config _config;

        public MurmurHash3(MurmurHash3Config config)
        {
            _config = config;
        }

        public IHashValue ComputeHash(byte[] data)
        {
            return new HashValue(_config.HashSizeInBits == 32 ? Hash32(data, _config.Seed) : Hash128(data, _config.Seed));
        }

        private static uint Rotl32(uint x, int r) => (x << r) | (x >> (32 - r));
        private static ulong Rotl64(ulong x, int r) => (x << r) | (x >> (64 - r));

        private static uint Fmix32(uint h)
        {
            h ^= h >> 16; h *= 0x85ebca6b; h ^= h >> 13; h *= 0xc2b2ae35; h ^= h >> 16;
            return h;
        }

        private static ulong Fmix64(ulong k)
        {
            k ^= k >> 33; k *= 0xff51afd7ed558ccdUL; k ^= k >> 33; k *= 0xc4ceb9fe1a85ec53UL; k ^= k >> 33;
            return k;
        }

        private static byte[] Hash32(byte[] data, uint seed)
        {
            const uint c1 = 0xcc9e2d51, c2 = 0x1b873593;
            uint h1 = seed;
            int len = data.Length, nblocks = len / 4;
            for (int i = 0; i < nblocks; i++)
            {
                uint k1 = BitConverter.ToUInt32(data, i * 4);
                k1 *= c1; k1 = Rotl32(k1, 15); k1 *= c2;
                h1 ^= k1; h1 = Rotl32(h1, 13); h1 = h1 * 5 + 0xe6546b64;
            }
            uint k = 0;
            int tail = nblocks * 4;
            switch (len & 3)
            {
                case 3: k ^= (uint)data[tail + 2] << 16; goto case 2;
                case 2: k ^= (uint)data[tail + 1] << 8; goto case 1;
                case 1: k ^= data[tail]; k *= c1; k = Rotl32(k, 15); k *= c2; h1 ^= k; break;
            }
            h1 ^= (uint)len;
            return BitConverter.GetBytes(Fmix32(h1));
        }

        private static byte[] Hash128(byte[] data, uint seed)
        {
            const ulong c1 = 0x87c37b91114253d5UL, c2 = 0x4cf5ad432745937fUL;
            ulong h1 = seed, h2 = seed;
            int len = data.Length, nblocks = len / 16;
            for (int i = 0; i < nblocks; i++)
            {
                ulong k1 = BitConverter.ToUInt64(data, i * 16), k2 = BitConverter.ToUInt64(data, i * 16 + 8);
                k1 *= c1; k1 = Rotl64(k1, 31); k1 *= c2; h1 ^= k1;
                h1 = Rotl64(h1, 27); h1 += h2; h1 = h1 * 5 + 0x52dce729;
                k2 *= c2; k2 = Rotl64(k2, 33); k2 *= c1; h2 ^= k2;
                h2 = Rotl64(h2, 31); h2 += h1; h2 = h2 * 5 + 0x38495ab5;
            }
            ulong t1 = 0, t2 = 0;
            int tail = nblocks * 16, rem = len & 15;
            for (int j = rem - 1; j >= 8; j--) t2 ^= (ulong)data[tail + j] << ((j - 8) * 8);
            if (rem > 8) { t2 *= c2; t2 = Rotl64(t2, 33); t2 *= c1; h2 ^= t2; }
            for (int j = Math.Min(rem, 8) - 1; j >= 0; j--) t1 ^= (ulong)data[tail + j] << (j * 8);
            if (rem > 0) { t1 *= c1; t1 = Rotl64(t1, 31); t1 *= c2; h1 ^= t1; }
            h1 ^= (ulong)len; h2 ^= (ulong)len;
            h1 += h2; h2 += h1;
            h1 = Fmix64(h1); h2 = Fmix64(h2);
            h1 += h2; h2 += h1;
            var result = new byte[16];
            Array.Copy(BitConverter.GetBytes(h1), 0, result, 0, 8);
            Array.Copy(BitConverter.GetBytes(h2), 0, result, 8, 8);
            return result;
        }
    }
}
