/*
 * Holds the options a payload parser reads: a search mode and an optional boundary byte sequence,
 * both changeable after construction, with Auto and no boundary as the default.
 */
using Basic.Protocols.Http;

namespace Mp4Boxes
{
    /// <summary>
    /// Container for payload parser settings
    /// </summary>
    public class HttpParserSettings : ParserLabel
    {
        private HttpParserMode _mode;
        private byte[] _toBoundaryArray;

        public HttpParserSettings()
        {
            SetBoundary(null);
            SetMode(HttpParserMode.Auto);
        }
        /// <summary>
        /// new HttpParserSettings() binds to the parameterless constructor, because C# prefers the
        /// overload that leaves no optional argument out; both give the same result.
        /// </summary>
        public HttpParserSettings(HttpParserMode parserMode = HttpParserMode.Auto, byte[] transiteBoundaryArray = null)
        {
            SetMode(parserMode);
            SetBoundary(transiteBoundaryArray);
        }
        /// <summary>
        /// Supported mode of search
        /// </summary>
        public HttpParserMode Mode
        {
            get { return _mode; }
        }
        /// <summary>
        /// Set mode of search
        /// </summary>
        public void SetMode(HttpParserMode mode)
        {
            _mode = mode;
        }
        /// <summary>
        /// Settings boundaryArray
        /// </summary>
        public byte[] Boundary
        {
            get { return _toBoundaryArray; }
        }
        /// <summary>
        /// Set new Boundary value
        /// </summary>
        public void SetBoundary(byte[] transiteBoundaryArray)
        {
            // The array is kept by reference, so later writes to it by the caller show through
            // Boundary; null means no boundary.
            _toBoundaryArray = transiteBoundaryArray;
        }
    }
}
