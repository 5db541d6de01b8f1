using System;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class GetServerUpdateInfoRequest : ServerRequest
    {
    }
}
