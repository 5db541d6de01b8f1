/*
 * Wraps a shared decoded frame as a counted reference and exposes its properties through several
 * frame interfaces, with each getter reading straight from the wrapped frame. CloneReference and
 * CreateReader raise the frame's pending count by one before wrapping the same frame, and Dispose
 * lowers it by one. Each wrapper they return must therefore be disposed once to balance its
 * increment. The constructor itself does not change the count.
 */
using Gardalor;
using Gardalor.Frames;
using Gardalor.RealTimeFrameProviding;
using BufferContracts;
using Contracts;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace FrameDecoding
{
  public partial class ReferencedFrame : IReferencedCopy, DecodedVideoFrame, DecodedVideoFrameInfo, DecodedFrame, IReferencedData, IDisposable, IFrameBase
  {
    /// <summary>
    /// Shared with every copy and reader made from this wrapper; Dispose sets it to null.
    /// </summary>
    private DecodedFrameBase frame;
    private volatile bool disposed;

    public ReferencedFrame(DecodedFrameBase vFrame)
    {
      // A null frame is refused here because every member dereferences the field without a check.
      if (vFrame == null)
        throw new ArgumentNullException("vFrame");
      this.frame = vFrame;
    }

    public void Dispose()
    {
      // Checking disposed first matters: after a dispose the field is null, and short-circuiting
      // keeps IsEnabled from being read on it. When the frame is not enabled, nothing is released
      // and disposed stays false.
      if (this.disposed || !this.frame.IsEnabled)
        return;
      this.disposed = true;
      this.frame.DecrementPendingCount(1);
      this.frame = (DecodedFrameBase) null;
    }

    public DecodedFrame AsReferenced()
    {
      // Goes through CreateReferencedCopy to CloneReference, so the result is a new wrapper
      // holding its own increment of the pending count.
      return (DecodedFrame) this.CreateReferencedCopy();
    }

    public IReferencedData CreateReferencedCopy()
    {
      return (IReferencedData) this.CloneReference();
    }

    [SpecialName]
    public int Width()
    {
      return this.frame.GetSourceWidth();
    }

    [SpecialName]
    public int Height()
    {
      return this.frame.GetSourceHeight();
    }

    [SpecialName]
    public int SourceWidth()
    {
      return this.frame.GetTargetWidth();
    }

    [SpecialName]
    public int Depth()
    {
      return this.frame.GetTargetHeight();
    }

    [SpecialName]
    public int Rotation()
    {
      return this.frame.DependenciesCount;
    }

    [SpecialName]
    public McPixelFormats PixelFormat()
    {
      return this.frame.GetPixelFormat();
    }

    [SpecialName]
    public Guid RefId()
    {
      return this.frame.SourceId;
    }

    [SpecialName]
    public DateTime CaptureTime()
    {
      return this.frame.TimeStamp;
    }

    [SpecialName]
    public bool IsEncoded()
    {
      return EncodingFormatHelper.IsCompressed(this.frame.EncodingFormat);
    }

    [SpecialName]
    public DateTime Timestamp()
    {
      return this.frame.ReceivedTime;
    }

    [SpecialName]
    public byte[] Data()
    {
      // The as cast yields null when the decoded data is not a byte array.
      return this.frame.GetDecodedData() as byte[];
    }

    public Bitmap ToBitmap()
    {
      return this.frame.ToBitmap();
    }

    [SpecialName]
    public FrameEncodingFormats EncodingFormat()
    {
      return this.frame.EncodingFormat;
    }

    [SpecialName]
    public int Length()
    {
      return this.frame.DependenciesCount;
    }

    public IReferencedCopy CloneReference()
    {
      // The increment comes before the new wrapper exists so that the copy's later Dispose has a
      // count to release.
      this.frame.IncrementPendingCount(1);
      return (IReferencedCopy) new ReferencedFrame(this.frame);
    }

    public DecodedVideoFrame CreateReader()
    {
      this.frame.IncrementPendingCount(1);
      return (DecodedVideoFrame) new VideoFrameView(this.frame);
    }

    public DecodedVideoFrameInfo OpenReader()
    {
      // Delegates to CreateReader, so it also raises the pending count by one.
      return this.CreateReader();
    }

    [SpecialName]
    public VideoRequiredTypes RequiredTypes()
    {
      return this.frame.SecondaryVideoType;
    }

    [SpecialName]
    public VideoRequiredTypes SecondaryVideoRequiredType()
    {
      return this.frame.PrimaryVideoType;
    }

    [SpecialName]
    public bool RequiresKeyFrame()
    {
      // Only video encoding formats are checked; for any other format the answer is false whatever
      // the Keyframe flag holds.
      if (EncodingFormatHelper.IsVideo(this.frame.EncodingFormat))
        return (this.frame.SecondaryVideoType & VideoRequiredTypes.Keyframe) == VideoRequiredTypes.Keyframe;
      return false;
    }

    [SpecialName]
    public double Gain()
    {
      // Fixed at 0.0, as is Balance; the wrapped frame is not consulted.
      return 0.0;
    }

    [SpecialName]
    public double Balance()
    {
      return 0.0;
    }

    [SpecialName]
    public int SampleCount()
    {
      return this.frame.GetSource().GetCount();
    }

    [SpecialName]
    public int BufferLength()
    {
      return this.frame.GetWidth();
    }

    [SpecialName]
    public int PortionLength()
    {
      return this.frame.GetHeight();
    }

    public byte[] GetPayload()
    {
      return this.frame.GetPixelData();
    }

    public byte[] GetHeader()
    {
      return this.frame.GetRawData();
    }

    [SpecialName]
    public FrameId FrameId()
    {
      return this.frame.FrameIdentity;
    }

    public FrameBuffer AcquireFrame()
    {
      // AcquireFrame and TryAcquireFrame differ only in the flag passed to CreateDecodedFrame.
      return this.frame.CreateDecodedFrame(true);
    }

    public FrameBuffer TryAcquireFrame()
    {
      return this.frame.CreateDecodedFrame(false);
    }
  }
}
