using System.Linq;
using Gardalor.Frames.Sound;
using Gardalor.Util;

namespace Gardalor.Sound
{
	/// <summary>
	/// Compresses PCM into G.711 mu-law, one output byte per 16-bit mono sample after resampling to
	/// the configured rate (the mu-law twin of G711AEncoder).
	/// </summary>
	class G711UEncoder : SoundEncoder
	{
		private const int Bias = 0x84;
		private const int Clip = 32635;

		private readonly int _samplesRate;
		private readonly BlocksReader _destBlocksReader;
		private readonly int _desiredPortionSize;
		private readonly SoundResampler _resampler = new SoundResampler();

		public G711UEncoder(int samplesRate = 8000, int desiredPortionSize = 0)
		{
			_samplesRate = samplesRate;
			_desiredPortionSize = desiredPortionSize;
			if (desiredPortionSize != 0)
			{
				_destBlocksReader = new BlocksReader(desiredPortionSize);
			}
		}

		private static byte MuLawFrom16BitLinear(short sample)
		{
			int sign = (sample >> 8) & 0x80;
			int magnitude = sign != 0 ? -sample : sample;
			if (magnitude > Clip)
			{
				magnitude = Clip;
			}
			magnitude += Bias;
			int exponent = 7;
			for (int mask = 0x4000; (magnitude & mask) == 0 && exponent > 0; mask >>= 1)
			{
				exponent--;
			}
			int mantissa = (magnitude >> (exponent + 3)) & 0x0F;
			return (byte)~(sign | (exponent << 4) | mantissa);
		}

		public override RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
		{
			_resampler.SetConversion(pcmFrame.SamplesPerSecond, pcmFrame.BitsPerSample, pcmFrame.Channels,
				_samplesRate, 16, 1);
			_resampler.Convert(pcmFrame.UndecodedRefData.ToArray(), out var dest);

			var compressed = new byte[dest.Length / 2];
			for (int i = 0; i < compressed.Length; i++)
			{
				compressed[i] = MuLawFrom16BitLinear((short)((dest[i * 2 + 1] << 8) | dest[i * 2]));
			}

			if (_desiredPortionSize == 0)
			{
				return new RawSoundFrame[] { new RawG711UFrame(ArrayConverter.CreateWithoutCopy(compressed)) };
			}

			byte[][] result = _destBlocksReader.ProcessDataBlockByBlock(compressed);
			return result?.Select(block => (RawSoundFrame) new RawG711UFrame(ArrayConverter.CreateWithoutCopy(block))).ToArray();
		}

		public override int GetPortionLengthMs()
		{
			return _desiredPortionSize * 1000 / _samplesRate;
		}
	}

	/// <summary>
	/// AAC encoding for sending sound: no AAC encoder can be had here (the native one is missing),
	/// so creating one fails plainly.
	/// </summary>
	class AACEncoder : SoundEncoder
	{
		public AACEncoder(int bitrate, int samplesRate, int channels, int desiredPortionSize)
		{
			throw new System.NotSupportedException("No AAC encoder is available in this build");
		}

		public override RawSoundFrame[] Encode(RawPCMFrame pcmFrame)
		{
			throw new System.NotSupportedException("No AAC encoder is available in this build");
		}

		public override int GetPortionLengthMs()
		{
			return 0;
		}
	}
}
