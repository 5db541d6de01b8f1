using System;
using Gardalor.ClientServer.Rtsp.Exceptions;

namespace Gardalor.ClientServer.Rtsp.Exceptions
{
	/// <summary>
	/// Provides common RTSP-exeptions.
	/// </summary>
	public class RtspException : Exception
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspException" />.
		/// </summary>
		public RtspException ()
		{
		}

		/// <summary>
		/// Initializes an instanse of the <see cref="RtspException" />.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public RtspException (string message) : base (message)
		{
		}
	}

	/// <summary>
	/// Provides exception on teardown session.
	/// </summary>
	public class RtspTeardownException : RtspException
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspTeardownException" />.
		/// </summary>
		public RtspTeardownException ()
		{
		}
	}

	/// <summary>
	/// Provides exception on bad request.
	/// </summary>
	public class RtspBadRequestException : RtspException
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspBadRequestException" />.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public RtspBadRequestException (string message) : base (message)
		{
		}
	}

    /// <summary>
	/// Provides exception on authorization error.
	/// </summary>
    public class RtspAuthorizationException : RtspException
    {
        /// <summary>
        /// Initializes an instanse of the <see cref="RtspAuthorizationException" />.
        /// </summary>
        public RtspAuthorizationException(string message) : base(message)
        {
        }
    }

	/// <summary>
	/// Provides exception on session time out.
	/// </summary>
	public class RtspTimeoutException : RtspException
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspTimeoutException" />.
		/// </summary>
		public RtspTimeoutException ()
		{
		}

		/// <summary>
		/// Initializes an instanse of the <see cref="RtspTimeoutException" />.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public RtspTimeoutException (string message) : base (message)
		{
		}
	}

	/// <summary>
	/// Provides exception on playback disposed.
	/// </summary>
	public class RtspDisposedException : RtspException
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspDisposedException" />.
		/// </summary>
		public RtspDisposedException ()
		{
		}

		/// <summary>
		/// Initializes an instanse of the <see cref="RtspDisposedException" />.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public RtspDisposedException (string message) : base (message)
		{
		}
	}
	
	/// <summary>
	/// Provides exception on base64 encoded of huffman coefficients.
	/// </summary>
	public class RtspHuffmanCoeffsException : Exception
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspHuffmanCoeffsException" />.
		/// </summary>
		public RtspHuffmanCoeffsException()
		{
		}

		/// <summary>
		/// Initializes an instanse of the <see cref="RtspHuffmanCoeffsException" />.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public RtspHuffmanCoeffsException(string message) : base(message)
		{
		}
	}
}

namespace RequestProcessors
{
	/// <summary>
	/// Provides RTSP session exception.
	/// </summary>
	public class RtspSessionException : RtspException
	{
		/// <summary>
		/// Initializes an instanse of the <see cref="RtspSessionException" />.
		/// </summary>
		/// <param name="message">The exception message.</param>
		public RtspSessionException(string message) : base(message)
		{
		}
	}
}
