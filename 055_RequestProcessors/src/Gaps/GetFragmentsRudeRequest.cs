using System;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class GetFragmentsRudeRequest : ServerRequest
    {
    }
}
