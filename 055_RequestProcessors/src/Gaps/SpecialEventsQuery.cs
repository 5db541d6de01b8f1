using System;

namespace ServerCore
{
    public class SpecialEventsQuery
    {
    }
}
