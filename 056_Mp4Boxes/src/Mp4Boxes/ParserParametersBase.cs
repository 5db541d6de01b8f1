/*
 * Base for parser parameter objects. It holds the input stream a parser reads from and can write
 * the derived object's public settings to an XML file for debugging.
 */
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Mp4Boxes
{
    /// <summary>
    ///     Базовые параметры разбора потока.
    /// </summary>
    public abstract class ParserParametersBase
    {
        private Stream _stream;

        /// <summary>
        ///     Поток, для которого парсятся параметры
        /// </summary>
        [XmlIgnore]
        public Stream InputStream
        {
            get { return _stream; }
            set { _stream = value; }
        }

        protected ParserParametersBase()
        {
        }

        protected ParserParametersBase(Stream stream)
        {
            InputStream = stream;
        }

        /// <summary>
        ///     Дамп параметров
        /// </summary>
        [Conditional("DUMP")]
        public void DumpToFile()
        {
            // Conditional("DUMP") removes calls to this method unless DUMP is defined where the
            // call is compiled. Even then nothing is written unless StreamDumper.DumpEnabled is
            // set.
            if (!StreamDumper.DumpEnabled)
                return;

            using (FileStream dumpFile =
                File.Create(Path.Combine(StreamDumper.DumpDirectory, "ParserParameters.xml")))
            {
                // GetType() serializes the concrete derived type. InputStream is skipped because
                // of XmlIgnore, and File.Create overwrites an earlier dump with the same name.
                XmlSerializer serializer = new XmlSerializer(GetType());
                serializer.Serialize(dumpFile, this);
            }
        }
    }
}
