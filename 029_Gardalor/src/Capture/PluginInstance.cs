using System;
using Gardalor.Action_;
using Gardalor.RealTimeFrameProviding;

namespace Capture
{
    /// <summary>
    /// Base of a raw-frame analyst: the server creates one per channel, sets EventProduced to its
    /// event flow, calls StartSession once, then ProcessFrame with each picture, its motion grid and
    /// its grid-size picture with mask.
    /// </summary>
    public abstract class PluginInstance : IDisposable
    {
        public GenerateEventDelegate EventProduced;

        public abstract bool ProcessesRawFrames { get; }

        public abstract bool RequiresFrameData { get; }

        public abstract TimeSpan ProcessingTimeout { get; }

        public abstract void StartSession(Guid channelId, ChnAnalyticParams chnAnaPar, IPluginInitParams initParams);

        public abstract void ProcessFrame(FrameHeader frame, MotionGrid motionGrid, FrameData frameData);

        public abstract OutputFrameDrawingData TransformResult(Guid channelId, SourceFrameData sourceFrameData, OutputFrameDrawingData outputFrameDrawingData);

        public abstract void Dispose();

        protected void SendEvent(RawEvent rawEvent, bool alarm)
        {
            EventProduced?.Invoke(rawEvent, alarm);
        }
    }
}
