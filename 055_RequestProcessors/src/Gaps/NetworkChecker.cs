using System;

namespace ServerCore
{
    public class NetworkChecker
    {
    }
}
