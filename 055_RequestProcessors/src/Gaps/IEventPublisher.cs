using System;

namespace ServerCore
{
    public interface IEventPublisher
    {
    }
}
