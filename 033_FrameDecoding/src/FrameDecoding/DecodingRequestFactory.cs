/*
 * Builds a decoder subscription for one channel with a single-candidate input buffer, an
 * MJPEG-only fps limit when the channel expects MJPEG, and post-decoding parameters that convert
 * to the requested size and rotation.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.DecodingSystem;
using Gardalor.RealTimeFrameProviding;

using BufferContracts;
using Contracts;

namespace FrameDecoding {
  static class DecodingRequestFactory {
    public static DecoderSubscriber CreateDecodingRequest(
      ChannelDescriptor channel
      , System.Guid subscriberId
      , FrameSize size
      , RotationModes rotation
      , IppScaleQuality scaleQuality
      , VideoRequiredTypes requiredTypes = VideoRequiredTypes.H20
      ) {
      var result = new DecoderSubscriber(subscriberId, requiredTypes, inputFrameCandidateBufferSize: 1);
      if (channel.IsMjpegExpected()) {
        result.StreamParameters.DecodingFpsLimitOnlyForMjpeg = true;
        // A non-positive fps leaves DecodingFps at its default; for example 0 keeps the default,
        // while 15 sets DecodingFps to 15.
        if (channel.GetFpsIfSameCodecStream() > 0) {
          result.StreamParameters.DecodingFps = channel.GetFpsIfSameCodecStream();
        }
      }
      result.StreamParameters.PostDecodingParameters = new VideoConvertorParameters(
        size.Width,
        size.Height,
        scaleQuality,
        McPixelFormats.H20, // Decode only to H20, for sync say don’t resize. we'll resize it like own
        rotation,
        10
      );

      return result;
    }
  }
}
