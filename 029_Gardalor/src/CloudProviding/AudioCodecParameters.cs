/*
 * Serializable audio stream description: sample rate, channel count, bitrate, bits per sample and
 * the GBitOrder text.
 */
using System;


namespace Gardalor.CloudProviding
{
	[Serializable]
	public class AudioCodecParameters
	{
		public int SamplesRate;
		public int ChannelsCount;
		public int Bitrate;
		public string GBitOrder;

		public int BitsPerSample;
	}
}
