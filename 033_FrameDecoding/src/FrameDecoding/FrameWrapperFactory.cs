/*
 * Picks a frame decoder for one raw frame by its codec and frame kind. Create tests for MJPEG
 * first. For codecs whose frames depend on others, it then tries H.264, HEVC, MPEG-4 and MxPEG in
 * that order. Anything else yields null, so callers must handle a missing decoder. Each helper
 * converts the wrapper's referenced undecoded data once, then chooses a decoder by I-frame,
 * P-frame or other frame.
 */
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using BufferContracts;

namespace FrameDecoding
{
	internal static class FrameWrapperFactory
	{
		public static FrameDecoderCore Create(RawFrameWrapper wrapper)
		{
			bool num = RawFramesExtensions.IsMjpeg(wrapper);
			FrameDecoderCore result;
			if (num)
			{
				result = FrameWrapperFactory.CreateMjpegDecoder(wrapper);
			}
			else
			{
				bool num2 = RawFramesExtensions.IsVideoCodecWithDependencies(wrapper);
				if (num2)
				{
					bool flag = RawFramesExtensions.IsH264(wrapper);
					if (flag)
					{
						result = FrameWrapperFactory.CreateH264Decoder(wrapper);
						return result;
					}
					bool flag2 = RawFramesExtensions.IsHevc(wrapper);
					if (flag2)
					{
						result = FrameWrapperFactory.CreateHevcDecoder(wrapper);
						return result;
					}
					bool flag3 = RawFramesExtensions.IsMpeg4(wrapper);
					if (flag3)
					{
						result = FrameWrapperFactory.CreateMpeg4Decoder(wrapper);
						return result;
					}
					bool flag4 = RawFramesExtensions.IsMxPeg(wrapper);
					if (flag4)
					{
						result = FrameWrapperFactory.CreateMxPegDecoder(wrapper);
						return result;
					}
				}
				// Reached for a dependent codec that matches none of the four tests, or for a
				// frame that is neither MJPEG nor dependent.
				result = null;
			}
			return result;
		}

		private static FrameDecoderCore CreateMjpegDecoder(RawFrameWrapper wrapper)
		{
			UndecodedData undecodedData = wrapper.UndecodedRefData.ToUndecodedData();
			// The PTZ flag is true only when the frame is a RawNMJPEGFrame; other MJPEG frames get
			// false.
			bool isSupportPTZ = wrapper.Frame is RawNMJPEGFrame;
			return new VideoFrameDecoder2(undecodedData, isSupportPTZ);
		}

		private static FrameDecoderCore CreateMxPegDecoder(RawFrameWrapper wrapper)
		{
			UndecodedData undecodedData = wrapper.UndecodedRefData.ToUndecodedData();
			// MxPEG has no third branch, so every frame that is not an I-frame goes to
			// PFrameDecoder3.
			bool num = RawFramesExtensions.IsIFrame(wrapper);
			FrameDecoderCore result;
			if (num)
			{
				result = new IFrameDecoder2(undecodedData);
			}
			else
			{
				result = new PFrameDecoder3(undecodedData);
			}
			return result;
		}

		private static FrameDecoderCore CreateMpeg4Decoder(RawFrameWrapper wrapper)
		{
			UndecodedData undecodedData = wrapper.UndecodedRefData.ToUndecodedData();
			bool num = RawFramesExtensions.IsIFrame(wrapper);
			FrameDecoderCore result;
			if (num)
			{
				// The cast throws InvalidCastException if an MPEG-4 I-frame is not a
				// RawMPEG4IFrame. Its SpecInitData becomes the decoder's reference buffer.
				RawMPEG4IFrame rawMPEG4IFrame = (RawMPEG4IFrame)wrapper.Frame;
				result = new StillFrameDecoder(undecodedData)
				{
					ReferenceBuffer = rawMPEG4IFrame.SpecInitData
				};
			}
			else
			{
				result = new MixedFrameDecoder(undecodedData);
			}
			return result;
		}

		private static FrameDecoderCore CreateH264Decoder(RawFrameWrapper wrapper)
		{
			UndecodedData undecodedData = wrapper.UndecodedRefData.ToUndecodedData();
			bool num = RawFramesExtensions.IsIFrame(wrapper);
			FrameDecoderCore result;
			if (num)
			{
				// The H.264 I-frame's SpecInitData is passed as header bytes. A frame of another
				// type here throws on the cast.
				RawH264IFrame rawH264IFrame = (RawH264IFrame)wrapper.Frame;
				result = new IFrameDecoder(undecodedData)
				{
					HeaderBytes = rawH264IFrame.SpecInitData
				};
			}
			else
			{
				// Any frame that is neither an I-frame nor a P-frame falls to BFrameDecoder, not
				// only true B-frames.
				bool num2 = RawFramesExtensions.IsPFrame(wrapper);
				if (num2)
				{
					result = new PFrameDecoder2(undecodedData);
				}
				else
				{
					result = new BFrameDecoder(undecodedData);
				}
			}
			return result;
		}

		private static FrameDecoderCore CreateHevcDecoder(RawFrameWrapper wrapper)
		{
			UndecodedData undecodedData = wrapper.UndecodedRefData.ToUndecodedData();
			bool num = RawFramesExtensions.IsIFrame(wrapper);
			FrameDecoderCore result;
			if (num)
			{
				// HEVC I-frames pass their SpecInitData as the source buffer. As with H.264, a
				// non-I, non-P frame gets the B-frame decoder below.
				RawHevcIFrame rawHevcIFrame = (RawHevcIFrame)wrapper.Frame;
				result = new IFrameDecoder3(undecodedData)
				{
					SourceBuffer = rawHevcIFrame.SpecInitData
				};
			}
			else
			{
				bool num2 = RawFramesExtensions.IsPFrame(wrapper);
				if (num2)
				{
					result = new PFrameDecoder(undecodedData);
				}
				else
				{
					result = new BFrameDecoder2(undecodedData);
				}
			}
			return result;
		}
	}
}
