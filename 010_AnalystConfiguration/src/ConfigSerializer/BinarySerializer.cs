using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Gardalor.ClientServer;

namespace ConfigSerializer
{
    /// <summary>
    /// Binary form of the config objects, as stored and sent between servers.
    /// </summary>
    public static class BinarySerializer
    {
        public static byte[] Serialize(object value)
        {
            using (var ms = new MemoryStream())
            {
                Serialize(ms, value);
                return ms.ToArray();
            }
        }

        public static void Serialize(Stream stream, object value)
        {
            new BinaryFormatter().Serialize(stream, value);
        }

        public static object Deserialize(Stream stream)
        {
            return new BinaryFormatter().Deserialize(stream);
        }

        public static T Deserialize<T>(Stream stream)
        {
            return (T)Deserialize(stream);
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var ms = new MemoryStream(data))
                return Deserialize<T>(ms);
        }

        /// <summary>The serialized bytes of the config: what its hash is taken over.</summary>
        public static byte[] SerializeForHash(Gardalor.Config.CommonConfig config)
        {
            return Serialize(config);
        }

        public static T DeepCopy<T>(T value)
        {
            return Deserialize<T>(Serialize(value));
        }
    }

    /// <summary>
    /// Copies of requests: to send a request on without touching the caller's, or to read a
    /// wrapped request as its own type.
    /// </summary>
    public static class RequestConverter
    {
        public static T DeepClone<T>(T value)
        {
            return BinarySerializer.DeepCopy(value);
        }

        public static T CloneRequest<T>(T request) where T : ServerRequest
        {
            return BinarySerializer.DeepCopy(request);
        }

        public static T Impersonate<T>(object request)
        {
            var bytes = request as byte[];
            return bytes != null ? BinarySerializer.Deserialize<T>(bytes) : (T)(object)BinarySerializer.DeepCopy(request);
        }
    }
}
