using System;

namespace ServerCore
{
    public class Message
    {
    }
}
