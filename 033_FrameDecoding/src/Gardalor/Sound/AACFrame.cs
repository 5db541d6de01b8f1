using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Frames.Sound;
using Gardalor.Util;
using BufferContracts;
using FrameDecoding;

namespace Gardalor.Sound
{
	/// <summary>
	/// AAC sound frame that, when decoded, hands its source data to an AACDecoder.
	/// </summary>
	class AACFrame : SoundFrame
	{
		/// <summary>
		/// создаём описание полного декодирования 
		/// aac-семпла в pcm-пакет
		/// </summary>
		private static DecodingRoute fullDecDef;
		private AACProfile _profile;

		/// <summary>
		/// The decoding route has no decoding or enhancement steps and is shared by all AAC frames;
		/// decoding happens only in FullDecodeRoutine.
		/// </summary>
		static AACFrame()
		{
			// создаём коллекции преобразований
			var decs = new FrameDecodings[0];
			var enhs = new FrameDecodings[0];
			// создаём из них маршрут декодирования
			fullDecDef = new DecodingRoute(ColorDecodingKeys.ColorDecoding, decs, enhs);
		}

		/// <summary>
		/// The profile stays at its default value with this constructor.
		/// </summary>
		public AACFrame(UndecodedData undecodedData) : base(undecodedData)
		{
			// регистрируем маршрут декодирования и функцию декодирования кадра
			RegisterDecoder(fullDecDef, new DecodeHandler(FullDecodeRoutine));
		}


		public AACFrame(UndecodedData undecodedData, AACProfile profile, int samplesrate, int bitspersample, int channels, int bitrate) : base(undecodedData, samplesrate, bitspersample, channels, bitrate)
		{
			_profile = profile;
			// регистрируем маршрут декодирования и функцию декодирования кадра
			RegisterDecoder(fullDecDef, new DecodeHandler(FullDecodeRoutine));
		}

		public AACProfile Profile { get { return _profile; } }

		/// <summary>
		/// устанавливает тип формата кодирования кадра
		/// </summary>
		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.AAC;


		/// <summary>
		/// функция исполнения полного декодирования структуры 
		/// и данных кадра
		/// </summary>
		/// <param name="decoder">экземпляр декодера, вызвавший эту функцию</param>
		private DecodeStatus FullDecodeRoutine(DecoderBase decoder)
		{
			// The cast throws if a decoder of another type invokes this routine.
			if (!((AACDecoder)decoder).Decode(Source, out DecodedPayload))
				return DecodeStatus.Fail;

			return DecodeStatus.Success;
		}
	}
}
