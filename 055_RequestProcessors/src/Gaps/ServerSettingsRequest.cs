using System;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class ServerSettingsRequest : ServerRequest
    {
    }
}
