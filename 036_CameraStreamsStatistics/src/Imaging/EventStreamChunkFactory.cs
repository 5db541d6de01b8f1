using System;
using Gardalor;
using Gardalor.Common;

namespace Imaging
{
	/// <summary>
	/// Chunks over byte arrays.
	/// </summary>
	public static class EventStreamChunkFactory
	{
		public static IPixelBuffer Create(byte[] data)
		{
			return new ArrayChunk(data);
		}

		private sealed class ArrayChunk : IPixelBuffer
		{
			private readonly byte[] _data;

			public ArrayChunk(byte[] data)
			{
				_data = data ?? throw new ArgumentNullException(nameof(data));
			}

			public int GetWidth() => _data.Length;
			public int GetHeight() => 1;
			public byte[] GetPixels() => _data;
			public byte this[int index] { get => _data[index]; set => _data[index] = value; }
			public IPixelBuffer Clone() => new ArrayChunk((byte[])_data.Clone());

			public IPixelBuffer Crop(int offset, int length)
			{
				var part = new byte[length];
				Buffer.BlockCopy(_data, offset, part, 0, length);
				return new ArrayChunk(part);
			}

			public IReferencedData CreateReferencedCopy() => this;

			public void Dispose()
			{
			}
		}
	}
}

namespace CameraStreamsStatistics
{
	using Gardalor.Common;

	/// <summary>
	/// The segment view (buffer, offset, count) the gateway reads a chunk through; a chunk is its
	/// whole buffer.
	/// </summary>
	internal static class EventStreamChunkExtensions
	{
		public static byte[] GetBuffer(this IPixelBuffer chunk)
		{
			return chunk.GetPixels();
		}

		public static int GetOffset(this IPixelBuffer chunk)
		{
			return 0;
		}

		public static int GetCount(this IPixelBuffer chunk)
		{
			return chunk.GetPixels().Length;
		}

		public static int GetLength(this IPixelBuffer chunk)
		{
			return chunk.GetPixels().Length;
		}

		public static IPixelBuffer Slice(this IPixelBuffer chunk, int offset, int length)
		{
			return chunk.Crop(offset, length);
		}
	}
}
