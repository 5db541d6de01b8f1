// Types of 023 (defined nowhere else): the worker marker, the module logger and the byte
// serializer its peer messages go through, written from the members this part calls.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Contracts
{
	/// <summary>Marks the services the host creates and keeps for the process (carries no members).</summary>
	public interface IBackgroundWorker
	{
	}

	/// <summary>Named logger of a module.</summary>
	public interface IErrorLogger
	{
		void Info(string message);

		void FullInfoUp(string message);

		void LogDebug(string message);

		void Error(string message);

		void Error(Exception exception, string message);

		void LogError(Exception exception, string message);
	}

	/// <summary>Marks a type sent as bytes through MessageSerializer.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
	public class ByteSerializableAttribute : Attribute
	{
	}

	/// <summary>Bytes rented from a buffer pool: the buffer, where the data starts, given back on Dispose.</summary>
	public class EncodedMessage : IDisposable
	{
		private readonly byte[] _buffer;
		private readonly int _offset;
		private readonly Action<EncodedMessage> _release;

		public EncodedMessage(byte[] buffer, int offset, Action<EncodedMessage> release)
		{
			_buffer = buffer;
			_offset = offset;
			_release = release;
		}

		public byte[] GetBuffer()
		{
			return _buffer;
		}

		public int GetOffset()
		{
			return _offset;
		}

		public void Dispose()
		{
			_release?.Invoke(this);
		}
	}

	public interface IBufferPool
	{
		EncodedMessage Rent(int length);
	}

	/// <summary>Binary serializer of the [Serializable] peer messages.</summary>
	public class MessageSerializer
	{
		public static readonly MessageSerializer Default2 = new MessageSerializer();

		/// <summary>Deep copies of configs, through their serialized form.</summary>
		public static readonly MessageSerializer ConfigCloner = new MessageSerializer();

		public T Clone<T>(T value)
		{
			return Deserialize<T>(Serialize(value));
		}

		public byte[] Serialize(object value)
		{
			using (var stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, value);
				return stream.ToArray();
			}
		}

		public T Deserialize<T>(byte[] data)
		{
			using (var stream = new MemoryStream(data))
				return (T)new BinaryFormatter().Deserialize(stream);
		}
	}
}

namespace Gardalor.Action_
{
	/// <summary>HTTP method of a cloud request.</summary>
	public enum HttpRequestMethod
	{
		Get,
		Post,
		Put,
		Delete,
		Options
	}
}

namespace Contracts
{
	/// <summary>Buffers of the peer links.</summary>
	public static class NetworkConfigs
	{
		/// <summary>A pool handing out buffers of exactly the asked length (total and largest size are limits of the pool).</summary>
		public static IBufferPool CreateBufferPool(long totalSize, int maxBufferSize)
		{
			return new ExactBufferPool(maxBufferSize);
		}

		/// <summary>A store for the data arriving on one peer channel.</summary>
		public static System.IO.MemoryStream CreateMemoryStore(long totalSize, int maxBufferSize)
		{
			return new System.IO.MemoryStream();
		}

		private class ExactBufferPool : IBufferPool
		{
			private readonly int _maxBufferSize;

			public ExactBufferPool(int maxBufferSize)
			{
				_maxBufferSize = maxBufferSize;
			}

			public EncodedMessage Rent(int length)
			{
				if (length > _maxBufferSize)
					throw new ArgumentOutOfRangeException(nameof(length), "Message larger than " + _maxBufferSize + " bytes");
				return new EncodedMessage(new byte[length], 0, null);
			}
		}
	}
}
