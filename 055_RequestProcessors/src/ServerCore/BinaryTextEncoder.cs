using System;

namespace ServerCore
{
    /// <summary>Binary values as text in the HTTP answers.</summary>
    public static class BinaryTextEncoder
    {
        /// <summary>The bytes as Base64.</summary>
        public static string ToBase64(byte[] bytes) => Convert.ToBase64String(bytes);
    }
}
