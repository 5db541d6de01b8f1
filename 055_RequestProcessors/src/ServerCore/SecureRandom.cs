using System;
using System.Security.Cryptography;

namespace ServerCore
{
    /// <summary>Cryptographic random numbers (RandomNumberGenerator.GetInt32 of newer frameworks, for net48).</summary>
    public static class SecureRandom
    {
        /// <summary>A uniformly random number in [0, toExclusive).</summary>
        public static int GetInt32(int toExclusive)
        {
            if (toExclusive <= 0)
                throw new ArgumentOutOfRangeException(nameof(toExclusive));
            var bytes = new byte[4];
            uint limit = uint.MaxValue - uint.MaxValue % (uint)toExclusive;
            using (var rng = RandomNumberGenerator.Create())
            {
                while (true)
                {
                    rng.GetBytes(bytes);
                    uint value = BitConverter.ToUInt32(bytes, 0);
                    if (value < limit)
                        return (int)(value % (uint)toExclusive);
                }
            }
        }
    }
}
