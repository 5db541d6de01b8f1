using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Tracking.Common
{
    /// <summary>
    /// Binary (BinaryFormatter) serialization of the tracking model: stored settings and zone event payloads.
    /// </summary>
    internal static class SerializationHelper
    {
        public static void Serialize(Stream stream, object obj)
        {
            new BinaryFormatter().Serialize(stream, obj);
        }

        public static object Deserialize(byte[] bytes, SerializationBinder sb)
        {
            using (var stream = new MemoryStream(bytes))
                return new BinaryFormatter { Binder = sb }.Deserialize(stream);
        }

        public static T Deserialize<T>(Stream stream) where T : class
        {
            return new BinaryFormatter().Deserialize(stream) as T;
        }
    }
}
