using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ColorTools
{
    /// <summary>
    /// Deep copies through binary serialization: the copy shares no object with the source.
    /// </summary>
    internal static class BinarySerializer
    {
        public static T DeepCopy<T>(T source)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
