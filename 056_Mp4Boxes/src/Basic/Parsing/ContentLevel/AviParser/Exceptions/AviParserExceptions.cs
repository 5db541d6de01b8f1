using System;
using Basic.Exceptions;

namespace Basic.Parsing.ContentLevel.AviParser.Exceptions
{
    /// <summary>
    /// Base type for AVI parser failures, so callers can catch them all with one handler.
    /// </summary>
    [Serializable]
    public abstract class AviParserException : ApplicationException
    {
        protected AviParserException()
        {
        }

        protected AviParserException(string message) : base(message)
        {
        }

        protected AviParserException(string message,
            Exception ex) : base(message, ex)
        {
        }

        /// <summary>
        /// The serialization constructor lets the exception cross serialization boundaries; each
        /// derived type keeps the same one.
        /// </summary>
        protected AviParserException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext contex) : base(info,
            contex)
        {
        }
    }

    /// <summary>
    /// Thrown when a seek reaches the end of the file; TryReadFrame reports end of file through its
    /// status instead.
    /// </summary>
    [Serializable]
    public class EndOfFileException : AviParserException
    {
        public EndOfFileException() : base()
        {
        }

        public EndOfFileException(string message) : base(message)
        {
        }

        public EndOfFileException(string message, Exception ex) : base(message, ex)
        {
        }

        protected EndOfFileException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext contex) : base(info,
            contex)
        {
        }
    }

    /// <summary>
    /// Thrown when the native parser cannot open a file or read its info.
    /// </summary>
    [Serializable]
    public class OpenFileFailedException : AviParserException
    {
        public OpenFileFailedException() : base()
        {
        }

        public OpenFileFailedException(string message) : base(message)
        {
        }

        public OpenFileFailedException(string message, Exception ex) : base(
            message, ex)
        {
        }

        protected OpenFileFailedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext contex) : base(info,
            contex)
        {
        }
    }

    /// <summary>
    /// Internal, so callers outside the assembly can only catch it as AviParserException.
    /// </summary>
    [Serializable]
    internal class SeekingFailedException : AviParserException
    {
        public SeekingFailedException() : base()
        {
        }

        public SeekingFailedException(string message) : base(message)
        {
        }

        public SeekingFailedException(string message, Exception ex) : base(
            message, ex)
        {
        }

        protected SeekingFailedException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext contex) : base(info,
            contex)
        {
        }
    }

    /// <summary>
    /// Thrown when the native seek rejects the requested time; it is internal like
    /// SeekingFailedException.
    /// </summary>
    [Serializable]
    internal class WrongSearchTimeException : AviParserException
    {
        public WrongSearchTimeException() : base()
        {
        }

        public WrongSearchTimeException(string message) : base(message)
        {
        }

        public WrongSearchTimeException(string message, Exception ex) : base(
            message, ex)
        {
        }

        protected WrongSearchTimeException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext contex) : base(info,
            contex)
        {
        }
    }
}
