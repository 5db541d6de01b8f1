using Gardalor.Frames.Sound;
using Gardalor.Util;
using Contracts;
using System;
using System.Linq;
using System.Text;

namespace Gardalor.Sound
{
	class PCMEncoder : SoundEncoder
	{
		private readonly BlocksReader _destBlocksReader;
		private readonly int _desiredPortionSize;
		private readonly int _sampleRate;
		private readonly int _bitsPerSample;
		private readonly int _channels;
		private readonly SoundResampler _resampler = new SoundResampler();

		/// <summary>
		/// Converts PCM to the given rate, width and channel count, optionally cut into fixed-size
		/// portions.
		/// </summary>
		public PCMEncoder(int sampleRate, int bitsPerSample, int channels, int desiredPortionSize = 0)
		{
			_sampleRate = sampleRate;
			_bitsPerSample = bitsPerSample;
			_channels = channels;

			// вообще, можно вызывать без передачи desiredPortionSize, тогда 
			// каждый pcm-фрейм преобразуется отдельно
			_desiredPortionSize = desiredPortionSize;
			if (desiredPortionSize != 0)
			{
				_destBlocksReader = new BlocksReader(desiredPortionSize);
			}
		}

		public override RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
		{
			_resampler.SetConversion(pcmFrame.SamplesPerSecond, pcmFrame.BitsPerSample, pcmFrame.Channels,
				_sampleRate, _bitsPerSample, _channels);

			_resampler.Convert(pcmFrame.UndecodedRefData.ToArray(), out var dest);

			if (_desiredPortionSize == 0)
			{
				// Format is taken from the resampler's destination values rather than the
				// constructor arguments.
				return new RawSoundFrame[] { new RawPCMFrame(ArrayConverter.CreateWithoutCopy(dest), _resampler.DestSamplesRate, _resampler.DestBitsPerSample, _resampler.DestChannels, GBitOrder.LittleEndian) };
			}
			else
			{
				// нарезаем данные блочным ридером на порции нужного размера
				var blocks = _destBlocksReader.ProcessDataBlockByBlock(dest);
				if (blocks != null)
				{
					RawSoundFrame[] frames = new RawSoundFrame[blocks.Length];
					for (int i = 0; i < frames.Length; i++)
					{
						frames[i] = new RawPCMFrame(ArrayConverter.CreateWithoutCopy(blocks[i]), _resampler.DestSamplesRate, _resampler.DestBitsPerSample, _resampler.DestChannels, GBitOrder.LittleEndian);
					}
					return frames;
				}
			}
			return null;
		}

		public override void Dispose()
		{
			return;
		}

		/// <summary>
		/// e.g. 1600 bytes at 8000 Hz, 16-bit mono is 100 ms. Returns 0 when no portion size was
		/// set.
		/// </summary>
		public override int GetPortionLengthMs()
		{
			// предположим, что размер кадра дан в байтах входящего pcm
			// вычислим это значение в мс и отдадим (именно это значение желает видеть этот фильтр)
			return _desiredPortionSize * 1000 / (_sampleRate * _channels * _bitsPerSample / 8);
		}
	}
}
