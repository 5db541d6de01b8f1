using System;

namespace Gardalor.ClientServer
{
    public enum PushAgentState
    {
    }
}
