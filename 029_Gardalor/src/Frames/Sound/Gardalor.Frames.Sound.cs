/*
 * Defines concrete audio frame types, each wrapping an undecoded buffer and filling the format
 * values it inherits from RawSoundFrame in its constructor. Some types fix sample rate, bit depth,
 * channels and bitrate outright, some copy them from arguments, and a few leave some of them
 * unassigned. Only RawG7221Frame validates an argument. Shorter overloads either chain to longer
 * ones or repeat the same assignments with fixed defaults. Static Granularity methods return a
 * per-type constant, or in RawG7221Frame's case a value computed from the bitrate, without needing
 * an instance.
 */
using System;

namespace Gardalor.Frames.Sound
{
	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawAACFrame : RawSoundFrame
	{
		public AACProfile Profile
		{
			get
			{
				return this._profile;
			}
			set
			{
				this._profile = value;
			}
		}

		public RawAACFrame()
		{
		}

		/// <summary>
		/// Copies every format value from the arguments without checking them, unlike
		/// RawG7221Frame.
		/// </summary>
		public RawAACFrame(Gardalor.Common.IPixelBuffer refBytes, AACProfile profile, int samplesrate, int bitspersample, int channels, int bitrate)
		{
			this._profile = profile;
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesrate;
			base.BitsPerSample = bitspersample;
			base.Channels = channels;
			base.Bitrate = bitrate;
		}

		private AACProfile _profile;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG711AFrame : RawSoundFrame
	{
		public RawG711AFrame()
		{
		}

		/// <summary>
		/// Fixes every format value whatever the buffer holds; only the buffer comes from the
		/// caller.
		/// </summary>
		public RawG711AFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = 8000;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = 64000;
		}

		/// <summary>
		/// Static and constant, so callers can read it without a frame, and it returns 80 whatever
		/// the frame's format.
		/// </summary>
		public static int Granularity()
		{
			return 80;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG711AFrameEx : RawSoundFrame
	{
		public RawG711AFrameEx()
		{
		}

		/// <summary>
		/// Chains to the three-argument constructor with one channel, so both paths set the same
		/// BitsPerSample and Bitrate.
		/// </summary>
		public RawG711AFrameEx(Gardalor.Common.IPixelBuffer refBytes, int samplesRate) : this(refBytes, samplesRate, 1)
		{
		}

		public RawG711AFrameEx(Gardalor.Common.IPixelBuffer refBytes, int samplesRate, int channels)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesRate;
			base.BitsPerSample = 16;
			base.Channels = channels;
			base.Bitrate = 64000;
		}

		public static int Granularity()
		{
			return 80;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG711UFrame : RawSoundFrame
	{
		public RawG711UFrame()
		{
		}

		public RawG711UFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = 8000;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = 64000;
		}

		public static int Granularity()
		{
			return 80;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG711UFrameEx : RawSoundFrame
	{
		public RawG711UFrameEx()
		{
		}

		/// <summary>
		/// Chains the same way as RawG711AFrameEx, with channels defaulting to 1.
		/// </summary>
		public RawG711UFrameEx(Gardalor.Common.IPixelBuffer refBytes, int samplesRate) : this(refBytes, samplesRate, 1)
		{
		}

		public RawG711UFrameEx(Gardalor.Common.IPixelBuffer refBytes, int samplesRate, int channels)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesRate;
			base.BitsPerSample = 16;
			base.Channels = channels;
			base.Bitrate = 64000;
		}

		public static int Granularity()
		{
			return 80;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG7221Frame : RawSoundFrame
	{
		public RawG7221Frame()
		{
		}

		/// <summary>
		/// Throws on a zero or negative bitrate before any field is assigned, so a failed call
		/// returns no frame; samplesrate is not checked.
		/// </summary>
		public RawG7221Frame(Gardalor.Common.IPixelBuffer refBytes, int samplesrate, int bitrate)
		{
			if (bitrate <= 0)
			{
				throw new ArgumentException("Must be greater than zero", "bitrate");
			}
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesrate;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = bitrate;
		}

		/// <summary>
		/// Uses integer division: bitrate 24000 gives 24000 / 50 = 480, and then 480 / 8 = 60. Any
		/// bitrate below 400 yields 0, and this method does not validate its argument the way the
		/// constructor does.
		/// </summary>
		public static int Granularity(int bitrate)
		{
			return bitrate / 50 / 8;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG726Frame : RawSoundFrame
	{
		public GBitOrder BitOrder
		{
			get
			{
				return this._bitOrder;
			}
			set
			{
				this._bitOrder = value;
			}
		}

		public RawG726Frame()
		{
		}

		/// <summary>
		/// Assigns the same fields as the three-argument overload below, but takes the sample rate
		/// from the caller instead of fixing it at 8000. The two overloads do not chain, so a
		/// change to one must be copied into the other.
		/// </summary>
		public RawG726Frame(Gardalor.Common.IPixelBuffer refBytes, int bitrate, GBitOrder bitorder, int samplesrate)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesrate;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = bitrate;
			this.BitOrder = bitorder;
		}

		public RawG726Frame(Gardalor.Common.IPixelBuffer refBytes, int bitrate, GBitOrder bitorder)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = 8000;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = bitrate;
			this.BitOrder = bitorder;
		}

		public static int Granularity()
		{
			return 60;
		}

		private GBitOrder _bitOrder;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawG729AFrame : RawSoundFrame
	{
		public RawG729AFrame()
		{
		}

		public RawG729AFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = 8000;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = 8000;
		}

		public static int Granularity()
		{
			return 10;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawGSMAMRFrame : RawSoundFrame
	{
		public RawGSMAMRFrame()
		{
		}

		/// <summary>
		/// Bitrate is stored as 0 while the other format values are fixed.
		/// </summary>
		public RawGSMAMRFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = 8000;
			base.BitsPerSample = 16;
			base.Channels = 1;
			base.Bitrate = 0;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawIMAFrame : RawSoundFrame
	{
		public GBitOrder BitOrder
		{
			get
			{
				return this._bitOrder;
			}
			set
			{
				this._bitOrder = value;
			}
		}

		public RawIMAFrame()
		{
		}

		/// <summary>
		/// Bitrate is not assigned here, so it keeps whatever value RawSoundFrame starts it with.
		/// </summary>
		public RawIMAFrame(Gardalor.Common.IPixelBuffer refBytes, int samplesrate, int bitspersample, int channels, GBitOrder bitorder)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesrate;
			base.BitsPerSample = bitspersample;
			base.Channels = channels;
			this.BitOrder = bitorder;
		}

		private GBitOrder _bitOrder;
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMPEGAudioFrame : RawSoundFrame
	{
		public RawMPEGAudioFrame()
		{
		}

		/// <summary>
		/// Only the buffer is set; sample rate, bit depth, channels and bitrate stay at their
		/// initial values.
		/// </summary>
		public RawMPEGAudioFrame(Gardalor.Common.IPixelBuffer refBytes)
		{
			base.UndecodedRefData = refBytes;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawMSADPCMFrame : RawSoundFrame
	{
		public RawMSADPCMFrame()
		{
		}

		/// <summary>
		/// Chains to the four-argument constructor with 8000, 16 and 1; neither constructor assigns
		/// Bitrate.
		/// </summary>
		public RawMSADPCMFrame(Gardalor.Common.IPixelBuffer refBytes) : this(refBytes, 8000, 16, 1)
		{
		}

		public RawMSADPCMFrame(Gardalor.Common.IPixelBuffer refBytes, int samplesrate, int bitsPerSample, int channels)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesrate;
			base.BitsPerSample = bitsPerSample;
			base.Channels = channels;
		}
	}

	[Serializable]
	[Gardalor.Common.SerializationMarkerAttribute]
	public class RawPCMFrame : RawSoundFrame
	{
		public GBitOrder BitOrder
		{
			get;
			set;
		}

		public RawPCMFrame()
		{
		}

		/// <summary>
		/// Stores every argument unchecked and, like RawIMAFrame, leaves Bitrate unassigned.
		/// </summary>
		public RawPCMFrame(Gardalor.Common.IPixelBuffer refBytes, int samplesrate, int bitspersample, int channels, GBitOrder bitorder)
		{
			base.UndecodedRefData = refBytes;
			base.SamplesPerSecond = samplesrate;
			base.BitsPerSample = bitspersample;
			base.Channels = channels;
			this.BitOrder = bitorder;
		}
	}
}
