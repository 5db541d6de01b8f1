using System;
using System.IO;
using Gardalor.Util;

namespace Gardalor.Network
{
	/// <summary>
	/// Frames of the server's TCP request protocol (the binary client protocol): a frame is a 4-byte
	/// little-endian length and that many bytes of one binary-serialized object. The client writes its
	/// request as one frame; the server answers with one frame per result object (an exception for a
	/// refused or failed request) and ends the answer with an empty frame. A connection carries one
	/// request after another. A null object is the frame length -1 with no bytes.
	/// </summary>
	public static class RequestFraming
	{
		public static void WriteObject(Stream stream, object obj)
		{
			if (obj == null)
			{
				stream.Write(BitConverter.GetBytes(-1), 0, 4);
				stream.Flush();
				return;
			}
			var data = SerializationHelper.Serialize(obj);
			var frame = new byte[4 + data.Length];
			BitConverter.GetBytes(data.Length).CopyTo(frame, 0);
			data.CopyTo(frame, 4);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		public static void WriteEnd(Stream stream)
		{
			stream.Write(new byte[4], 0, 4);
			stream.Flush();
		}

		/// <summary>
		/// Reads the next frame: false for the empty frame that ends an answer. A connection closed
		/// before a frame throws EndOfStreamException.
		/// </summary>
		public static bool TryReadObject(Stream stream, out object obj)
		{
			obj = null;
			int length = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
			if (length == 0)
				return false;
			if (length == -1)
				return true;
			if (length < 0)
				throw new InvalidDataException("Bad frame length " + length);
			obj = SerializationHelper.Deserialize(ReadExactly(stream, length));
			return true;
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			int offset = 0;
			while (offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
					throw new EndOfStreamException();
				offset += read;
			}
			return buffer;
		}
	}
}
