using System;

namespace ServerCore
{
    public class EngineContext
    {
    }
}
