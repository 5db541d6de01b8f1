/*
 * Presents a DecodedFrameBase through the frame interfaces consumers use. Most properties read
 * straight through to the wrapped frame. Its lifetime is counted on that frame. Clone, CloneWith,
 * CreateFrameCopy, CopyReferenced and CreateReferencedCopy each raise the frame's pending count by
 * one and return a new wrapper over the same frame. Each wrapper's Dispose lowers the count once.
 * Rendering asks the decoder's IDirectViewDecoderService, looked up at construction from the
 * frame's decode context, for a device buffer covering the whole target size.
 */
using System;
using System.Drawing;
using System.Windows;
using Gardalor;
using Gardalor.DirectView.Base;
using Gardalor.DirectView.Decoder;
using Contracts;

namespace FrameDecoding
{
	internal partial class SharedMemoryFrame : DecodedFrame2, IFrameClone, DecodedVideoFrameInfo, DecodedFrame, IReferencedData, IDisposable
	{
		/// <summary>
		/// If the service lookup gives null, GetDeviceBuffer returns null and Render returns false.
		/// </summary>
		private readonly IDirectViewDecoderService _decoderService;

		/// <summary>
		/// Keeps repeated Dispose calls from lowering the pending count more than once.
		/// </summary>
		private volatile bool _disposed;

		/// <summary>
		/// Set to null on Dispose, so any property read after that throws NullReferenceException.
		/// </summary>
		private DecodedFrameBase _frame;

		public IDirectViewDeviceBuffer GetDeviceBuffer(Int32Rect p)
		{
			return _decoderService?.QueryFrame(p);
		}

		public SharedMemoryFrame(DecodedFrameBase vFrame)
		{
			if (vFrame == null)
			{
				throw new ArgumentNullException("vFrame");
			}
			_frame = vFrame;
			// The frame's decode context must be a VideoDecoderBase2, otherwise construction
			// fails. The constructor takes no count of its own; CreateReference raises the count
			// before constructing.
			if (!(_frame.GetFullDecodeContext() is VideoDecoderBase2 decoderBase))
			{
				throw new NullReferenceException("decoderBase");
			}
			_decoderService = (IDirectViewDecoderService)decoderBase.GetService(typeof(IDirectViewDecoderService));
		}

		public void Dispose()
		{
			// If the frame is no longer enabled, nothing happens: no decrement, and _frame is
			// kept. A second call stops at the _disposed check before IsEnabled is read.
			if (!_disposed && _frame.IsEnabled)
			{
				_disposed = true;
				_frame.DecrementPendingCount(1);
				_frame = null;
			}
		}

		public DecodedFrame CopyReferenced()
		{
			// This call runs through CreateReferencedCopy and CreateFrameCopy to CreateReference,
			// so it adds one pending count like Clone does.
			return (DecodedFrame)(object)CreateReferencedCopy();
		}

		public IReferencedData CreateReferencedCopy()
		{
			return (IReferencedData)CreateFrameCopy();
		}

		public int Width
		{
			get
			{
				return _frame.GetSourceWidth();
			}
		}

		public int Height
		{
			get
			{
				return _frame.GetSourceHeight();
			}
		}

		public IFrameClone Clone()
		{
			return CreateReference();
		}

		public bool IsValid
		{
			get
			{
				// Returns true even after Dispose.
				return true;
			}
		}

		public int FrameWidth
		{
			get
			{
				return _frame.GetTargetWidth();
			}
		}

		public int FrameHeight
		{
			get
			{
				return _frame.GetTargetHeight();
			}
		}

		public int Stride
		{
			get
			{
				return _frame.GetStride();
			}
		}

		public McPixelFormats PixelFormat
		{
			get
			{
				return _frame.GetPixelFormat();
			}
		}

		public Guid Id
		{
			get
			{
				return _frame.SourceId;
			}
		}

		public DateTime Timestamp
		{
			get
			{
				return _frame.TimeStamp;
			}
		}

		public bool IsHardwareFormat
		{
			get
			{
				return EncodingFormatHelper.IsHardwareFormat(_frame.EncodingFormat);
			}
		}

		public byte[] GetPayloadBytes()
		{
			return _frame.GetDecodedData() as byte[];
		}

		public bool Render(IFrameSink p)
		{
			Int32Rect int32Rect = default(Int32Rect);
			int32Rect.X = 0;
			int32Rect.Y = 0;
			// Uses the target size rather than the source size. Example: with a 1280x720 target,
			// the requested region is (0, 0, 1280, 720).
			int32Rect.Width = FrameWidth;
			int32Rect.Height = FrameHeight;
			Int32Rect p2 = int32Rect;
			IDirectViewDeviceBuffer directViewDeviceBuffer = GetDeviceBuffer(p2);
			if (directViewDeviceBuffer == null)
			{
				return false;
			}
			return p.Present(Timestamp, directViewDeviceBuffer);
		}

		public IFrameClone CloneWith(IFrameVisitor p)
		{
			return CreateReference();
		}

		public Bitmap ToBitmap()
		{
			return _frame.ToBitmap();
		}

		public FrameEncodingFormats EncodingFormat
		{
			get
			{
				return _frame.EncodingFormat;
			}
		}

		public int Rotation
		{
			get
			{
				return _frame.DependenciesCount;
			}
		}

		public DecodedVideoFrameInfo CreateFrameCopy()
		{
			return CreateReference();
		}

		public VideoRequiredTypes RequiredTypes
		{
			get
			{
				return _frame.SecondaryVideoType;
			}
		}

		public VideoRequiredTypes AllowedVideoTypes
		{
			get
			{
				return _frame.PrimaryVideoType;
			}
		}

		public bool UsesHardwareDecoding
		{
			get
			{
				// True only when the format supports hardware decoding and the PFrame flag is set
				// in the same flags RequiredTypes returns. For example, flags PFrame plus any
				// other flag pass the mask test.
				return EncodingFormatHelper.SupportsHardwareDecoding(_frame.EncodingFormat) && (_frame.SecondaryVideoType & VideoRequiredTypes.PFrame) == VideoRequiredTypes.PFrame;
			}
		}

		public DateTime CaptureTime
		{
			get
			{
				return _frame.ReceivedTime;
			}
		}

		public double Latency
		{
			get
			{
				// The decode context is read again on each call. The result is 0.0 for formats
				// without hardware decoding support or for any other kind of context.
				if (EncodingFormatHelper.SupportsHardwareDecoding(_frame.EncodingFormat) && _frame.GetFullDecodeContext() is VideoDecoderBase2 decoderBase)
				{
					return decoderBase.Latency;
				}
				return 0.0;
			}
		}

		public double DecodingDelay
		{
			get
			{
				// Follows the same rule as Latency: 0.0 unless the format supports hardware
				// decoding and the context is a VideoDecoderBase2.
				if (EncodingFormatHelper.SupportsHardwareDecoding(_frame.EncodingFormat) && _frame.GetFullDecodeContext() is VideoDecoderBase2 decoderBase)
				{
					return decoderBase.DecodingDelay;
				}
				return 0.0;
			}
		}

		public int FrameIndex
		{
			get
			{
				return _frame.GetSource().GetFrameIndex();
			}
		}

		private SharedMemoryFrame CreateReference()
		{
			// This increment is the count the new wrapper's Dispose later pays back. Both wrappers
			// share the same underlying frame.
			_frame.IncrementPendingCount(1);
			return new SharedMemoryFrame(_frame);
		}
	}
}
