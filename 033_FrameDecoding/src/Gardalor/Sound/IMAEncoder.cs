using Gardalor.Frames.Sound;
using Gardalor.Util;
using Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Gardalor.Sound
{
	/// <summary>
	/// http://wiki.multimedia.cx/index.php?title=IMA_ADPCM
	/// 
	/// Алгоритм адаптивной аудиоподстройки ima/adpcm:
	/// каждый 16-битный сэмпл сжимается в 4 бита, два сжатых сэмпла упаковываются в один байт,
	/// перед данными каждого блока пишется 4-байтовый заголовок с состоянием valprev/index
	/// </summary>
	class IMAEncoder : SoundEncoder
	{
		/// <summary>
		/// Step-index adjustment per 4-bit code; the sign bit does not matter, so both halves are
		/// equal.
		/// </summary>
		private static readonly int[] IndexTable = new int[16] {
			-1, -1, -1, -1, 2, 4, 6, 8,
			-1, -1, -1, -1, 2, 4, 6, 8
		};

		/// <summary>
		/// Quantizer step sizes; the encoder keeps its index within 0..88 of this table.
		/// </summary>
		private static readonly int[] StepsizeTable = new int[89] {
			7, 8, 9, 10, 11, 12, 13, 14, 16, 17,
			19, 21, 23, 25, 28, 31, 34, 37, 41, 45,
			50, 55, 60, 66, 73, 80, 88, 97, 107, 118,
			130, 143, 157, 173, 190, 209, 230, 253, 279, 307,
			337, 371, 408, 449, 494, 544, 598, 658, 724, 796,
			876, 963, 1060, 1166, 1282, 1411, 1552, 1707, 1878, 2066,
			2272, 2499, 2749, 3024, 3327, 3660, 4026, 4428, 4871, 5358,
			5894, 6484, 7132, 7845, 8630, 9493, 10442, 11487, 12635, 13899,
			15289, 16818, 18500, 20350, 22385, 24623, 27086, 29794, 32767
		};

		private readonly int _samplesRate;
		private readonly GBitOrder _bitOrder;
		private readonly BlocksReader _sourceBlocksReader;
		/// <summary>
		/// размер несжатой порции данных, соответствующий желаемому размеру сжатого блока
		/// </summary>
		private readonly int _desiredUncompressedPortionSize;
		private readonly int _bitsPerSample = 16; // всегда 16
		private readonly int _channels = 1; // всегда 1
		private readonly SoundResampler _resampler = new SoundResampler();

		/// <summary>
		/// Predictor state carried between samples and between blocks: the last reconstructed value
		/// and the step index.
		/// </summary>
		public struct AdpcmState
		{
			public short Valprev;
			public byte Index;
		}

		private AdpcmState _state = new AdpcmState()
		{
			Index = 0,
			Valprev = 0
		};

		/// <summary>
		/// заголовок ima-блока: предыдущее значение и индекс шага
		/// </summary>
		private readonly byte[] _header = new byte[4];
		/// <summary>
		/// буфер для двух сжатых 4-битных сэмплов
		/// </summary>
		private readonly byte[] _uncompressedSamples = new byte[2];

		/// <param name="bitOrder">порядок записи 4х битных данных в байте</param>
		/// <param name="desiredPortionSize">ожидаемый размер сжатого блока вместе с заголовком</param>
		public IMAEncoder(GBitOrder bitOrder = GBitOrder.LittleEndian, int desiredPortionSize = 0)
		{
			// IMA output here is always 8 kHz, 16-bit mono before compression.
			_samplesRate = 8000;
			_bitOrder = bitOrder;

			// вообще, можно вызывать без передачи desiredPortionSize, тогда 
			// сжатие будет идти буквально послойно (каждый pcm-фрейм сжимается отдельно)
			if (desiredPortionSize != 0)
			{
				// вычитаем длину заголовка и умножаем на 4,
				// т.к. каждый сжатый байт получается из двух 16-битных сэмплов
				_desiredUncompressedPortionSize = (desiredPortionSize - _header.Length) * 4;
				// Four input bytes (two samples) become one output byte; e.g. a 256-byte portion
				// gives (256 - 4) * 4 = 1008 input bytes.
				_sourceBlocksReader = new BlocksReader(_desiredUncompressedPortionSize);
			}
		}


		public override RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
		{
			// приводим pcm-данные к формату 16 бит 8кГц (только так умеет работать IMA)
			_resampler.SetConversion(pcmFrame.SamplesPerSecond, pcmFrame.BitsPerSample, pcmFrame.Channels,
				_samplesRate, _bitsPerSample, _channels);

			_resampler.Convert(pcmFrame.UndecodedRefData.ToArray(), out var dest);
			
			var compressedFrames = new List<byte[]>();
			
			// в зависимости от того, нужно ли нам конвертить поблочно или мы сразу решили переводить 
			// pcm-фрейм в сжато-ima фрейм, в этой переменной получилась либо уже готовая ima-компрессия,
			// либо мы получили куски ima-компрессии из которых нам ещё нужно будет сделать сжатые ima-кадры
			if (_desiredUncompressedPortionSize == 0)
			{
				// сжимаем весь кадр целиком
				var compressedFrame = CompressPortion(dest);
				// Whole-frame mode declares 4 bits per sample, while block mode below passes 16.
				return new RawSoundFrame[] { new RawIMAFrame(ArrayConverter.CreateWithoutCopy(compressedFrame), 8000, 4, 1, _bitOrder) };
			}
			else
			{
				var uncompressedFrames = _sourceBlocksReader.ProcessDataBlockByBlock(dest);
				if (uncompressedFrames != null)
				{
					foreach (var uncompressedFrame in uncompressedFrames)
					{
						// сжимаем каждый кусок
						var compressedFrame = CompressPortion(uncompressedFrame);
						compressedFrames.Add(compressedFrame);
					}

					RawSoundFrame[] frames = new RawSoundFrame[uncompressedFrames.Length];
					for (int i = 0; i < frames.Length; i++)
					{
						frames[i] = new RawIMAFrame(ArrayConverter.CreateWithoutCopy(compressedFrames[i]), 8000, _bitsPerSample, _channels, _bitOrder);
					}
					return frames;
				}
			}
			return null;
		}

		/// <summary>
		/// Duration of the uncompressed portion; e.g. 1008 bytes at 8000 Hz 16-bit mono is 63 ms
		/// (integer division).
		/// </summary>
		public override int GetPortionLengthMs()
		{
			// _desiredUncompressedPortionSize - это размер несжатого блока данных
			// делим его на скорость аудио
			return _desiredUncompressedPortionSize * 1000 / (_samplesRate * _channels * _bitsPerSample / 8);
		}

		/// <summary>
		/// Each block starts with the predictor state as it stood before the block, so a decoder
		/// can start from any block.
		/// </summary>
		private byte[] CompressPortion(byte[] block)
		{
			// рассчитываем число сжатых байт и запоминаем состояние в заголовок
			int len = block.Length / 4;
			// Valprev is written little-endian; the fourth header byte stays zero.
			_header[0] = (byte)_state.Valprev;
			_header[1] = (byte)(_state.Valprev >> 8);
			
			// индекс шага
			_header[2] = _state.Index;
			var compressed = new byte[_header.Length + len];
			Buffer.BlockCopy(_header, 0, compressed, 0, _header.Length);

			// идём вперёд по 4 байта
			int k = 0;
			for (int i = 0; i < len; i++)
			{
				// собираем сэмплы
				var sampleOne = (short)((block[k + 1] << 8) | block[k]);
				var sampleTwo = (short)((block[k + 3] << 8) | block[k + 2]);
				
				// компрессируем и кладём в подготовленный массив
				_uncompressedSamples[0] = EncodeAdpcm(sampleOne);
				_uncompressedSamples[1] = EncodeAdpcm(sampleTwo);
				
				// упаковываем два 4-битных кода в один байт
				compressed[_header.Length + i] = GetCompressedPortion();

				k += 4;
			}

			return compressed;
		}

		/// <summary>
		/// Order of the two nibbles in the output byte: by default the first sample goes to the low
		/// nibble, BitRightLeft puts it in the high nibble.
		/// </summary>
		private byte GetCompressedPortion()
		{
			// либо старшие данные идут вперёд, либо младшие идут вперёд
			// так мы определяем, нужен ли нам сдвиг or not 
			int compressedNibble1 = 0;
			int compressedNibble2 = 1;
			if (_bitOrder == GBitOrder.BigEndian)
			{
				compressedNibble1 = 1;
				compressedNibble2 = 0;
			}
			// просто складываем
			return (byte)(_uncompressedSamples[compressedNibble1] | (_uncompressedSamples[compressedNibble2] << 4));
		}

		/// <summary>
		/// Quantizes the difference from the prediction into a sign bit and three magnitude bits,
		/// then updates the prediction exactly as a decoder would so both stay in step.
		/// </summary>
		private byte EncodeAdpcm(short input)
		{
			// запоминаем индекс
			int index = _state.Index;

			// получаем из таблицы шаг
			int step = StepsizeTable[index];

			// запоминаем состояние
			int valueprev = _state.Valprev;

			// определяем разницу & знак
			int diff;			
			int diffMagnitude = input - valueprev;
			if (diffMagnitude >= 0)
			{
				//Convert the sign into value
				//positive: 0
				//negative: 8
				diff = 0;
			}
			else
			{
				diff = 8;
				diffMagnitude = -diffMagnitude;
			}

			// считаем разницу
			int diffQ = step;
			if (diffMagnitude >= diffQ)
			{
				diff |= 4;
				diffMagnitude -= diffQ;
			}
			diffQ = diffQ >> 1;
			if (diffMagnitude >= diffQ)
			{
				diff |= 2;
				diffMagnitude -= diffQ;
			}
			diffQ = diffQ >> 1;
			if (diffMagnitude >= diffQ)
			{
				diff |= 1;
			}

			// обновляем дельту
			int dequantizedDelta = step >> 3;

			if ((diff & 4) == 4)
			{
				dequantizedDelta += step;
			}
			if ((diff & 2) == 2)
			{
				dequantizedDelta += (step >> 1);
			}
			if ((diff & 1) == 1)
			{
				dequantizedDelta += (step >> 2);
			}

			if ((diff & 8) == 8)
			{
				valueprev = valueprev - dequantizedDelta;
			}
			else
			{
				valueprev = valueprev + dequantizedDelta;
			}
			// Prediction is clamped to the 16-bit range so the cast back to short cannot wrap.
			if (valueprev > 32767)
			{
				valueprev = 32767;
			}
			else if (valueprev < -32768)
			{
				valueprev = -32768;
			}

			// обновляем информацию о состоянии
			int indexToAdd = IndexTable[diff];
			
			// тута шаг кодирования
			index += indexToAdd;
			
			// нормируем индекс
			if (index < 0)
				index = 0;
			if (index > 88)
				index = 88;

			_state.Valprev = (short)valueprev;
			_state.Index = (byte)index;
			
			return (byte)(diff & 0x0f);
		}

		public override void Dispose()
		{
			return;
		}
	}
}
