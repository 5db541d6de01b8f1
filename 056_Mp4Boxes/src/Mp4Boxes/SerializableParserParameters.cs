/*
 * Parser parameters that carry a string dictionary of attributes and an HttpParserSettings object,
 * and serialize themselves to XML by hand through IXmlSerializable. WriteXml writes the dictionary
 * and then the settings inside the element that the caller's serializer opened. ReadXml reads them
 * back in the same order, so the two methods must change together. The attributes pass through
 * SerializableDictionary because XmlSerializer cannot handle a plain Dictionary. The input stream
 * is not written.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Basic.Data;

namespace Mp4Boxes
{
    /// <summary>
    ///     Параметры парсера, сохраняемые в XML вместе со словарём атрибутов
    /// </summary>
    public class SerializableParserParameters : ParserParametersBase, IXmlSerializable
    {
        /// <summary>
        ///     Словарь атрибутов
        /// </summary>
        private Dictionary<string, string> _attributes;

        public Dictionary<string, string> GetAttributes()
        {
            return _attributes;
        }

        public void SetAttributes(Dictionary<string, string> value)
        {
            _attributes = value;
        }

        /// <summary>
        ///     Настройки парсера
        /// </summary>
        private HttpParserSettings _parserOptions;

        public HttpParserSettings GetParserOptions()
        {
            return _parserOptions;
        }

        public void SetParserOptions(HttpParserSettings value)
        {
            _parserOptions = value;
        }

        public SerializableParserParameters()
        {
        }

        /// <summary>
        /// The stream argument becomes InputStream, and parserOptions may be left null.
        /// </summary>
        public SerializableParserParameters(Stream connectionString, Dictionary<string, string> attributes,
            HttpParserSettings parserOptions = null)
            : base(connectionString)
        {
            SetAttributes(attributes);
            SetParserOptions(parserOptions);
        }

        /// <summary>
        /// Создает объект XmlSchema, описывает XML-представление объекта.
        /// Реализации этого метода заданы по умолчанию.
        /// </summary>
        /// <returns>XmlSchema объекта.</returns>
        public XmlSchema GetSchema()
        {
            // Returning null is the expected result for IXmlSerializable.GetSchema.
            return null;
        }

        /// <summary>
        ///  Создает объект из его XML-представления.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // Steps past the wrapper start element, so the reader sits on the serialized
            // dictionary.
            reader.Read();

            XmlSerializer dictionarySerializer =
                new XmlSerializer(typeof (SerializableDictionary<string, string>));
            SerializableDictionary<string, string> serializedDictionary =
                (SerializableDictionary<string, string>) dictionarySerializer.Deserialize(reader);

            // Entries are copied into a new plain Dictionary that replaces any earlier attributes;
            // Add throws on a key that is already present.
            SetAttributes(new Dictionary<string, string>());
            foreach (KeyValuePair<string, string> item in serializedDictionary)
                GetAttributes().Add(item.Key, item.Value);

            XmlSerializer optionsSerializer =
                new XmlSerializer(typeof (HttpParserSettings));
            // Must come after the dictionary, because WriteXml writes the settings second.
            SetParserOptions((HttpParserSettings) optionsSerializer.Deserialize(reader));

            // Consumes the wrapper end element, so the outer serializer continues with the next
            // sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Преобразует объект в XML-представление.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            SerializableDictionary<string, string> serializableDictionary = new SerializableDictionary<string, string>();
            // Attributes must be set before writing; a null dictionary throws
            // NullReferenceException here.
            foreach (KeyValuePair<string, string> item in GetAttributes())
                serializableDictionary.Add(item.Key, item.Value);

            XmlSerializer dictionarySerializer =
                new XmlSerializer(typeof (SerializableDictionary<string, string>));
            // The wrapper element is written by the caller, so only the two inner elements are
            // produced here.
            dictionarySerializer.Serialize(writer, serializableDictionary);

            XmlSerializer optionsSerializer =
                new XmlSerializer(typeof (HttpParserSettings));
            optionsSerializer.Serialize(writer, GetParserOptions());
        }
    }
}
