using System;

namespace AgentCore
{
    public static class ReusableArrayExtensions
    {
        public static ReusableArraySegment<byte> AsReusable(this byte[] b)
        {
            return new ReusableArraySegment<byte>(b);
        }

        public static byte[] ToArray(this ReusableArraySegment<byte> rb)
        {
            byte[] copy = new byte[rb.GetCount()];
            Buffer.BlockCopy(rb.GetArray(), rb.GetOffset(), copy, 0, copy.Length);
            return copy;
        }

        public static ReusableArraySegment<byte> CopyPrefix(this ReusableArraySegment<byte> rb, int newMaxLength)
        {
            byte[] arr2 = new byte[newMaxLength];
            int len = newMaxLength;
            if (len > rb.GetCount())
                len = rb.GetCount();
            Buffer.BlockCopy(rb.GetArray(), rb.GetOffset(), arr2, 0, len);
            return new ReusableArraySegment<byte>(arr2, 0, len);
        }
    }
}
