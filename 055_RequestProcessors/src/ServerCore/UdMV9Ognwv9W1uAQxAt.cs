using System;

namespace ServerCore
{
    /// <summary>Binary values as text in the HTTP answers.</summary>
    public static class UdMV9Ognwv9W1uAQxAt
    {
        /// <summary>The bytes as Base64.</summary>
        public static string ugkgwao7a7(byte[] bytes) => Convert.ToBase64String(bytes);
    }
}
