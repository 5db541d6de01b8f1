using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gardalor.CommonTools
{
    /// <summary>
    /// Stored settings bytes back to objects (binary serialization).
    /// </summary>
    internal static class ByteArraySerializationExtensions
    {
        public static object Desirialize(this byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return new BinaryFormatter().Deserialize(stream);
        }

        /// <summary>
        /// Types are matched by name without their assembly version; the binder may map them to other types.
        /// </summary>
        public static object DesirializeWithoutAssemblyInfo(this byte[] data, SerializationBinder binder)
        {
            using (var stream = new MemoryStream(data))
            {
                var formatter = new BinaryFormatter { Binder = binder, AssemblyFormat = FormatterAssemblyStyle.Simple };
                return formatter.Deserialize(stream);
            }
        }
    }
}
