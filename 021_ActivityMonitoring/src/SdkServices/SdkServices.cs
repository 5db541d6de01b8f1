using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace SdkServices
{
    /// <summary>
    /// Binary reading of stored plug-in settings through the binder that limits the types.
    /// </summary>
    internal static class Serializer
    {
        public static object ijIo3ZTZ0hq(byte[] data, SerializationBinder binder)
        {
            using (var stream = new MemoryStream(data))
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
        }
    }
}
