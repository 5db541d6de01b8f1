using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CrowdCounterPlugin
{
    /// <summary>
    /// Binary deserialization of stored settings, with a binder that maps the stored type names.
    /// </summary>
    internal static class SerializationUtils
    {
        public static class BinarySerializer
        {
            public static object Deserialize(byte[] data, SerializationBinder binder)
            {
                using (var stream = new MemoryStream(data))
                    return new BinaryFormatter { Binder = binder }.Deserialize(stream);
            }
        }
    }
}
