namespace Gardalor.Util
{
    public static class EqualityHelper
    {
        /// <summary>
        /// True for a missing array or one of zeros only.
        /// </summary>
        public static bool IsBytesEmpty(byte[] bytes)
        {
            if (bytes == null)
                return true;
            foreach (var b in bytes)
            {
                if (b != 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when both are null, or both serialize to the same bytes.
        /// </summary>
        public static bool AreObjectsTheSame(object a, object b)
        {
            if (a == null || b == null)
                return a == b;
            return AreBytesEquals(SerializationHelper.Serialize(a), SerializationHelper.Serialize(b));
        }

        public static bool AreBytesEquals(byte[] a, byte[] b)
        {
            if (a == null || b == null)
                return a == b;
            return a.Length == b.Length && AreBytesEquals(a, 0, a.Length, b, 0, b.Length);
        }

        public static bool AreBytesEquals(byte[] a, int aOffset, int aCount, byte[] b, int bOffset, int bCount)
        {
            if (a == null || b == null || aCount != bCount || aOffset + aCount > a.Length || bOffset + bCount > b.Length)
                return false;
            for (int i = 0; i < aCount; i++)
            {
                if (a[aOffset + i] != b[bOffset + i])
                    return false;
            }
            return true;
        }
    }
}
