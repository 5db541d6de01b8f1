using System;

namespace ServerCore
{
    public class PushSession
    {
    }
}
