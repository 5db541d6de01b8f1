using System;
using System.Globalization;
using System.Net;
using System.Text;
using ServerCore;

namespace Imaging
{
	/// <summary>
	/// Base of the gateway's HTTP processors that answer a whole body at once, with the helpers
	/// the streaming processors share: multipart part headers ("myboundary") and request dates.
	/// </summary>
	public abstract class DateParser : RequestProcessorBase
	{
		public const string Boundary = "myboundary";

		/// <summary>Writes a UTF-8 text answer with the status and completes the response.</summary>
		protected void WriteResponse(HttpStatusCode statusCode, string text)
		{
			WriteResultAndClose(statusCode, text);
		}

		/// <summary>
		/// Header of one multipart part: boundary, content type, time, payload length (the header
		/// itself not counted) and the time as DateTime.ToBinary; a blank line ends it.
		/// </summary>
		public static byte[] BuildPartHeader(string contentType, int length, DateTime timestamp)
		{
			var message = string.Format("--{0}\r\nContent-Type: {1}\r\nTimestamp: {2}\r\nContent-Length: {3}\r\nBinaryTimestamp: {4}\r\n\r\n",
				Boundary, contentType, timestamp, length, timestamp.ToBinary());
			return Encoding.Default.GetBytes(message);
		}

		/// <summary>Header of one frame part of a stream; the same layout as a part header.</summary>
		public static byte[] BuildFrameHeader(string contentType, int length, DateTime timestamp)
		{
			return BuildPartHeader(contentType, length, timestamp);
		}

		/// <summary>
		/// Reads a request date such as 2019-12-24T14:48:02.289Z; a date without a zone is taken as
		/// UTC. The result is UTC; on failure it is left unchanged.
		/// </summary>
		public static bool TryParse(string text, ref DateTime result)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			DateTime parsed;
			if (!DateTime.TryParse(text.Trim(), CultureInfo.InvariantCulture,
				    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out parsed))
				return false;
			result = parsed;
			return true;
		}
	}
}
