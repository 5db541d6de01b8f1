using System;

namespace ServerCore
{
    public class EventLogger
    {
    }
}
