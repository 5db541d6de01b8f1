/*
 * Bot component contract that callers start and stop, without arguments.
 */
using EventAttachments;

namespace SmartAssistantHandlers
{
    internal interface IBackgroundService : IBotComponent
    {
        void Start();

        void Stop();
    }
}
