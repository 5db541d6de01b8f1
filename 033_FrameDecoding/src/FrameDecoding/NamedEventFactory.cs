/*
 * Creates named events through the service locator's system-objects factory and opens existing
 * ones directly; OpenExisting throws when no event has that name.
 */
using System.Threading;
using Gardalor.Util;

namespace FrameDecoding
{
    internal static class NamedEventFactory
    {
        public static EventWaitHandle CreateNamedEvent(string name, bool initialState)
        {
            return SupportServices.ServiceLocator.GetCurrent().GetSystemObjectsFactory().CreateEventWaitHandle(name, initialState);
        }

        public static EventWaitHandle OpenNamedEvent(string name)
        {
            return EventWaitHandle.OpenExisting(name);
        }
    }
}
