using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ArchiveStorage
{
    /// <summary>
    /// Binary serialization of the archive's own serializable records, deep copies through it,
    /// and registry key paths.
    /// </summary>
    internal static class ObjectCloner
    {
        internal static class Serializer
        {
            public static void Serialize(Stream stream, object value)
            {
                new BinaryFormatter().Serialize(stream, value);
            }

            public static T Deserialize<T>(Stream stream)
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }

        internal static class CloneHelper
        {
            public static T Clone<T>(T value)
            {
                if (value == null)
                    return default(T);
                using (var stream = new MemoryStream())
                {
                    Serializer.Serialize(stream, value);
                    stream.Position = 0;
                    return Serializer.Deserialize<T>(stream);
                }
            }

            /// <summary>
            /// A copy of the value as T; the value must be a T.
            /// </summary>
            public static T ConvertTo<T>(object value)
            {
                if (value == null)
                    return default(T);
                if (!(value is T))
                    throw new InvalidCastException($"{value.GetType().Name} is not a {typeof(T).Name}.");
                return Clone((T)value);
            }
        }

        internal static class RegistryKeyReader
        {
            /// <summary>
            /// The full path of a software key under the given hive.
            /// </summary>
            public static string GetSoftwareKeyPath(string subKey, CommonTools.RegistryKey.RegistryKeyLocation location)
            {
                string hive = location == CommonTools.RegistryKey.RegistryKeyLocation.Hkcu ? "HKEY_CURRENT_USER" : "HKEY_LOCAL_MACHINE";
                return hive + "\\SOFTWARE\\" + subKey;
            }
        }
    }
}
