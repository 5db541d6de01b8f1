using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;
using Gardalor.Decoders.PlatformInvoke;
using Gardalor.Frames.Sound;
using Gardalor.Util;
using Contracts;
using FrameDecoding;

namespace Gardalor.Sound
{
	/// <summary>
	/// реализует энкодер g.726
	/// </summary>
	partial class G726Encoder : SoundEncoder
	{
		private IntPtr _encoderHandle = IntPtr.Zero;

		private readonly int _bitrate;
		private readonly GBitOrder _bitOrder;
		private readonly int _samplesRate;
		private readonly BlocksReader _blockedReader = new BlocksReader(16);
		private readonly BlocksReader _destBlocksReader;
		private readonly SoundResampler _resampler = new SoundResampler();
		private readonly int _desiredPortionSize;

		/// <summary>
		/// Throws if the native encoder handle cannot be created, so a constructed instance always
		/// owns a non-zero handle.
		/// </summary>
		public G726Encoder(int bitrate, GBitOrder bitOrder, int samplesRate = 8000, int desiredPortionSize = 0)
		{
			// создаём дескриптор сжимающего энкодера
			_encoderHandle = SpeechDecoderNative.EncoderInit(GStandart.G726, bitrate, bitOrder);
			if (_encoderHandle == IntPtr.Zero)
			{
				throw new Exception("Could not be signed by the G.726 encoder");
			}

			_bitrate = bitrate;
			_bitOrder = bitOrder;
			_samplesRate = samplesRate;

			// вообще, можно вызывать без передачи desiredPortionSize, тогда 
			// сжатие будет идти буквально послойно (каждый pcm-фрейм сжимается отдельно)
			_desiredPortionSize = desiredPortionSize;
			if (desiredPortionSize != 0)
			{
				_destBlocksReader = new BlocksReader(desiredPortionSize);
			}
		}

		/// <summary>
		/// The finalizer releases the native handle if Dispose was never called.
		/// </summary>
		~G726Encoder()
		{
			Dispose();
		}

		public override RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
		{
			// приводим pcm-данные к формату 16 бит моно
			_resampler.SetConversion(pcmFrame.SamplesPerSecond, pcmFrame.BitsPerSample, pcmFrame.Channels,
				_samplesRate, 16, 1);

			_resampler.Convert(pcmFrame.UndecodedRefData.ToArray(), out var dest);

			// Input is fed to the native encoder only in 16-byte units, i.e. 8 mono 16-bit
			// samples; leftovers stay buffered for the next call.
			var uncompressedBlocks = _blockedReader.ProcessData(dest);

			// если блок еще не набирал нужной длины - не будем сжимать, вернём имеющееся
			if (uncompressedBlocks == null)
			{
				return null;
			}

			// сжимаем имеющийся блок
			var gch = GCHandle.Alloc(uncompressedBlocks, GCHandleType.Pinned);

			try
			{
				// получаем указатель на закреплённый буфер семплов
				var uncompressedBlockPointer = gch.AddrOfPinnedObject();

				// пытаемся сжать блок в сжатый пакет данных 
				if (SpeechDecoderNative.EncoderGetframe(_encoderHandle, uncompressedBlockPointer, uncompressedBlocks.Length,
					out var compressedFrame, out var compressedFrameLength) != 0)
				{
					throw new Exception("Failed to encode the frame in G.726 ");
				}
				// преобразовываем неуправляемый массив в управляемый,
				var compressed = new byte[compressedFrameLength];
				// The native output buffer is copied into managed memory before anything else uses
				// it.
				Marshal.Copy(compressedFrame, compressed, 0, compressedFrameLength);
				if (_desiredPortionSize == 0)
				{
					return new RawSoundFrame[] { new RawG726Frame(ArrayConverter.CreateWithoutCopy(compressed), _bitrate, _bitOrder) };
				}
				
				// нарезаем сжатые данные блочным ридером на порции нужного размера
				var result = _destBlocksReader.ProcessDataBlockByBlock(compressed);
				if (result != null)
				{
					var frames = new RawSoundFrame[result.Length];
					for (int i = 0; i < frames.Length; i++)
					{
						frames[i] = new RawG726Frame(ArrayConverter.CreateWithoutCopy(result[i]), _bitrate, _bitOrder);
					}
					return frames;
				}
				return null;
			}
			finally
			{
				// Unpinning runs on every path, including the exception thrown when encoding
				// fails.
				gch.Free();
			}
		}

		/// <summary>
		/// Bytes times 8 over the bitrate gives seconds at 8 kHz; e.g. 80 bytes at 32000 bit/s is
		/// 20 ms. The rate divisor is integer, so rates below 8000 divide by zero.
		/// </summary>
		public override int GetPortionLengthMs()
		{
			return _desiredPortionSize * 8 * 1000 / _bitrate / (_samplesRate / 8000);
		}
	}
}
