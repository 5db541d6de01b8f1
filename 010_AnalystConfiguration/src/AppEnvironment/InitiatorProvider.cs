using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class InitiatorProvider
    {
        /// <summary>The initiator of an event an outside system asks for through an HTTP command (archive marks).</summary>
        public static EventInitiator CreateExternalInitiator() => EventInitiatorFactory.CreateSystemInitiator(Gardalor.SystemInitiatorTypes.External);
    }
}
