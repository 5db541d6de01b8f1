using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Data;
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    /// <summary>
    /// StringWriter with a configurable encoding for XML serialization
    /// </summary>
    public sealed class EncodingStringWriter : StringWriter
    {

        /// <summary>
        /// StringWriter reports UTF-16 by default; this override makes the XML declaration state
        /// the given encoding.
        /// </summary>
        public override Encoding Encoding { get { return _encoding; } }

        public EncodingStringWriter(StringBuilder sb, Encoding encoding)
            : base(sb)
        {
            _encoding = encoding;
        }

        private readonly Encoding _encoding;
    }

    /// <summary>
    ///     Класс с расширениями для XML.
    /// </summary>
    public static class XmlExtensions
    {
        /// <returns>XML с заголовком и кодировкой.
        /// Его удобно хранить в конфигах и загружать из них потому что он сохраняет инфромацию о кодировке.
        /// </returns>
        public static string ToXmlString(this XDocument doc)
        {
            if (doc == null)
                throw new ArgumentNullException(nameof(doc));
            var sb = new StringBuilder();
            // Encoding.UTF8 here only sets the declared encoding; the text is held in a .NET
            // string.
            using (var sw = new EncodingStringWriter(sb, Encoding.UTF8))
                doc.Save(sw);

            return sb.ToString();
        }

        /// <summary>
        ///     Проходит по вложенному дереву элементов, после чего возвращает итоговый элемент.
        ///     Если какой-либо элемент пути не найден, выбрасывается исключение.
        ///     Используйте для чтения элементов которые по логике должны быть.
        /// </summary>
        /// <param name="nodeNames">Перечень имен вложенных узлов по порядку вложенности.</param>
        public static XElement GetElementByPath(this XElement xElement, params string[] nodeNames)
        {
            if (nodeNames == null)
                throw new ArgumentNullException(nameof(xElement));

            if (nodeNames == null)
                throw new ArgumentNullException(nameof(nodeNames));

            // Collects the names visited so far, so the error message shows the whole path
            // requested.
            string history = string.Empty;
            XElement item = xElement;
            foreach (var nodeName in nodeNames)
            {
                history += $"\"{nodeName}\" ";
                item = item.Element(nodeName);
                if (item == null)
                {
                    throw new NoNullAllowedException($"Failed to find an item: \"{nodeName}\"." +
                                                     $"History asked for: {history}");
                }
            }
            return item;
        }

        public static IEnumerable<XElement> DescendantsInDefaultNamespace(this XDocument doc, string name)
        {
            // Root must not be null. Elements in other namespaces are not matched.
            var elemNs = doc.Root.GetDefaultNamespace();
            return doc.Descendants(elemNs + name);
        }

        public static XElement ElementInDefaultNamespace(this XElement element, string name)
        {
            var elemNs = element.GetDefaultNamespace();
            return element.Element(elemNs + name);
        }
    }
}
