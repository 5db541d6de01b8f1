/*
 * Wraps BinaryFormatter in paired overloads. Byte-array versions put the bytes in a MemoryStream
 * and call the stream versions, which build a new formatter on each call, optionally with a
 * caller's SerializationBinder. The throwing variants let formatter exceptions escape. The Try and
 * Base64 variants catch every exception and return null, so a null result cannot say why it
 * failed. GetDeepCopy sends an object through a full serialize/deserialize round trip.
 * NetCoreSerializationBinder plugs into the binder overloads and only changes the names written
 * during serialization.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CommonTools {
    /// <summary>
    /// Класс для перфоманса сериализации объектов
    /// Интересный момент с Serializable - если на сервере не указываем атрибут сериализуемости - по умолчанию сериализация использует DynamicType
    /// А в клиенте который использует библиотеку - по умолчанию используется явная сериализация где сериализация происходит по атрибуту
    /// Поэтому в этом классе:
    /// - Сериализация - всегда явная и выставляется атрибут Serializable (на .Core версиях - не выставлять атрибут)
    /// - Десериализация - всегда неявная (серверы и клиенты должны уметь читать все поколения версий)
    /// </summary>
    public static class SerializationHelper {
        // Работает только в режиме Serializable, из-за отсутствия необходимых методов в версиях .Core
        public static byte[] Serialize(object obj) {
            // GetBuffer exposes the stream's whole internal buffer, which is usually larger than
            // what was written, so only the first Length bytes are copied out; e.g. a 300-byte
            // graph may sit in a 512-byte buffer and result gets exactly 300.
            MemoryStream memoryStream = new MemoryStream();
            Serialize(memoryStream, obj);
            byte[] buffer = memoryStream.GetBuffer();
            // Convert.ToInt32 throws OverflowException if the written length exceeds int.MaxValue.
            int len = Convert.ToInt32(memoryStream.Length);
            byte[] result = new byte[len];
            Buffer.BlockCopy(buffer, 0, result, 0, result.Length);
            return result;
        }

        public static void Serialize(Stream stream, object obj) {
            var bf = new BinaryFormatter();
            bf.Serialize(stream, obj);
        }

        public static void Serialize(Stream stream, object obj, SerializationBinder sb) {
            // The binder's BindToName decides the assembly and type names written to the stream;
            // TypesWhenNeeded writes type information only where the formatter requires it rather
            // than always.
            var bf = new BinaryFormatter {Binder = sb, TypeFormat = FormatterTypeStyle.TypesWhenNeeded};
            bf.Serialize(stream, obj);
        }

        public static object Deserialize(byte[] bytes) {
            return Deserialize(new MemoryStream(bytes));
        }

        public static object Deserialize(byte[] bytes, SerializationBinder sb) {
            return Deserialize(new MemoryStream(bytes), sb);
        }

        public static object Deserialize(Stream stream) {
            // No surrogate selector, and a context marked with all states; SerializationException
            // and other formatter errors propagate to the caller.
            var bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All));
            return bf.Deserialize(stream);
        }

        /// <summary>
        /// The binder is consulted for each type name read, so it can reject or redirect a type
        /// before any instance of it is created.
        /// </summary>
        public static object Deserialize(Stream stream, SerializationBinder sb) {
            var bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All)) {
                Binder = sb
            };
            return bf.Deserialize(stream);
        }

        public static T Deserialize<T>(byte[] bytes) {
            return Deserialize<T>(new MemoryStream(bytes));
        }

        public static T Deserialize<T>(byte[] bytes, SerializationBinder sb) {
            return Deserialize<T>(new MemoryStream(bytes), sb);
        }

        /// <summary>
        /// The cast throws InvalidCastException when the stream's root object is of another type; a
        /// null root with a value-type T throws NullReferenceException.
        /// </summary>
        public static T Deserialize<T>(Stream stream) {
            var bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All));
            return (T) bf.Deserialize(stream);
        }

        public static T Deserialize<T>(Stream stream, SerializationBinder sb) {
            var bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All)) {
                Binder = sb
            };
            return (T) bf.Deserialize(stream);
        }

        /// <summary>
        /// Any failure, for example a non-serializable member in the graph, is swallowed and
        /// reported only as null.
        /// </summary>
        public static byte[] TrySerialize(object obj) {
            try {
                return Serialize(obj);
            } catch (Exception) {
                return null;
            }
        }

        public static string TrySerializeBase64(object obj) {
            byte[] bytes = TrySerialize(obj);
            return bytes == null ? null : Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Catches FormatException from malformed Base64 and ArgumentNullException from a null
        /// string; the inner TryDeserialize already traps formatter errors itself.
        /// </summary>
        public static object TryDeserializeBase64(string str) {
            try {
                byte[] serializeData = Convert.FromBase64String(str);
                var result = TryDeserialize(serializeData);
                return result;
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// The MemoryStream is built outside any try, so a null array throws here instead of
        /// yielding null; the using block disposes the stream once deserialization ends.
        /// </summary>
        public static object TryDeserialize(byte[] bytes) {
            using (MemoryStream str = new MemoryStream(bytes)) {
                return TryDeserialize(str);
            }
        }

        public static object TryDeserialize(byte[] bytes, SerializationBinder sb) {
            using (MemoryStream str = new MemoryStream(bytes)) {
                return TryDeserialize(str, sb);
            }
        }

        public static object TryDeserialize(MemoryStream stream) {
            try {
                var bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All));
                return bf.Deserialize(stream);
            } catch (Exception) {
                return null;
            }
        }

        public static object TryDeserialize(MemoryStream stream, SerializationBinder sb) {
            try {
                var bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All)) {
                    Binder = sb
                };
                return bf.Deserialize(stream);
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// A null input returns default(T) without serializing; otherwise every object in the graph
        /// is rebuilt, so the copy shares no object instances with obj, and a non-serializable
        /// graph throws.
        /// </summary>
        public static T GetDeepCopy<T>(T obj) {
            if (obj == null) return default(T);
            return Deserialize<T>(Serialize(obj));
        }
    }

    /// <summary>
    /// Задачей этого класса было научить работать сериализацию/десериализацию с классами из .Core версий
    ///
    /// Далее, из-за особого режима Serializable, который реагирует на Identity и выбор на Bind(), в этом классе - итоговые типы, которые потом поиском подменяются в Bind(),
    /// приходится возвращать такие классы, у которых ссылка совпадает со ссылкой сборки, которая доступна данному коду, чтобы Bind в итоге отработал по совпадению ссылок, а не по совпадению строк
    ///
    /// Для того чтобы пользоваться этим классом è[ли сериализоваться, нужно просто наследоваться от SerializationBinder:
    /// var bf = new BinaryFormatter();
    /// bf.Binder = new NetCoreSerializationBinder();
    /// bf.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
    /// Либо использовать функции из класса SerializationHelper
    /// </summary>
    internal partial class NetCoreSerializationBinder : SerializationBinder {
        /// <summary>
        /// Returning null leaves type resolution to the formatter's default lookup from the
        /// assembly and type names in the stream.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName) {
            return null;
        }

        /// <summary>
        /// Writes the type's full name unchanged and the assembly's full name after
        /// ToPresentationAssemblies has been applied to it.
        /// </summary>
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName) {
            assemblyName = ToPresentationAssemblies(serializedType.Assembly.FullName);
            typeName = serializedType.FullName;
        }
    }
}
