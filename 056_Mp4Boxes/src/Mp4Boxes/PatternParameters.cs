/*
 * Holds the start and end byte patterns that PatternParser2 uses to cut frames out of a stream,
 * plus the choice of which borders to include in each frame. The stream itself is kept by the base
 * class.
 */
using System.IO;
using System.Xml.Serialization;

using Basic.Parsing.TransportLevel.Pattern;

namespace Mp4Boxes
{
    /// <summary>
    /// Параметры разбора потока по начальному и конечному шаблонам.
    /// </summary>
    public class PatternParameters : ParserParametersBase
    {
        private byte[] _firstPattern;

        private byte[] _lastPattern;

        private IncomingBorder _incomingBorder;

        /// <summary>
        /// Начальная граница кадра.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] FirstPattern
        {
            // hexBinary makes XmlSerializer write the bytes as a single hex string rather than one
            // element per byte.
            get { return _firstPattern; }
            set { _firstPattern = value; }
        }

        /// <summary>
        /// Конечная граница кадра.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] LastPattern
        {
            get { return _lastPattern; }
            set { _lastPattern = value; }
        }

        /// <summary>
        /// Какие границы отдавать вместе с кадром.
        /// </summary>
        public IncomingBorder GetIncomingBorder()
        {
            // This value is exposed through methods, not a property, so XmlSerializer leaves it
            // out when the parameters are dumped.
            return _incomingBorder;
        }

        public void SetIncomingBorder(IncomingBorder value)
        {
            _incomingBorder = value;
        }

        /// <summary>
        /// The public parameterless constructor lets XmlSerializer create the type.
        /// </summary>
        public PatternParameters()
        {
        }

        public PatternParameters(Stream stream, byte[] firstPattern, byte[] lastPattern, IncomingBorder incomingBorder)
            : base(stream)
        {
            // The patterns are not checked here; PatternParser2.Parse rejects null ones.
            FirstPattern = firstPattern;
            LastPattern = lastPattern;
            SetIncomingBorder(incomingBorder);
        }
    }
}
