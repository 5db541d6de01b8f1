/*
 * Relays events to ConfigLockHelper, either as a ready CoreEvent or as a raw event that is first
 * wrapped in a system event whose initiator comes from the given initiator type.
 */
namespace App.Client
{
    using AppServices;
    using Gardalor.RealTimeFrameProviding;
    using Abstractions;
    using Gardalor;

    public class CoreEventRelay : ServerEventBase, IServerHost
    {
        public void RaiseEvent(CoreEvent coreEvent)
        {
            ConfigLockHelper.RaiseEvent(coreEvent);
        }

        /// <summary>
        /// When no category is passed, the category is the enum's default value.
        /// </summary>
        public void RaiseEvent(RawEvent rawEvent, SystemInitiatorTypes initiatorType, EventCategories category = default)
        {
            var initiator = InitiatorConverter.ToEventInitiator(initiatorType);
            var coreEvent = CoreEvent.CreateSystemEvent(rawEvent, initiator, category);
            RaiseEvent(coreEvent);
        }
    }
}
