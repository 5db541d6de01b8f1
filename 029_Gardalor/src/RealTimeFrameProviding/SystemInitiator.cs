using System;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>An event raised by the server itself (or one of its modules or pseudo devices).</summary>
    [Serializable]
    public class SystemInitiator : EventInitiator
    {
        public SystemInitiator(SystemInitiatorTypes systemInitiatorType)
            : base(EventInitiatorTypes.System, Guid.Empty)
        {
            SystemInitiatorType = systemInitiatorType;
        }

        public SystemInitiatorTypes SystemInitiatorType { get; }

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(SystemInitiatorType.ToString());
        }
    }
}
