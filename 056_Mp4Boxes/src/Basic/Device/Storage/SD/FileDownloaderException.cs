/*
 * Defines a serializable application exception for file download failures, whose four constructors
 * only forward to the base class: empty, message, message plus inner exception, and
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Device.Storage.SD
{
	[Serializable]
	public class FileDownloaderException : ApplicationException
	{
		public FileDownloaderException()
		{
		}

		public FileDownloaderException(string message) : base(message)
		{
		}

		public FileDownloaderException(string message, Exception inner) : base(message, inner)
		{
		}

		protected FileDownloaderException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
