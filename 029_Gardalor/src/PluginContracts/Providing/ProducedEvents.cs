using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace MelteRo.Providing
{
    /// <summary>
    /// Events raised for the current frame by the analysts before this one.
    /// </summary>
    public class ProducedEvents : List<RawEvent>
    {
    }
}
