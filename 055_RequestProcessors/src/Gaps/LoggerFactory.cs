using System;

namespace ServerCore
{
    public class LoggerFactory
    {
    }
}
