using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace AgentCore
{
    public static class BinarySerializer
    {
        public static byte[] SerializeToBytes(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            return serializeToBytes(obj);
        }

        public static byte[] TrySerializeToBytes(object obj)
        {
            try
            {
                return serializeToBytes(obj);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static void SerializeToStream(Stream stream, object obj)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (obj == null)
                throw new ArgumentNullException("obj");

            serialize(stream, obj);
        }

        public static void SerializeToStreamWithBinder(Stream stream, object obj, System.Runtime.Serialization.SerializationBinder sb)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (sb == null)
                throw new ArgumentNullException("sb");

            serialize(stream, obj, sb);
        }

        public static string TrySerializeToBase64(object obj)
        {
            try
            {
                byte[] bytes = serializeToBytes(obj);
                return bytes == null ? null : Convert.ToBase64String(bytes);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static object TryDeserializeFromBase64(string base64bytes)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(base64bytes);
                return deserializeBytes<object>(bytes);
            }
            catch (ThreadAbortException)
            {
            }
            return null;
        }

        public static object DeserializeFromBytes(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");

            return deserializeBytes<object>(bytes, null);
        }

        public static object DeserializeFromBytesWithBinder(byte[] bytes, System.Runtime.Serialization.SerializationBinder sb)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            if (sb == null)
                throw new ArgumentNullException("sb");
            return deserializeBytes<object>(bytes, sb);
        }

        public static object TryDeserializeFromBytes(byte[] bytes)
        {
            try
            {
                return deserializeBytes<object>(bytes);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static object TryDeserializeFromBytesWithBinder(byte[] bytes, System.Runtime.Serialization.SerializationBinder sb)
        {
            try
            {
                return deserializeBytes<object>(bytes, sb);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static object DeserializeFromStream(Stream stream)
        {
            return deserialize<object>(stream, null);
        }

        public static object DeserializeFromStreamWithBinder(Stream stream, System.Runtime.Serialization.SerializationBinder sb)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (sb == null)
                throw new ArgumentNullException("sb");

            return deserialize<object>(stream, sb);
        }

        public static object TryDeserializeFromStream(MemoryStream stream)
        {
            try
            {
                return deserialize<object>(stream, null);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static T DeserializeFromBytesAs<T>(byte[] bytes)
            where T : class
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            return deserializeBytes<T>(bytes, null);
        }

        public static T DeserializeFromBytesWithBinderAs<T>(byte[] bytes, System.Runtime.Serialization.SerializationBinder sb)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            if (sb == null)
                throw new ArgumentNullException("sb");
            return deserializeBytes<T>(bytes, sb);
        }

        public static T DeserializeFromStreamAs<T>(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            return deserialize<T>(stream, null);
        }

        public static T DeserializeFromStreamWithBinderAs<T>(Stream stream, System.Runtime.Serialization.SerializationBinder sb)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (sb == null)
                throw new ArgumentNullException("sb");
            return deserialize<T>(stream, sb);
        }

        public static T DeepCopy<T>(T source)
        {
            T result;
            using (var stream = new MemoryStream())
            {
                serialize(stream, source);
                stream.Position = 0;
                result = deserialize<T>(stream);
            }

            return result;
        }

        private static byte[] serializeToBytes(object obj)
        {
            using (var ms = new MemoryStream())
            {
                serialize(ms, obj);
                return ms.ToArray();
            }
        }

        private static void serialize(Stream stream,
            object obj,
            System.Runtime.Serialization.SerializationBinder sb = null)
        {
            try
            {
            }
            finally
            {
                var formatter = new BinaryFormatter();
                formatter.Binder = new SecureSerializationBinder(sb);
                formatter.Serialize(stream, obj);
            }
        }

        private static ReceivedDataType deserializeBytes<ReceivedDataType>(
            byte[] bytes,
            System.Runtime.Serialization.SerializationBinder sb = null)
        {
            using (var ms = new MemoryStream(bytes))
            {
                return deserialize<ReceivedDataType>(ms, sb);
            }
        }

        private static RecivedType deserialize<RecivedType>(Stream stream,
            System.Runtime.Serialization.SerializationBinder sb = null)
        {
            RecivedType result;
            try
            {
            }
            finally
            {
                var formatter = new BinaryFormatter();
                sb = new SecureSerializationBinder(sb);
                formatter.Binder = new WhitelistSerializationBinder(sb);
                result = (RecivedType)formatter.Deserialize(stream);
            }

            return result;
        }
    }
}
