using System;

namespace ServerCore
{
    public class CloudServerClient
    {
    }
}
