/*
 * Wraps BinaryFormatter to turn objects into bytes, streams or Base64 strings and back, and makes
 * deep copies by a round trip. Every public overload funnels into SerializeInternal or
 * DeserializeInternal. Writing always uses NetCoreSerializationBinder, and reading always wraps it
 * in SecuritySerializationBinder, so a caller's binder can add name mappings but every read type
 * still goes through the allow-list check. The Try variants catch only ThreadAbortException and
 * return null in that case; all other exceptions, including InsecureTypeDetectedException, reach
 * the caller.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace CommonTools
{
    /// <summary>
    /// Предоставляет функции для сериализации и десериализации объектов через BinaryFormatter
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// Сериализует объект в byte[]
        /// </summary>
        public static byte[] Serialize(object obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            return SerializeInternal(obj);
        }

        /// <summary>
        /// Сериализует объект в поток
        /// </summary>
        public static void Serialize(Stream stream, object obj)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            SerializeInternal(stream, obj);
        }

        public static void Serialize(Stream stream, object obj, SerializationBinder sb)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            if (sb == null)
                throw new ArgumentNullException(nameof(sb));

            SerializeInternal(stream, obj, sb);
        }

        /// <summary>
        /// Десериализует объект из byte[]
        /// </summary>
        public static object Deserialize(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));

            // Deserializing into object means the final cast cannot fail.
            return DeserializeInternal<object>(bytes);
        }

        public static object Deserialize(byte[] bytes, SerializationBinder sb)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));

            if (sb == null)
                throw new ArgumentNullException(nameof(sb));

            return DeserializeInternal<object>(bytes, sb);
        }

        /// <summary>
        /// Десериализует объект из потока
        /// </summary>
        public static object Deserialize(Stream stream)
        {
            return DeserializeInternal<object>(stream);
        }

        public static object Deserialize(Stream stream, SerializationBinder sb)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (sb == null)
                throw new ArgumentNullException(nameof(sb));

            return DeserializeInternal<object>(stream, sb);
        }

        /// <summary>
        /// Десериализует объект из byte[]
        /// </summary>
        public static T Deserialize<T>(byte[] bytes) where T : class
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));

            // The cast in DeserializeInternal throws InvalidCastException when the root object of
            // the stream is not a T.
            return DeserializeInternal<T>(bytes);
        }

        public static T Deserialize<T>(byte[] bytes, SerializationBinder sb)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));

            if (sb == null)
                throw new ArgumentNullException(nameof(sb));

            return DeserializeInternal<T>(bytes, sb);
        }

        /// <summary>
        /// Десериализует объект из потока
        /// </summary>
        public static T Deserialize<T>(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            return DeserializeInternal<T>(stream);
        }

        public static T Deserialize<T>(Stream stream, SerializationBinder sb)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (sb == null)
                throw new ArgumentNullException(nameof(sb));

            return DeserializeInternal<T>(stream, sb);
        }

        /// <summary>
        /// Сериализует объект в byte[]
        /// </summary>
        public static byte[] TrySerialize(object obj)
        {
            try
            {
                return SerializeInternal(obj);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        /// <summary>
        /// Сериализует объект Base64 строку
        /// </summary>
        public static string TrySerializeBase64(object obj)
        {
            try
            {
                var bytes = SerializeInternal(obj);
                return bytes == null ? null : Convert.ToBase64String(bytes);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        /// <summary>
        /// Десериализует объект из Base64 строку
        /// </summary>
        public static object TryDeserializeBase64(string str)
        {
            try
            {
                // Convert.FromBase64String throws on null or malformed input, and only
                // ThreadAbortException is caught here.
                var bytes = Convert.FromBase64String(str);
                return DeserializeInternal<object>(bytes);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static object TryDeserialize(byte[] bytes)
        {
            try
            {
                return DeserializeInternal<object>(bytes);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static object TryDeserialize(byte[] bytes, SerializationBinder sb)
        {
            try
            {
                return DeserializeInternal<object>(bytes, sb);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static object TryDeserialize(MemoryStream stream)
        {
            try
            {
                return DeserializeInternal<object>(stream);
            }
            catch (ThreadAbortException)
            {
            }

            return null;
        }

        public static T GetDeepCopy<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                SerializeInternal(stream, obj);
                // Rewinds to the first written byte; without this the stream sits at its end and
                // deserialization throws. The copy also requires every object in the graph to be
                // serializable and to pass the allow-list check.
                stream.Position = 0;
                return DeserializeInternal<T>(stream);
            }
        }

        private static byte[] SerializeInternal(object obj)
        {
            using (var stream = new MemoryStream())
            {
                SerializeInternal(stream, obj);
                // ToArray returns only the bytes written, not the whole internal buffer.
                return stream.ToArray();
            }
        }

        private static void SerializeInternal(Stream stream, object obj, SerializationBinder sb = null)
        {
            // The work sits in finally because the runtime does not abort a thread inside a
            // finally block, so a ThreadAbortException cannot cut a write or read off halfway.
            try
            {
            }
            finally
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new NetCoreSerializationBinder(sb);
                bf.Serialize(stream, obj);
            }
        }

        private static T DeserializeInternal<T>(byte[] bytes, SerializationBinder sb = null)
        {
            using (var stream = new MemoryStream(bytes))
            {
                // The MemoryStream reads the caller's array in place; disposing it does not touch
                // that array.
                return DeserializeInternal<T>(stream, sb);
            }
        }

        private static T DeserializeInternal<T>(Stream stream, SerializationBinder sb = null)
        {
            T obj;
            try
            {
            }
            finally
            {
                BinaryFormatter bf = new BinaryFormatter();
                // Binder chain for reading: SecuritySerializationBinder, then
                // NetCoreSerializationBinder, then the caller's binder, which may be null. The
                // security binder resolves and checks first, then returns whatever the mapping
                // chain produced.
                sb = new NetCoreSerializationBinder(sb);
                bf.Binder = new SecuritySerializationBinder(sb);
                obj = (T)bf.Deserialize(stream);
            }
            return obj;
        }
    }
}
