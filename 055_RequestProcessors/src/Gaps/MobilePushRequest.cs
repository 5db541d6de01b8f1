using System;
using ServerCore;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class MobilePushRequest : ServerRequest
    {
    }
}
