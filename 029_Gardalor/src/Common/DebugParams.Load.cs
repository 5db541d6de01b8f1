using System.IO;
using System.Xml.Serialization;

namespace Gardalor
{
    public partial class DebugParams
    {
        /// <summary>The settings in the file (this class as XML), or the defaults when there is no such file.</summary>
        public static DebugParams Load(string file)
        {
            if (!File.Exists(file))
                return new DebugParams();
            using (var stream = File.OpenRead(file))
                return (DebugParams)new XmlSerializer(typeof(DebugParams)).Deserialize(stream);
        }
    }
}
