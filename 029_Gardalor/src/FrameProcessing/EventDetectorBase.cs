using System;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace FrameProcessing
{
    /// <summary>
    /// Base of the per-channel detectors the server creates from the registered type, configures
    /// once and feeds frames every UpdateInterval; events go back through OnEventReady (event,
    /// alarm flag).
    /// </summary>
    public abstract class EventDetectorBase : IDisposable
    {
        public Action<RawEvent, bool> OnEventReady;

        public virtual TimeSpan UpdateInterval => TimeSpan.FromSeconds(1);

        public abstract void Configure(Guid channelId, FrameSource source, DetectorConfiguration info);

        public abstract void ProcessFrame(FrameData frame, FrameContext context, ProcessingState state);

        public abstract ProcessingOptions TransformOptions(Guid channelId, SourceInfo info, ProcessingOptions options);

        public abstract object GetModuleHandle();

        public abstract void Dispose();
    }
}
