using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Basic.Parsing.TransportLevel.Pattern
{
    /// <summary>
    /// Аргументы разбора.
    /// </summary>
    [Serializable]
    public class PatternParserDumperArgs
    {
        /// <summary>
        /// The list serializes as one element per byte.
        /// </summary>
        [XmlElement("FirstPattern")]
        public List<byte> FirstPattern { get; set; } //first pattern to extract frames

        [XmlElement("LastPattern")]
        public List<byte> LastPattern { get; set; } //last pattern to extract frames

        /// <summary>
        /// Chooses whether the returned frame includes the start marker, the end marker, both, or
        /// neither.
        /// </summary>
        [XmlElement("IncomingBorder")]
        public IncomingBorder IncomingBorder { get; set; } // Какие границы нужно отдавать во входящем потоке - маркеры границ,байты лежащее между маркерами, или всё вместе

        public PatternParserDumperArgs(List<byte> firstPattern, List<byte> lastPattern, IncomingBorder incomingBorder)
        {
            FirstPattern = firstPattern;
            LastPattern = lastPattern;
            IncomingBorder = incomingBorder;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor.
        /// </summary>
        public PatternParserDumperArgs()
        {
        }
    }
}
