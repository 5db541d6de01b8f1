/*
 * Contract for turning an event DTO into a source name, per external object type, and into a raw
 * event.
 */
namespace FrameProviding
{
    public interface IFrameSource<TEvent> where TEvent : IEventDto
    {
        bool TryResolveSource(TEvent eventDto, global::ExternalSystems.Common.ExternalSystemObjectTypes objectType, out string source);

        Gardalor.RealTimeFrameProviding.RawEvent ReadRawEvent(TEvent eventDto);
    }
}
