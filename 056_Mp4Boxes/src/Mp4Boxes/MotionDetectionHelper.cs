/*
 * Plugs text-based motion detection into the generic detection base, and also holds two older
 * helpers: a port/value pair and a buffer that regroups a byte stream into whole blocks.
 * MotionDetectionHelper decodes each buffer as UTF-8 and hands the text to MotionStateParser, with
 * no periodic area refresh.
 */
using System;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Alarm.Detection;

namespace Mp4Boxes
{
	public class MotionDetectionHelper : DetectionBaseHelper<ByteBuffer, DetectionArea>
	{
		/// <summary>
		/// Passing false means Initialize starts no area-refresh thread.
		/// </summary>
		public MotionDetectionHelper(ConnectionParameters connectionParameters, Action<Rect[]> processDetectionResults, Action processNoDetection) : base(connectionParameters, processDetectionResults, processNoDetection, false)
		{
		}

		protected override bool? _ProcessDetectionData(DetectionArea area, ByteBuffer data)
		{
			// Every region receives the verdict parsed from the whole decoded message.
			return MotionStateParser.ParseMotionState(System.Text.Encoding.UTF8.GetString(data.Array, data.Offset, data.Count));
		}
	}

	[Obsolete("Устарело от 30.09.2014. Следует использовать DigitalPort из сборки MacroscopSDK")]
	public class LegacyDigitalPort
	{
		public int Value;
		public int PortIndex;

		public LegacyDigitalPort(int portIndex, int value)
		{
			Value = value;
			PortIndex = portIndex;
		}
	}

	[Obsolete("Давно устарело, оставлено для соместимости")]
	public class BlockBuffer
	{
		private int _blockSize;
		private byte[] _buffer;
		private int _bufferedCount;

		public BlockBuffer()
		{
			_buffer = null;
			_bufferedCount = 0;
		}

		public BlockBuffer(int blockSize)
		{
			_buffer = null;
			_bufferedCount = 0;
			BlockSize = blockSize;
		}

		public byte[] Write(byte[] data)
		{
			return WriteBlocks(data, 0, data.Length);
		}

		public byte[] WriteBlocks(byte[] data, int offset, int count)
		{
			// num counts the complete blocks available from the buffered bytes plus the new ones;
			// if there is no complete block, the input is only appended to the buffer.
			var num = (_bufferedCount + count) / _blockSize;
			if (num == 0)
			{
				Buffer.BlockCopy(data, offset, _buffer, _bufferedCount, count);
				_bufferedCount += count;
				return null;
			}
			var num2 = num * _blockSize;
			var array = new byte[num2];
			if (_bufferedCount != 0)
				Buffer.BlockCopy(_buffer, 0, array, 0, _bufferedCount);
			Buffer.BlockCopy(data, offset, array, _bufferedCount, num2 - _bufferedCount);
			// Example with block size 4, 1 byte buffered and 10 new: num=2, so 8 bytes are
			// returned (1 buffered, then 7 new), and the last 3 new bytes become the remainder.
			var num3 = count - num2 + _bufferedCount;
			Buffer.BlockCopy(data, offset + num2 - _bufferedCount, _buffer, 0, num3);
			_bufferedCount = num3;
			return array;
		}

		public void Reset()
		{
			_bufferedCount = 0;
		}

		public int BlockSize
		{
			get
			{
				return _blockSize;
			}
			set
			{
				if (_blockSize == value)
					return;
				_blockSize = value;
				// Resizing keeps at most the new block size of the buffered bytes.
				var array = new byte[_blockSize];
				if (_buffer != null)
					Array.Copy(_buffer, array, Math.Min(_blockSize, _bufferedCount));
				_buffer = array;
			}
		}
	}
}
