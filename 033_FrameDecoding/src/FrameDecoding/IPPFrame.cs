/*
 * Defines three decoders for I, P and B codec frames that differ mainly in the frame type they
 * pass on. Each static constructor builds two routes shared by all instances of its class: the
 * full colour decoding, which lists Partly in both of its arrays, and Partly itself with empty
 * arrays. Each instance constructor registers both routes with one handler. That handler casts the
 * decoder context to VideoDecoderBase2 and hands it to DecodeCodecFrame, and a context of any
 * other type yields Fail.
 */
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Frames;
using BufferContracts;

namespace FrameDecoding
{
   /// <summary>
   /// Passes the raw data to the base constructor and adds nothing else; it is the common base of
   /// the three decoders below.
   /// </summary>
   abstract class VideoFrameDecoder:CodecFrameDecoderBase
   {
      protected VideoFrameDecoder(UndecodedData undecodedStreamArr): base(undecodedStreamArr)
      {
      }
   }

   /// <summary>
   /// Объект - кадр I-типа.
   /// </summary>
   class IFrameDecoder : VideoFrameDecoder
   {
      /// <summary>
      /// Описания видов декодирования для I-фрэймов.
      /// </summary>
      private static readonly DecodingRoute FrameDecodingInfo;
      private static readonly DecodingRoute   Layer0DecodingInfo;

      /// <summary>
      /// Passed to EnsureInitialized before every I-frame decode; the P and B decoders have no such
      /// field.
      /// </summary>
      public byte[] HeaderBytes;

      public override FrameEncodingFormats EncodingFormat { get { return FrameEncodingFormats.H264_I; } }

      /// <summary>
      /// Статический конструктор для I-фрэймов.
      /// </summary>
      static IFrameDecoder()
      {
         FrameDecodingInfo = new DecodingRoute(ColorDecodingKeys.ColorDecoding, new FrameDecodings[] { FrameDecodings.Partly }, new FrameDecodings[] { FrameDecodings.Partly });
         Layer0DecodingInfo = new DecodingRoute(FrameDecodings.Partly, new FrameDecodings[0], new FrameDecodings[0]); 
      }

      public IFrameDecoder(UndecodedData undecodedStreamArr)
         : base(undecodedStreamArr)
      {
         // Both registrations target empty slots of a new instance, so they succeed; the returned
         // flags are not checked.
         RegisterDecoder(FrameDecodingInfo, new DecodeHandler(DecodeAsIFrame));
         RegisterDecoder(Layer0DecodingInfo, new DecodeHandler(DecodeAsIFrame));
      }

      /// <summary>
      /// Декодировать I-фрейм.
      /// </summary>
      /// <param name="inputStreamArr">Входной поток.</param>
      /// <returns>Результат декодирования.</returns>
      private DecodeStatus DecodeAsIFrame(DecoderBase inputStreamArr)
      {
         VideoDecoderBase2 theH26xFrame = inputStreamArr as VideoDecoderBase2;
         if (theH26xFrame == null)
         {
            return DecodeStatus.Fail;
         }

         // Only the I-frame handler runs EnsureInitialized with HeaderBytes before
         // DecodeCodecFrame.
         EnsureInitialized(theH26xFrame, HeaderBytes);
         return DecodeCodecFrame(theH26xFrame, VideoCodecFrameType.Iframe);
      }
   }

   /// <summary>
   /// Объект - кадр P-типа.
   /// </summary>
   class PFrameDecoder2 : VideoFrameDecoder
   {
      /// <summary>
      /// Описания видов декодирования для P-фрэймов.
      /// </summary>
      private static readonly DecodingRoute FrameDecodingInfo;
      private static readonly DecodingRoute Layer0DecodingInfo;

      public override FrameEncodingFormats EncodingFormat { get { return FrameEncodingFormats.H264_P; } }

      /// <summary>
      /// Статический конструктор для P-фрэймов.
      /// </summary>
      static PFrameDecoder2()
      {
         // Same pair of routes as the I-frame decoder, built once and shared by all P-frame
         // instances.
         FrameDecodingInfo = new DecodingRoute(ColorDecodingKeys.ColorDecoding, new FrameDecodings[] { FrameDecodings.Partly }, new FrameDecodings[] { FrameDecodings.Partly });
         Layer0DecodingInfo = new DecodingRoute(FrameDecodings.Partly, new FrameDecodings[0], new FrameDecodings[0]); 
      }

      public PFrameDecoder2(UndecodedData undecodedStreamArr)
         : base(undecodedStreamArr)
      {
         RegisterDecoder(FrameDecodingInfo, new DecodeHandler(DecodeAsPFrame));
         RegisterDecoder(Layer0DecodingInfo, new DecodeHandler(DecodeAsPFrame));
      }

      /// <summary>
      /// Декодировать P-фрейм.
      /// </summary>
      /// <param name="inputStreamArr">Входной поток.</param>
      /// <returns>Результат декодирования.</returns>
      private DecodeStatus DecodeAsPFrame(DecoderBase inputStreamArr)
      {
         VideoDecoderBase2 theH26xFrame = inputStreamArr as VideoDecoderBase2;
         // Same as DecodeAsIFrame but without the initialization step, decoding as a P frame.
         return theH26xFrame == null ? DecodeStatus.Fail : DecodeCodecFrame(theH26xFrame, VideoCodecFrameType.Pframe);
      }
   }

   /// <summary>
   /// Объект - кадр B-типа.
   /// </summary>
   class BFrameDecoder : VideoFrameDecoder
   {
      /// <summary>
      /// Описания видов декодирования для B-фрэймов.
      /// </summary>
      private readonly static DecodingRoute FrameDecodingInfo;
      private readonly static DecodingRoute Layer0DecodingInfo;

      public override FrameEncodingFormats EncodingFormat { get { return FrameEncodingFormats.H264_B; } }

      /// <summary>
      /// Статический конструктор для B-фрэймов.
      /// </summary>
      static BFrameDecoder()
      {
         // Same pair of routes again, shared by all B-frame instances.
         FrameDecodingInfo = new DecodingRoute(ColorDecodingKeys.ColorDecoding, new FrameDecodings[] { FrameDecodings.Partly }, new FrameDecodings[] { FrameDecodings.Partly });
         Layer0DecodingInfo = new DecodingRoute(FrameDecodings.Partly, new FrameDecodings[0], new FrameDecodings[0]); 
      }

      public BFrameDecoder(UndecodedData undecodedStreamArr)
         : base(undecodedStreamArr)
      {
         RegisterDecoder(FrameDecodingInfo, new DecodeHandler(DecodeAsBFrame));
         RegisterDecoder(Layer0DecodingInfo, new DecodeHandler(DecodeAsBFrame));
      }

      /// <summary>
      /// Декодировать B-фрейм.
      /// </summary>
      /// <param name="inputStreamArr">Входной поток.</param>
      /// <returns>Результат декодирования.</returns>
      private DecodeStatus DecodeAsBFrame(DecoderBase inputStreamArr)
      {
         VideoDecoderBase2 theH26xFrame = inputStreamArr as VideoDecoderBase2;
         // Same cast-and-decode pattern, with the B frame type.
         return theH26xFrame == null ? DecodeStatus.Fail : DecodeCodecFrame(theH26xFrame, VideoCodecFrameType.Bframe);
      }
   }
}
