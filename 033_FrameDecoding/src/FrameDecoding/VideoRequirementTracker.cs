/*
 * Keeps, per subscriber id, the video frame types that subscriber needs for the current frame, and
 * decides whether a frame should be decoded and skipped. UpdateRequirements rebuilds the whole map
 * for each frame from every subscriber's settings, its rate limiter and the frame's kind.
 * ShouldDecodeFrame and the query methods read that map, so they reflect the last update.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Contracts;

namespace FrameDecoding
{
  internal class VideoRequirementTracker
  {
    private readonly Dictionary<System.Guid, VideoRequiredTypes> requirements = new Dictionary<System.Guid, VideoRequiredTypes>();
    /// <summary>
    /// One flag for the whole tracker, not per subscriber. It marks that a key frame was let past a
    /// blocking limiter, and it is cleared when an Auto audio subscriber's limiter passes a frame.
    /// </summary>
    private bool frameForced;

    public Dictionary<System.Guid, VideoRequiredTypes> RequirementsByGuid()
    {
      // Returns the live map, not a copy; the next UpdateRequirements clears it in place.
      return this.requirements;
    }

    public VideoRequiredTypes GetRequiredType(System.Guid subscriberId)
    {
      // An unknown id leaves the out value at the enum's default.
      this.requirements.TryGetValue(subscriberId, out VideoRequiredTypes requiredType);
      return requiredType;
    }

    public VideoRequiredTypes CombinedRequiredTypes()
    {
      // ORs every subscriber's flags, starting from Nothing, so with no subscribers the result is
      // Nothing. Example: Keyframe for one subscriber and Audio for another give Keyframe | Audio.
      return this.requirements.Values.Aggregate<VideoRequiredTypes, VideoRequiredTypes>(VideoRequiredTypes.Nothing, (System.Func<VideoRequiredTypes, VideoRequiredTypes, VideoRequiredTypes>) ((current, videoRequiredType) => current | videoRequiredType));
    }

    public void UpdateRequirements(FrameRef frameRef, List<SubscriberEntry> subscribers)
    {
      try
      {
        // The map is cleared before rebuilding. If a subscriber throws, the error is reported and
        // the map keeps only the entries written before it. A repeated id keeps the last entry's
        // value.
        this.requirements.Clear();
        foreach (SubscriberEntry entry in subscribers)
        {
          VideoRequiredTypes videoRequiredTypes = this.GetSubscriberRequiredType(frameRef, entry);
          this.requirements[entry.Subscriber.Id] = videoRequiredTypes;
        }
      }
      catch (System.Exception ex)
      {
        ErrorReporter.Report(ex, "figkgmglfgdl");
      }
    }

    public bool ShouldDecodeFrame(FrameRef frameRef, DecodingSubscriberParams decodingSubscriberParams, out bool skipFrame)
    {
      RawFrameWrapper frameWrapper = frameRef.FrameWrapper;
      // Returns the decode decision, and skipFrame is set on every path. A request with the
      // Keyframe flag decodes and skips without looking at the other subscribers.
      if (decodingSubscriberParams.VideoRequiredType.HasFlag((System.Enum) VideoRequiredTypes.Keyframe))
      {
        skipFrame = true;
        return true;
      }
      VideoRequiredTypes all = this.CombinedRequiredTypes();
      // On an exact match with Audio, the decision is whether any subscriber needs Audio;
      // skipFrame then depends on the skipping mode and the codec.
      if (decodingSubscriberParams.VideoRequiredType == VideoRequiredTypes.Audio)
      {
        bool flag = all.HasFlag((System.Enum) VideoRequiredTypes.Audio);
        if (decodingSubscriberParams.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.Dependent)
        {
          skipFrame = flag;
          return skipFrame;
        }
        if (decodingSubscriberParams.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.Auto && frameWrapper.IsH264())
        {
          skipFrame = true;
          return flag;
        }
        skipFrame = flag || frameWrapper.IsVideoCodecWithDependencies();
        return flag;
      }
      if (decodingSubscriberParams.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.Dependent)
      {
        if (frameWrapper.IsDependentFrame())
        {
          skipFrame = false;
          return false;
        }
        skipFrame = all != VideoRequiredTypes.Nothing;
        return skipFrame;
      }
      bool flag1 = decodingSubscriberParams.DecodingFpsLimitOnlyForMjpeg && !frameWrapper.IsMjpeg();
      // At 25 fps or more, for a codec with dependencies, or for a non-MJPEG frame when the limit
      // applies only to MJPEG, the frame is decoded and skipped.
      if ((decodingSubscriberParams.DecodingFps >= 25.0 || frameWrapper.IsVideoCodecWithDependencies()) | flag1)
      {
        skipFrame = true;
        return true;
      }
      skipFrame = all != VideoRequiredTypes.Nothing;
      return skipFrame;
    }

    private VideoRequiredTypes GetSubscriberRequiredType(FrameRef frameRef, SubscriberEntry entry)
    {
      DecodingSubscriberParams decodingSubscriberParams = entry.Subscriber.Params;
      RawFrameWrapper frameWrapper = frameRef.FrameWrapper;
      bool flag1 = decodingSubscriberParams.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.Dependent;
      if (decodingSubscriberParams.VideoRequiredType.HasFlag((System.Enum) VideoRequiredTypes.Audio))
      {
        if (decodingSubscriberParams.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.Auto)
        {
          if (decodingSubscriberParams.DecodingFps >= 25.0)
          {
            return decodingSubscriberParams.VideoRequiredType;
          }
          // Below 25 fps the limiter decides. When it blocks, one key frame is still let through
          // and the limiter is restarted at that frame's timestamp. After that, blocked frames get
          // Nothing until a frame passes a limiter again.
          if (entry.Limiter.CanPass(frameWrapper.TimeStamp))
          {
            this.frameForced = false;
            return decodingSubscriberParams.VideoRequiredType;
          }
          if (EncodingFormatHelper.IsKeyFrame(frameWrapper.EncodingFormat) && !this.frameForced)
          {
            this.frameForced = true;
            entry.Limiter.Restart(frameWrapper.TimeStamp);
            return decodingSubscriberParams.VideoRequiredType;
          }
          return VideoRequiredTypes.Nothing;
        }
        if (flag1 && frameWrapper.IsDependentFrame())
        {
          return VideoRequiredTypes.Nothing;
        }
        if (decodingSubscriberParams.DecodingFps >= 25.0)
        {
          return decodingSubscriberParams.VideoRequiredType;
        }
        if (!entry.Limiter.CanPass(frameWrapper.TimeStamp))
        {
          return VideoRequiredTypes.Nothing;
        }
        return decodingSubscriberParams.VideoRequiredType;
      }
      if (flag1 && frameWrapper.IsDependentFrame())
      {
        return VideoRequiredTypes.Nothing;
      }
      bool flag2 = decodingSubscriberParams.DecodingFpsLimitOnlyForMjpeg && !frameWrapper.IsMjpeg();
      // Without the Audio flag, a non-MJPEG frame under an MJPEG-only limit bypasses the limiter,
      // just as a rate of 25 fps or more does.
      if (decodingSubscriberParams.DecodingFps >= 25.0 | flag2)
      {
        return decodingSubscriberParams.VideoRequiredType;
      }
      if (!entry.Limiter.CanPass(frameWrapper.TimeStamp))
      {
        return VideoRequiredTypes.Nothing;
      }
      return decodingSubscriberParams.VideoRequiredType;
    }
  }
}
