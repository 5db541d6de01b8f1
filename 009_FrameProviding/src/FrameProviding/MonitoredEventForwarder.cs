/*
 * Passes each event to the host's generate-event delegate unless object filtering rejects it. With
 * filtering on, an event goes through only if, for some object type in the settings, the frame
 * source resolves it to an object key. That key must equal the Key of a monitoring object listed
 * under that type. Types the frame source cannot resolve for the event are skipped.
 */
using Gardalor.Action_;
using ExternalSystems.Common.Events;
using FrameProviding;

namespace FrameProviding
{
    public abstract class MonitoredEventForwarder<TEvent> where TEvent : IEventDto
    {
        private readonly EventReceivingSettings _settings;
        private readonly GenerateEventDelegate _generateEvent;
        private readonly IFrameSource<TEvent> _frameSource;

        protected MonitoredEventForwarder(EventReceivingSettings settings, IFrameSource<TEvent> frameSource, GenerateEventDelegate generateEvent)
        {
            _settings = settings;
            _generateEvent = generateEvent;
            _frameSource = frameSource;
        }

        public void Forward(TEvent eventDto)
        {
            if (!ShouldForward(eventDto))
            {
                return;
            }

            var rawEvent = _frameSource.ReadRawEvent(eventDto);
            _generateEvent(rawEvent, false);
        }

        private bool ShouldForward(TEvent eventDto)
        {
            if (!_settings.IsObjectFilteringEnabled)
            {
                //Filtering disabled
                return true;
            }
            
            foreach (var monitoringObjectsKvp in _settings.MonitoringObjects)
            {
                var systemObjectType = monitoringObjectsKvp.Key;
                if (!_frameSource.TryResolveSource(eventDto, systemObjectType, out string objectKey))
                {
                    continue;
                }

                foreach (var monitoringObject in monitoringObjectsKvp.Value)
                {
                    // The == comparison is ordinal and case-sensitive, so keys must match exactly.
                    if (monitoringObject.Key == objectKey)
                    {
                        return true;
                    }
                }
            }

            // No match under any type, including when the settings dictionary is empty, drops the
            // event.
            return false;
        }
    }
}
