using System;
using System.Globalization;
using System.Xml;

namespace NeuralInference
{
    /// <summary>
    ///     Provides methods to convert a string to a particular value with an additional check that this value is valid.
    /// </summary>
    public static class XmlReaderExtensions
    {
        /// <summary>
        ///     Converts a string to a string.
        /// </summary>
        /// <param name="reader">XML reader to extract the string from.</param>
        /// <exception cref="XmlException">Value is not surrouned by XML tags.</exception>
        /// <exception cref="FormatException">Could not convert the value.</exception>
        public static string ReadString(XmlReader reader)
        {
            // Moves from the start tag onto its text node; an empty element yields the end tag
            // here, so the value read is empty.
            reader.Read();
            var value = reader.Value;
            // Steps onto the closing tag, leaving the reader on it so the caller's next Read moves
            // past the element.
            if (reader.NodeType != XmlNodeType.EndElement) reader.Read();
            return value;
        }

        /// <summary>
        ///     Converts a string to a int.
        /// </summary>
        /// <param name="reader">XML reader to extract the string from.</param>
        /// <exception cref="XmlException">Value is not surrouned by XML tags.</exception>
        /// <exception cref="FormatException">Could not convert the value.</exception>
        public static int ReadInt(XmlReader reader)
        {
            reader.Read();
            // Parses with the current culture, unlike ReadDouble below.
            var value = int.Parse(reader.Value);
            reader.Read();
            return value;
        }

        /// <summary>
        ///     Converts a string to a double.
        /// </summary>
        /// <param name="reader">XML reader to extract the string from.</param>
        /// <exception cref="XmlException">Value is not surrouned by XML tags.</exception>
        /// <exception cref="FormatException">Could not convert the value.</exception>
        public static double ReadDouble(XmlReader reader)
        {
            reader.Read();
            // Invariant culture so "0.5" parses the same on machines whose locale uses a decimal
            // comma.
            var value = double.Parse(reader.Value, CultureInfo.InvariantCulture);
            reader.Read();
            return value;
        }

        /// <summary>
        ///     Converts a string to an array of int.
        /// </summary>
        /// <param name="reader">XML reader to extract the string from.</param>
        /// <exception cref="XmlException">Value is not surrouned by XML tags.</exception>
        /// <exception cref="FormatException">Could not convert the value.</exception>
        public static int[] ReadIntArray(XmlReader reader)
        {
            reader.Read();
            var value = ParseIntArray(reader.Value);
            reader.Read();
            return value;
        }

        private static readonly char[] Separators = { ' ' };

        private static int[] ParseIntArray(string text)
        {
            // Splits on single spaces only; "1  2" gives an empty part and int.Parse throws
            // FormatException.
            var parts = text.Split(Separators);
            var count = parts.Length;
            var result = new int[count];
            for (var index = 0; index < count; index++) result[index] = int.Parse(parts[index]);
            return result;
        }

        /// <summary>
        ///     Checks if the XML tag has an appropriate type and name.
        /// </summary>
        /// <param name="reader">XML reader positioned on the tag.</param>
        /// <param name="expectedName">The expected name.</param>
        /// <exception cref="XmlException">The tag is invalid.</exception>
        public static void ExpectElement(XmlReader reader, string expectedName)
        {
            if (reader.NodeType != XmlNodeType.Element) ThrowInvalidStructure();
            // A name mismatch is passed to ValidateTag so the message includes both the found and
            // the expected name.
            if (reader.Name != expectedName) ValidateTag(reader.Name, expectedName);
        }

        /// <summary>
        ///     Checks if a tag has the expected name.
        /// </summary>
        /// <param name="tag">XML tag.</param>
        /// <param name="expectedName">The expected name.</param>
        /// <exception cref="XmlException">The tag does not have the expected name.</exception>
        public static void ValidateTag(string tag, string expectedName)
        {
            // An empty expected name always fails, even when the tag name is also empty.
            if (string.IsNullOrEmpty(expectedName)) throw new XmlException("Invalid tag: " + tag);
            if (tag != expectedName) throw new XmlException("Invalid tag: " + tag + " instead of " + expectedName);
        }

        /// <summary>
        ///     Throws a XmlException saying that the row is invalid.
        /// </summary>
        public static void ThrowInvalidRow()
        {
            throw new XmlException("Invalid row inside tag");
        }

        /// <summary>
        ///     Throws a XmlException saying that the structure of the file is invalid.
        /// </summary>
        public static void ThrowInvalidStructure()
        {
            throw new XmlException("Invalid XML structure");
        }
    }
}
