using System;
using System.Linq;
using System.Text;
using Gardalor.Decoders.PlatformInvoke;
using Gardalor.Frames.Sound;
using Gardalor.Util;
using Contracts;

namespace Gardalor.Sound
{ 
	/// <summary>
	/// Compresses PCM into G.711 A-law, one output byte per 16-bit mono sample after resampling to
	/// the configured rate.
	/// </summary>
	class G711AEncoder : SoundEncoder
	{
		private readonly int _samplesRate;
		private readonly BlocksReader _destBlocksReader;
		private readonly int _desiredPortionSize;
		private readonly SoundResampler _resampler = new SoundResampler();

		public G711AEncoder(int samplesRate = 8000, int desiredPortionSize = 0)
		{
			_samplesRate = samplesRate;
			_desiredPortionSize = desiredPortionSize;

			// вообще, можно вызывать без передачи desiredPortionSize, тогда 
			// сжатие будет идти буквально послойно (каждый pcm-фрейм сжимается отдельно)
			if (desiredPortionSize != 0)
			{
				_destBlocksReader = new BlocksReader(desiredPortionSize);
			}
		}

		/// <summary>
		/// Sign goes to bit 7, the position of the highest 1 bit among bits 14..8 gives a 3-bit
		/// exponent, the next four bits are the mantissa; XOR with 0xD5 inverts alternate bits as
		/// A-law requires.
		/// </summary>
		private static byte ALawFrom16BitLinear(short sample)
		{
			ushort sign = (ushort)((sample & 0x8000) >> 8);
			if (sign != 0)
				sample = sample == short.MinValue ? short.MaxValue : (short)-sample;
			// Magnitude is clipped so the top segment cannot overflow; -32768 is taken as
			// 32767 before the clip, so the clip keeps every magnitude in range.
			if (sample > 0x7F7B)
				sample = (short)0x7F7B; // clip

			ushort compandedValue;
			int exponent = 7;
			for (int expmask = 0x4000; (sample & expmask) == 0 && exponent > 0; exponent--, expmask >>= 1)
			{
			}

			// Segment 0 is linear, so it shifts by 4 like segment 1 instead of by exponent + 3.
			int mantissa = (sample >> (exponent == 0 ? (4) : (exponent + 3))) & 0x0f;

			compandedValue = (ushort)(sign | (exponent << 4) | mantissa);
			return (byte)(compandedValue ^ 0xD5);
		}

		public override RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
		{
			// приводим pcm-данные к формату 16 бит моно
			_resampler.SetConversion(pcmFrame.SamplesPerSecond, pcmFrame.BitsPerSample, pcmFrame.Channels,
				_samplesRate, 16, 1);

			_resampler.Convert(pcmFrame.UndecodedRefData.ToArray(), out var dest);

			// Samples are read little-endian, two bytes each; an odd trailing byte is dropped.
			var sampleCount = dest.Length / 2;
			// пишем сжатые данные в эту переменную
			var compressed = new byte[sampleCount];

			// идём по 16 битным сэмплам
			for (int i = 0; i < sampleCount; i++)
			{
				// конвертим 2 байта в 16-битный сэмпл
				var sample = (short)((dest[i * 2 + 1] << 8) | (dest[i * 2]));
				// сжимаем и записываем в окончательный массив
				compressed[i] = ALawFrom16BitLinear(sample);
			}

			// Without a portion size every PCM frame becomes exactly one A-law frame.
			if (_desiredPortionSize == 0)
			{
				return new RawSoundFrame[] { new RawG711AFrame(ArrayConverter.CreateWithoutCopy(compressed)) };
			}

			byte[][] result = _destBlocksReader.ProcessDataBlockByBlock(compressed);
			if (result != null)
			{
				var frames = new RawSoundFrame[result.Length];
				for (int i = 0; i < frames.Length; i++)
				{
					frames[i] = new RawG711AFrame(ArrayConverter.CreateWithoutCopy(result[i]));
				}
				return frames;
			}
			// Null means the block reader is still accumulating and no full portion is ready yet.
			return null;
		}

		/// <summary>
		/// One byte per sample, so bytes divided by rate is the duration; e.g. 160 bytes at 8000 Hz
		/// gives 20 ms. Returns 0 when no portion size was set.
		/// </summary>
		public override int GetPortionLengthMs()
		{
			return _desiredPortionSize * 1000 / _samplesRate;
		}

		public override void Dispose()
		{
			return;
		}
	}
}
