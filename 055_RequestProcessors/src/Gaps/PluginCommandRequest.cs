using System;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class PluginCommandRequest : ServerRequest
    {
    }
}
