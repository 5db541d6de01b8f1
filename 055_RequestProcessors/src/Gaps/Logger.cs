using System;

namespace Logging
{
    public class Logger
    {
    }
}
