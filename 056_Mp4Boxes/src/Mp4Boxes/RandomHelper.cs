/*
 * Supplies random numbers from one shared Random, which is locked on every call, and random byte
 * arrays from a fresh cryptographic generator.
 */
using System;
using System.Security.Cryptography;

namespace Mp4Boxes
{
    public static class RandomHelper
    {
        private static readonly Random Rnd = new Random();

        /// <summary>
        /// maxValue is exclusive, so NextInRange(1, 6) returns a value from 1 to 5.
        /// </summary>
        public static int NextInRange(int minValue, int maxValue)
        {
            lock (Rnd)
                return Rnd.Next(minValue, maxValue);
        }

        public static int NextInt()
        {
            lock (Rnd)
                return Rnd.Next();
        }

        public static byte[] NextBytes(int byteQty)
        {
            var b = new byte[byteQty];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(b);
            return b;
        }
    }
}
