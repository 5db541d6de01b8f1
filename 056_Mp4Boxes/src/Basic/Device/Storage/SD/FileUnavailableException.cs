using System;
using System.Runtime.Serialization;

namespace Basic.Device.Storage.SD
{
    /// <summary>
    ///     Exception indicating that the file is missing regardless of its expected placement.
    ///     This can for example be the result of file relocation on the storage device.
    /// </summary>
    [Serializable]
    internal class FileUnavailableException : FileDownloaderException
    {
        /// <summary>
        /// Thrown when a file is missing from where it was expected. Callers can catch it as a
        /// FileDownloaderException, the base type.
        /// </summary>
        public FileUnavailableException()
        {
        }

        public FileUnavailableException(string message)
            : base(message)
        {
        }

        public FileUnavailableException(string message, Exception ex)
            : base(message, ex)
        {
        }

        /// <summary>
        /// This constructor is what binary serialization of the exception needs.
        /// </summary>
        protected FileUnavailableException(SerializationInfo info, StreamingContext contex)
            : base(info, contex)
        {
        }
    }
}
