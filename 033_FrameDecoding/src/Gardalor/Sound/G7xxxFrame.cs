/*
 * Defines the sound-frame types for G.711 A-law and u-law, G.722.1, G.726, G.729A and GSM-AMR,
 * each reporting its own encoding format. Most constructors pass fixed 16-bit mono parameters to
 * SoundFrame. All of them derive from GStandartFrame, which builds one static decoding route and
 * registers it in every constructor. The registered handler decodes Source into DecodedPayload
 * through a GStandartDecoder.
 */
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Frames.Sound;
using Gardalor.Util;
using BufferContracts;
using FrameDecoding;

namespace Gardalor.Sound
{
	/// <summary>
	/// G.711 A-law is always described as 16-bit mono at bitrate 64000; the one-argument
	/// constructor assumes 8000 Hz, the other lets the caller set the rate.
	/// </summary>
	class G711AFrame : GStandartFrame
	{
		// закодировано как g.711a
		public G711AFrame(UndecodedData undecodedData) : base(undecodedData, 8000, 16, 1, 64000)
		{
		}

		public G711AFrame(UndecodedData undecodedData, int samplesRate) : base(undecodedData, samplesRate, 16, 1, 64000)
		{
		}

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.G711A;
	}

	class G711UFrame : GStandartFrame
	{
		// закодировано как g.711u
		public G711UFrame(UndecodedData undecodedData) : base(undecodedData, 8000, 16, 1, 64000)
		{
		}
		public G711UFrame(UndecodedData undecodedData, int samplesRate) : base(undecodedData, samplesRate, 16, 1, 64000)
		{
		}

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.G711U;
	}

	class G7221Frame : GStandartFrame
	{
		/// <summary>
		/// The one-argument constructor passes no format values, so rate, bits, channels and
		/// bitrate come from SoundFrame's own constructor.
		/// </summary>
		public G7221Frame(UndecodedData undecodedData) : base(undecodedData)
		{
		}

		public G7221Frame(UndecodedData undecodedData, int samplesrate, int bitrate) : base(undecodedData, samplesrate, 16, 1, bitrate)
		{
		}

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.G7221;
	}

	class G726Frame : GStandartFrame
	{
		/// <summary>
		/// Stays at the enum's default value when the one-argument constructor is used; the setter
		/// lets it be filled in later.
		/// </summary>
		private GBitOrder bitOrder;

		public G726Frame(UndecodedData undecodedData) : base(undecodedData)
		{
		}
		public G726Frame(UndecodedData undecodedData, int bitrate, GBitOrder bitorder) : base(undecodedData, 8000, 16, 1, bitrate)
		{
			bitOrder = bitorder;
		}

		public G726Frame(UndecodedData undecodedData, int bitrate, GBitOrder bitorder, int samplesrate) : base(undecodedData, samplesrate, 16, 1, bitrate)
		{
			bitOrder = bitorder;
		}

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.G726;
		public GBitOrder BitOrder { get => bitOrder; set => bitOrder = value; }
	}

	class G729AFrame : GStandartFrame
	{
		/// <summary>
		/// Only one constructor exists, so a G.729A frame is always 8000 Hz, 16-bit mono, with
		/// bitrate 8000.
		/// </summary>
		public G729AFrame(UndecodedData undecodedData) : base(undecodedData, 8000, 16, 1, 8000)
		{
		}

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.G729A;
	}

	class GSMAMRFrame : GStandartFrame
	{
		public GSMAMRFrame(UndecodedData undecodedData) : base(undecodedData)
		{
		}

		public GSMAMRFrame(UndecodedData undecodedData, int bitrate) : base(undecodedData, 8000, 16, 1, bitrate)
		{
		}

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.GSMAMR;
	}



	/// <summary>
	/// общий базовый класс кадров g.7xx и gsm-amr,
	/// которые декодируются через GStandartDecoder
	/// </summary>
	abstract class GStandartFrame : SoundFrame
	{
		/// <summary>
		/// Static, so it is built once by the static constructor and shared by all frames of every
		/// derived type.
		/// </summary>
		private static DecodingRoute fullDecDef;

		static GStandartFrame()
		{
			// создаём коллекции преобразований
			var decs = new FrameDecodings[0];
			// Both step collections are empty: the route is made of the
			// ColorDecodingKeys.ColorDecoding key with no decoding or enhancement steps.
			var enhs = new FrameDecodings[0];
			// создаём из них маршрут декодирования
			fullDecDef = new DecodingRoute(ColorDecodingKeys.ColorDecoding, decs, enhs);
		}

		public GStandartFrame(UndecodedData undecodedData) : base(undecodedData)
		{
			// регистрируем маршрут декодирования и функцию декодирования кадра
			RegisterDecoder(fullDecDef, new DecodeHandler(FullDecodeRoutine));
		}

		public GStandartFrame(UndecodedData undecodedData, int rate, int bits, int channels, int bitrate) : base(undecodedData, rate, bits, channels, bitrate)
		{
			// регистрируем маршрут декодирования и функцию декодирования кадра
			RegisterDecoder(fullDecDef, new DecodeHandler(FullDecodeRoutine));
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException if the decoder is not a GStandartDecoder.
		/// A false result from Decode becomes DecodeStatus.Fail.
		/// </summary>
		private DecodeStatus FullDecodeRoutine(DecoderBase decoder)
		{
			if (!((GStandartDecoder)decoder).Decode(Source, out DecodedPayload))
				return DecodeStatus.Fail;
			
			return DecodeStatus.Success;
		}
	}
}
