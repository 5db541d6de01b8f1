/*
 * Wraps 24-bit pixel rows as a decodable picture frame. Instances come from a file or GDI+ bitmap
 * (its locked bytes are copied), from a row-by-row crop or a cubic-scaled region of a decoded
 * video frame, or from a frame buffer via FromSource. The constructor registers the same color
 * decode for both decoding routes and shares one static resource as their context. Decoding scales
 * the source to aligned dimensions into pixelData, which the accessors read until ReleaseBuffers
 * drops it. ResetFrame instead takes the source bytes as they are and marks both states decoded.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.PlatformInvoke;
using BufferContracts;
using Contracts;
using ImageMath;
using Gardalor.Util;
namespace FrameDecoding
{
	public class BmpFrameDecoder : DecodedFrameBase
	{
		private static DecodingRoute colorRoute;

		private static DecodingRoute defaultRoute;

		/// <summary>
		/// One instance serves as the decode context for both keys across every decoder.
		/// </summary>
		private static readonly UnlockedResource sharedResource;

		private readonly int frameWidth;

		private readonly int frameHeight;

		private byte[] pixelData;

		private int alignedWidth;

		private int alignedHeight;

		static BmpFrameDecoder()
		{
			sharedResource = new UnlockedResource();
			// The color route lists the default mode as both input and output, while the default
			// route lists none.
			colorRoute = new DecodingRoute(ColorDecodingKeys.ColorDecoding, new FrameDecodings[1]
			{
				PartlyDecodingDefaults.DefaultDecodingMode
			}, new FrameDecodings[1]
			{
				PartlyDecodingDefaults.DefaultDecodingMode
			});
			defaultRoute = new DecodingRoute(PartlyDecodingDefaults.DefaultDecodingMode, new FrameDecodings[0], new FrameDecodings[0]);
		}

		public BmpFrameDecoder(UndecodedData data, int width, int height)
			: base(data)
		{
			// Both routes end in DecodeColor, since DecodeDefault only forwards to it.
			RegisterDecoder(colorRoute, new DecodeHandler(DecodeColor));
			RegisterDecoder(defaultRoute, new DecodeHandler(DecodeDefault));
			SetDecodeContext(ColorDecodingKeys.ColorDecoding, sharedResource);
			SetDecodeContext(PartlyDecodingDefaults.DefaultDecodingMode, sharedResource);
			frameWidth = width;
			frameHeight = height;
		}

		public static BmpFrameDecoder FromFile(string path)
		{
			using (Bitmap bitmap = new Bitmap(path))
			{
				return FromBitmap(bitmap);
			}
		}

		public static BmpFrameDecoder FromBitmap(Bitmap bitmap)
		{
			Rectangle rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			// Locking as Format24bppRgb gives three bytes per pixel whatever the file's own
			// format, with each row padded to Stride.
			BitmapData bitmapData = bitmap.LockBits(rectangle, ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			// The copy includes row padding, so the decoder's source keeps the bitmap's stride
			// rather than tightly packed rows.
			int length = bitmap.Height * bitmapData.Stride;
			PinnedBuffer<byte> buffer = new PinnedBuffer<byte>(new byte[length]);
			Marshal.Copy(bitmapData.Scan0, buffer.GetArray(), buffer.GetOffset(), length);
			// Unlocking after the copy is fine because the decoder owns its own array from here
			// on.
			bitmap.UnlockBits(bitmapData);
			return new BmpFrameDecoder(new ByteArrayData(buffer), rectangle.Width, rectangle.Height);
		}

		public static BmpFrameDecoder CropFrame(DecodedVideoFrame frame, System.Windows.Int32Rect region)
		{
			byte[] sourceData = frame.Data();
			if (sourceData == null)
			{
				throw new ArgumentException("baseFrame.DecodedData is null");
			}
			ImageBuffer target = global::ImageMath.ImageMath.AllocateImage(region.Width, region.Height, SupportServices.PixelFormatInfo.GetPixelSize(frame.PixelFormat()));
			int targetStride = target.Stride;
			byte[] targetData = target.Data;
			int bytesPerPixel = SupportServices.PixelFormatInfo.GetPixelSize(frame.PixelFormat()) / 8;
			// For example, a region at X=2, Y=3 on a frame with stride 300 and 3 bytes per pixel
			// starts at 3*300+2*3 = 906.
			int sourceOffset = region.Y * frame.Stride() + region.X * bytesPerPixel;
			int targetOffset = 0;
			// Only the visible pixel bytes of each row are copied, and the target's own stride
			// steps past its padding.
			int rowLength = region.Width * bytesPerPixel;
			for (int i = 0; i < region.Height; i++)
			{
				Buffer.BlockCopy((Array)sourceData, sourceOffset, (Array)targetData, targetOffset, rowLength);
				sourceOffset += frame.Stride();
				targetOffset += targetStride;
			}
			return new BmpFrameDecoder(ArrayConverter.ToUndecodedData(targetData), region.Width, region.Height);
		}

		public static BmpFrameDecoder ScaleFrame(DecodedVideoFrame frame, System.Windows.Int32Rect region, Size size)
		{
			byte[] sourceData = frame.Data();
			if (sourceData == null)
			{
				throw new ArgumentException("baseFrame.DecodedData is null");
			}
			ImageBuffer target = global::ImageMath.ImageMath.AllocateImage(size.Width, size.Height, SupportServices.PixelFormatInfo.GetPixelSize(frame.PixelFormat()));
			int targetStride = target.Stride;
			byte[] targetData = target.Data;
			int bytesPerPixel = SupportServices.PixelFormatInfo.GetPixelSize(frame.PixelFormat()) / 8;
			int sourceOffset = region.Y * frame.Stride() + region.X * bytesPerPixel;
			// Scale reads the region through the frame's stride and writes size.Width by
			// size.Height at the target stride, and a false result becomes a ScaleBitmapException.
			if (!BitmapScaler.Scale(sourceData, targetData, sourceOffset, region.Width, region.Height, bytesPerPixel, frame.Stride(), size.Width, size.Height, targetStride, IppScaleQuality.ippCubic))
			{
				throw new ScaleBitmapException();
			}
			return new BmpFrameDecoder(ArrayConverter.ToUndecodedData(targetData), size.Width, size.Height);
		}

		public override FrameTypes FrameType => FrameTypes.Picture;

		public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.BMP;

		/// <summary>
		/// Validity depends only on the default mode having been decoded.
		/// </summary>
		public override bool IsValid()
		{
			return IsDecoded(PartlyDecodingDefaults.DefaultDecodingMode);
		}

		public override DecodeStatus GetDecodeStatus()
		{
			// Asking for the status runs the default-mode decode, which reaches DecodeColor.
			return DecodeFrame(PartlyDecodingDefaults.DefaultDecodingMode);
		}

		public override byte[] GetRawData()
		{
			if (pixelData == null)
			{
				return null;
			}
			// Slices using the aligned dimensions, which ResetFrame sets to the original size, and
			// returns null before any decode.
			return ArraySlicer.Slice(pixelData, alignedWidth, alignedHeight);
		}

		public override byte[] GetPixelData()
		{
			if (pixelData == null)
			{
				return null;
			}
			// A copy is returned so callers cannot alter the frame's internal buffer.
			byte[] copy = new byte[pixelData.Length];
			Buffer.BlockCopy((Array)pixelData, 0, (Array)copy, 0, pixelData.Length);
			return copy;
		}

		private DecodeStatus DecodeColor(DecoderBase request)
		{
			try
			{
				DecodedPayload = ArrayConverter.ToPayload(Source);
				FrameSize size = new FrameSize(frameWidth, frameHeight);
				SetFrameInfo(size, McPixelFormats.BGR, size);
				alignedWidth = global::ImageMath.ImageMath.AlignUp(frameWidth, 8);
				alignedHeight = global::ImageMath.ImageMath.AlignUp(frameHeight, 8);
				int stride = global::ImageMath.ImageMath.GetStride(alignedWidth, SupportServices.PixelFormatInfo.GetPixelSize(McPixelFormats.Bgra32));
				pixelData = new byte[stride * alignedHeight];
				byte[] sourceData = DecodedPayload as byte[];
				ImageBuffer target = global::ImageMath.ImageMath.AllocateImage(alignedWidth, alignedHeight, 24);
				pixelData = target.Data;
				int targetStride = target.Stride;
				// The source stride is computed from frameWidth at 24 bits, so the source rows
				// must have that layout, and the result of Scale is not checked.
				BitmapScaler.Scale(sourceData, pixelData, 0, frameWidth, frameHeight, 3, global::ImageMath.ImageMath.GetStride(frameWidth, 24), alignedWidth, alignedHeight, targetStride, IppScaleQuality.ippCubic);
				// The frame then reports the aligned dimensions, not the width and height it was
				// built with.
				SetWidth(alignedWidth);
				SetHeight(alignedHeight);
				// SecondaryVideoType becomes PrimaryVideoType with the VideoColorType flag
				// cleared.
				SecondaryVideoType = PrimaryVideoType & ~VideoRequiredTypes.VideoColorType;
			}
			catch (Exception ex)
			{
				// Any exception in the steps above is reported and turned into a failed status
				// instead of being rethrown.
				ErrorReporter.Report(ex, "Error decoding BMP frame");
				return DecodeStatus.Fail;
			}
			return DecodeStatus.Success;
		}

		private DecodeStatus DecodeDefault(DecoderBase request)
		{
			return DecodeColor(request);
		}

		/// <summary>
		/// Unlike DecodeColor, nothing is scaled: pixelData is the source bytes and the aligned
		/// fields equal the original size.
		/// </summary>
		public void ResetFrame()
		{
			DecodedPayload = ArrayConverter.ToPayload(Source);
			pixelData = DecodedPayload as byte[];
			alignedWidth = frameWidth;
			alignedHeight = frameHeight;
			FrameSize size = new FrameSize(frameWidth, frameHeight);
			SetFrameInfo(size, McPixelFormats.BGR, size);
			SetWidth(frameWidth);
			SetHeight(frameHeight);
			// Both states are set directly, so neither decode handler is needed for this frame.
			DecodingStates[(byte)ColorDecodingKeys.ColorDecoding].IsDecoded = true;
			DecodingStates[(byte)PartlyDecodingDefaults.DefaultDecodingMode].IsDecoded = true;
		}

		public static BmpFrameDecoder FromSource(FrameBuffer buffer)
		{
			BmpFrameDecoder decoder = new BmpFrameDecoder(ArrayConverter.ToUndecodedData(buffer.GetData()), buffer.GetWidth(), buffer.GetHeight());
			// ResetFrame must follow construction, because it uses the Source set up by the base
			// constructor.
			decoder.ResetFrame();
			return decoder;
		}

		protected override void ReleaseBuffers()
		{
			base.ReleaseBuffers();
			// After release, GetRawData and GetPixelData return null until the frame is decoded or
			// reset again.
			pixelData = null;
		}
	}
	/// <summary>
	/// Holds the key used for the color decoding route and its context, and its protected
	/// constructor allows instances only through subclasses.
	/// </summary>
	public class ColorDecodingKeys
	{
		public static FrameDecodings ColorDecoding;

		protected ColorDecodingKeys()
		{
		}
	}
	/// <summary>
	/// Plain holder pairing a decoding key with the keys it lists as inputs and outputs.
	/// </summary>
	public class DecodingRoute
	{
		public FrameDecodings Decoding;

		public FrameDecodings[] InputDecodings;

		public FrameDecodings[] OutputDecodings;

		public DecodingRoute(FrameDecodings decoding, FrameDecodings[] inputDecodings, FrameDecodings[] outputDecodings)
		{
			Decoding = decoding;
			InputDecodings = inputDecodings;
			OutputDecodings = outputDecodings;
		}
	}
}
