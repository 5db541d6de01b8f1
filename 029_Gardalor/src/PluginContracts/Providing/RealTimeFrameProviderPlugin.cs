using System;
using Gardalor.Action_;

namespace MelteRo.Providing
{
    /// <summary>
    /// Base of a real-time frame analyst. The server creates one per channel whose settings name
    /// it, sets EventProduced to its event flow, calls StartSession once and then ProcessFrame for
    /// each frame of the channel.
    /// </summary>
    public abstract class RealTimeFrameProviderPlugin : IDisposable
    {
        public GenerateEventDelegate EventProduced;

        public abstract bool IsAsynchronous();

        public abstract void StartSession(Guid provider, EventsDeclaration e, DataProvidingStartingParameters p);

        public abstract void ProcessFrame(FrameEvent frameEvent, FrameData frame, ProducedEvents producedEvents);

        public abstract OutputData PassThroughOutput(Guid frameProvider, DataObtainingParameters data, OutputData outputData);

        public abstract void Dispose();
    }
}
