using System;
using Gardalor.RealTimeFrameProviding;

namespace PluginContracts
{
    /// <summary>
    /// How an analyst raises an event: the event, and whether it is an alarm.
    /// </summary>
    public delegate void AnalystEventHandler(RawEvent rawEvent, bool isAlarm = false);

    /// <summary>
    /// A video analyst (registered with host.RegisterAnalystType): the server creates one per channel,
    /// initialises it with the channel's settings, feeds it the channel's frames with the frame
    /// processor's results, and takes the events it raises through RaiseAnalystEvent.
    /// </summary>
    public abstract class VideoAnalyst : IDisposable
    {
        /// <summary>
        /// Set by the host before the first frame; the analyst raises its events through it.
        /// </summary>
        public AnalystEventHandler RaiseAnalystEvent;

        public abstract void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation);

        public abstract void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output);

        public abstract AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output);

        public abstract void Dispose();
    }
}
