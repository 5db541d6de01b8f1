using System;

namespace ServerCore
{
    public class ResponseStream
    {
    }
}
