using System;

namespace ServerCore
{
    public class AgentSettings
    {
    }
}
