/*
 * Wraps a failure from the custom stream parser together with three buffer positions, which are
 * also written into the message text.
 */
using System;

namespace Basic.Parsing.TransportLevel.Custom
{
    [Serializable]
    public class CustomParserException : ApplicationException
    {
        public int CurPos { get; set; }
        public int TailSize { get; set; }
        public int DataSize { get; set; }

        /// <summary>
        /// The three numbers are formatted into the message, so a plain log of the exception still
        /// shows them.
        /// </summary>
        public CustomParserException(Exception innerException, int curPos, int tailSize, int dataSize)
            : base(String.Format("CurPos: {0} TailSize: {1} DataSize: {2}", curPos, tailSize, dataSize),
                   innerException)
        {
            CurPos = curPos;
            TailSize = tailSize;
            DataSize = dataSize;
        }
    }
}
