using System;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class ProxyContiniousInputSoundRequest : ServerRequest
    {
    }
}
