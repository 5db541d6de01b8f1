using System;

namespace ServerCore
{
    public class NetworkAdapterInfo
    {
    }
}
